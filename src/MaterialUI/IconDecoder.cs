using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MaterialUI
{
    public static class IconDecoder
    {
        /// <summary>
        /// Matches a literal backslash, "u" and four characters. The class also admits letters
        /// beyond a-f, which would then fail the hex parse.
        /// </summary>
        private static readonly Regex m_RegExpression = new Regex(@"\\u(?<Value>[a-zA-Z0-9]{4})");

        public static string Decode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return m_RegExpression.Replace(value, (Match m) => ((char) int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
        }
    }
}
