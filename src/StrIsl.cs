using System;
using System.Text.RegularExpressions;

namespace DalviVik
{
    /// <summary>
    /// String helpers. No state, so one instance can be shared by threads.
    /// </summary>
    public class StrIsl
    {
        /// <summary>
        /// Splits on the whole separator string and keeps empty parts: "a;;b" gives "a", "", "b".
        /// </summary>
        public string[] SplitByString(string text, string separator)
        {
            return text.Split(new string[] { separator }, StringSplitOptions.None);
        }

        public string ReplaceIgnoreCase(string text, string find, string replacement)
        {
            return Regex.Replace(text, Regex.Escape(find), replacement.Replace("$", "$$"), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
