using System;
using System.Globalization;
using System.IO;

namespace Altetro
    {
    /// <summary>
    /// User defined helper functions
    /// </summary>
    public static class Udf
        {
        /// <summary>
        /// Text between the first start and the next end, e.g. "CHAR(10)" with "(" and ")" gives "10"
        /// </summary>
        public static string BetwenString(string text, string start, string end)
            {
            int s = text.IndexOf(start) + start.Length;
            return text.Substring(s, text.IndexOf(end, s) - s);
            }
        /// <summary>
        /// Amount as text with a decimal point and two decimals
        /// </summary>
        public static string NumPointSep(object value)
            {
            return Convert.ToDouble(value).ToString("0.00", CultureInfo.InvariantCulture);
            }
        /// <summary>
        /// Archive folder for a kind of document, created when missing
        /// </summary>
        public static string GetArhivaDir(string kind)
            {
            return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "Arhiva", kind)).FullName;
            }
        }
    }
