using System.IO;

namespace DalviVik
{
    public static class MyExtensions
    {
        /// <summary>
        /// Creates the folder and any missing parents; an existing folder is left as it is. The
        /// program's paths are built with backslashes, which are separators here too.
        /// </summary>
        public static void CreateDirectory(this DirectoryInfo di)
        {
            Directory.CreateDirectory(di.FullName.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
