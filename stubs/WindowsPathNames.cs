// Stand-in for a rule of Windows' System.IO.Path that Mono lacks: on Windows '\' separates the
// folders of a path, so Path.GetFileName(@"data\2026\x.zip") is "x.zip". The program builds its
// paths with backslashes (stubs/iomap maps them for the file system), and names taken from them
// (zip entries, mail attachments, sheet names) would keep the folders here. When the program's
// assembly loads, '\' joins the separators Mono's Path name functions look for (the slot that
// holds the volume separator, on Unix a second '/').
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace DalviVik
{
    internal static class WindowsPathNames
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Apply()
        {
            var f = typeof(System.IO.Path).GetField("PathSeparatorChars", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            if (f?.GetValue(null) is char[] s && s.Length == 3 && s[2] == '/') s[2] = '\\';
        }
    }
}
