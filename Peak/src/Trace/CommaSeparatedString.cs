/*
 * Splits delimited text into values or name/value dictionaries, and joins them back into text. The
 * string-array GetValues overload does all the splitting; the char and single-string overloads
 * wrap their separator in an array and forward to it. GetNamedValues splits twice through it,
 * first into pairs and then each pair into a name and a value. GetNamedValuesRegex instead scans
 * the text for name, separator and number sequences. Parsed values reach the target type through
 * Convert.ChangeType.
 */
namespace Peak.Trace
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public static class CommaSeparatedString
    {
        #region Definitions
        private const char m_DefaultCsvSeparator = ',';
        private const string m_DefaultCsvSeparatorString = ",";

        private const char m_DefaultNameValuePairSeparator = '=';
        private const string m_DefaultNameValuePairSeparatorString = "=";

        /// <summary>
        /// Group 1 takes a word-character name and {0} is replaced by the separator. Group 2 takes
        /// a whole hexadecimal number with a 0x prefix or a decimal number, and spaces are allowed
        /// around the separator.
        /// </summary>
        private const string m_DefaultRegularExpression = @"(?:(\w+)\s*{0}\s*(\b(?:0x[0-9a-fA-F]+|[0-9]+)\b))";
        #endregion


        public static string[] GetValues(string textToParse, char csvSeparator = m_DefaultCsvSeparator, bool allowEmptyEntries = false)
        {
            return GetValues(textToParse, new string[] { Convert.ToString(csvSeparator) }, allowEmptyEntries);
        }

        public static string[] GetValues(string textToParse, string csvSeparator = m_DefaultNameValuePairSeparatorString, bool allowEmptyEntries = false)
        {
            return GetValues(textToParse, new string[] { csvSeparator }, allowEmptyEntries);
        }

        /// <summary>
        /// Empty or null text gives an empty array, and no separators gives the whole text as one
        /// value. Empty pieces are dropped unless allowEmptyEntries is set, so "a,,b" gives {a, b},
        /// or {a, "", b} with the flag.
        /// </summary>
        public static string[] GetValues(string textToParse, string[] csvSeparators, bool allowEmptyEntries = false)
        {
            if (textToParse == null || textToParse.Length == 0)
            {
                return new string[] { };
            }
            if (csvSeparators == null || csvSeparators.Length == 0)
            {
                return new string[] { textToParse };
            }

            List<string> values = new List<string>(textToParse.Split(csvSeparators, allowEmptyEntries ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries));
            return values.ToArray();
        }

        public static string GetString(string[] values, char csvSeparator = m_DefaultCsvSeparator)
        {
            return GetString(values, csvSeparator.ToString());
        }

        /// <summary>
        /// Adds the separator after every value but the last, so {"a","b","c"} with "," gives
        /// "a,b,c", and a single value comes back alone.
        /// </summary>
        public static string GetString(string[] values, string csvSeparator = m_DefaultCsvSeparatorString)
        {
            string str = "";

            if (values == null || values.Length == 0)
            {
                return string.Empty;
            }
            for (int index = 0; index < values.Length - 1; index++)
            {
                str += values[index] + csvSeparator;
            }
            return (str + values[values.Length - 1]);
        }


        public static Dictionary<string, TValueType> GetNamedValues<TValueType>(string textToParse, char csvSeparator = m_DefaultCsvSeparator, char nameValueSeparator = m_DefaultNameValuePairSeparator)
        {
            return GetNamedValues<TValueType>(textToParse, csvSeparator.ToString(), nameValueSeparator.ToString());
        }

        /// <summary>
        /// Returns an empty dictionary when the type isn't IConvertible, when the text is empty, or
        /// when one separator contains the other, since then a pair couldn't be split apart.
        /// </summary>
        public static Dictionary<string, TValueType> GetNamedValues<TValueType>(string textToParse, string csvSeparator = m_DefaultCsvSeparatorString, string nameValueSeparator = m_DefaultNameValuePairSeparatorString)
        {
            Dictionary<string, TValueType> datadict;
            string[] values;

            datadict = new Dictionary<string, TValueType>();

            if (!typeof(IConvertible).IsAssignableFrom(typeof(TValueType)))
            {
                return datadict;
            }

            if (textToParse == null || textToParse.Length == 0)
            {
                return datadict;
            }

            if (nameValueSeparator.Contains(csvSeparator) || csvSeparator.Contains(nameValueSeparator))
            {
                return datadict;
            }

            var vals = GetValues(textToParse, csvSeparator, false);
            foreach (var val in vals)
            {
                // A piece that doesn't split into exactly two parts is skipped, so "a=1,b,c=2=3"
                // keeps only a.
                values = GetValues(val, nameValueSeparator, false);
                if (values.Length == 2)
                {
                    // Neither failure is caught here: a repeated name makes Dictionary.Add throw,
                    // and a value that can't be converted throws from Convert.ChangeType.
                    datadict.Add(values[0], (TValueType)Convert.ChangeType(values[1], typeof(TValueType)));
                }
            }

            return datadict;
        }

        /// <summary>
        /// Collects every name, separator and number match in the text and ignores any other text
        /// between matches. For example, "id = 0x1F, len=8" read as int gives {id: 31, len: 8}.
        /// </summary>
        public static Dictionary<string, TValueType> GetNamedValuesRegex<TValueType>(string textToParse, string nameValueSeparator = m_DefaultNameValuePairSeparatorString)
        {
            var rule = String.Format(m_DefaultRegularExpression, nameValueSeparator);

            var datadict = new Dictionary<string, TValueType>();

            Regex parser = new Regex(rule, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            foreach (Match match in parser.Matches(textToParse))
            {
                // The hexadecimal form the rule accepts is read in base 16 for any type but a string.
                string value = match.Groups[2].Value;
                object parsed = (typeof(TValueType) != typeof(string) && value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) ? (object)Convert.ToUInt64(value, 16) : value;
                // A repeated name throws from Add, and a hexadecimal value too large for the
                // target type throws on conversion.
                datadict.Add(match.Groups[1].Value, (TValueType)Convert.ChangeType(parsed, typeof(TValueType)));
            }

            return datadict;
        }


        /// <summary>
        /// Writes name, pair separator, value and a list separator for each pair, then trims the
        /// trailing list separators, so {a:1, b:2} gives "a=1,b=2".
        /// </summary>
        public static string GetString<TValueType>(Dictionary<string, TValueType> values, char csvSeparator = m_DefaultCsvSeparator, char nameValueSeparator = m_DefaultNameValuePairSeparator)
        {
            string result = "";

            if (values == null || values.Count == 0)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<string, TValueType> pair in values)
            {
                result += string.Format("{0}{1}{2}{3}", pair.Key, nameValueSeparator, pair.Value, csvSeparator);
            }

            return result.TrimEnd(csvSeparator);
        }
    }
}
