using System.IO;

namespace DalviVik
{
    public static class MyExtensions
    {
        /// <summary>
        /// Creates the folder and any missing parents; an existing folder is left as it is.
        /// </summary>
        public static void CreateDirectory(this DirectoryInfo di)
        {
            di.Create();
        }
    }
}
