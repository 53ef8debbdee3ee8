using System;
using System.Globalization;
using System.Linq;

namespace Zaldato.TopologyEditor.Common
{
    /// <summary>
    /// Contains some helpful string functions
    /// </summary>
    public static class StringFunctions
    {
        /// <summary>
        /// Replaces the escaped unicode characters in the string
        /// </summary>
        public static string ReplaceUnicodeCharsInString(string str)
        {
            while (str.Contains("\\u"))
            {
                int index = str.IndexOf("\\u");
                // Exactly four hex digits must follow; fewer characters make Substring throw and
                // non-hex digits make Parse throw.
                string unicodeNum = str.Substring(index + 2, 4);
                int intNum = Int32.Parse(unicodeNum, NumberStyles.HexNumber);
                string newStr = char.ConvertFromUtf32(intNum);
                str = str.Replace("\\u" + unicodeNum, newStr);
            }
            return str;
        }
    }
}
