using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SimpleFormFramework
{
    public static class Utilities
    {
        /// <summary>Keeps only letters and digits: "F. 2d" gives "F2d", "Am. Jur. 2d" gives "AmJur2d".</summary>
        public static string compact(string s)
        {
            return new string(s.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// Escapes the regex metacharacters of text that is to be matched literally, leaving '|'
        /// (the text is a list of alternatives) and spaces (callers widen them to \s+) as they are.
        /// </summary>
        public static string cleanRegexStr(string s)
        {
            return Regex.Replace(s, @"[\\.()\[\]{}*+?^$]", @"\$&");
        }

        /// <summary>
        /// One alternative per key, the longest first so that a longer name wins over a prefix of
        /// it; each is followed by '|'. escape says whether the keys are matched literally.
        /// </summary>
        public static string buildRegexString(Dictionary<string, int> dictionary, int maxLength, bool escape)
        {
            StringBuilder b = new StringBuilder();
            for (int length = maxLength; length > 0; length--)
            {
                foreach (KeyValuePair<string, int> entry in dictionary.Where(e => e.Value == length))
                {
                    b.Append(escape ? cleanRegexStr(entry.Key) : entry.Key).Append('|');
                }
            }
            return b.ToString();
        }

        /// <summary>Reads a rule file through the add-in's own reader.</summary>
        public static string convertFromBin(string filePath)
        {
            return CitrusFunctionality.DynamicCitrusDataFactory.convertFromBin(filePath);
        }
    }
}
