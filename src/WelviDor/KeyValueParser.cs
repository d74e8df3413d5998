/*
 * Splits short text lines into keys, values and lists. The Parse overloads cut a line into two to
 * five pieces at colons or spaces through Split, with the last piece holding the remainder, and
 * report false with empty outputs when too few pieces exist. ToArray flattens bracketed, quoted
 * lists and ToComponents splits on pipes.
 */
using System;
using UnityEngine;

namespace WelviDor
{
    /// <summary>
    /// "key": "value", "key": "value", ...
    /// 
    /// "key": Floating
    /// "key": [ 1, 2, 3 ]
    /// "key": [ "a", "b", "c" ]
    /// "key": [ [ "a", "0.1" ], [ "b", "0.2" ], [ "c", "0.6" ] ]
    /// </summary>
    public static class KeyValueParser
    {
        /// <summary>
        /// Both colon and space separate, so key:value and key value split alike.
        /// </summary>
        private static readonly char[] _kvSeparator = new char[] { ':', ' ' };
        /// <summary>
        /// Brackets, quotes and commas all count as separators, so nesting is flattened: [ [ "a",
        /// "0.1" ], [ "b", "0.2" ] ] gives a, 0.1, b, 0.2.
        /// </summary>
        private static readonly char[] _arrSeparator = new char[] { '[', ' ', ',', '"', '\'', ']' };
        private static readonly char[] _compSeparator = new char[] { '|', ' ' };
        /// <summary>
        /// Shared sentinel that Split returns on failure; callers test it by reference, which works
        /// because a real split never returns this instance.
        /// </summary>
        private static readonly string[] _empty = new string[0];

        public static string[] ToArray(this string input)
        {
            return input.Split(_arrSeparator, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string[] ToComponents(this string input)
        {
            // a | b|c gives a, b, c.
            return input.Split(_compSeparator, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool Parse(this string input, out string key, out string value)
        {
            var result = Split(input, 2);

            if (result == _empty)
            {
                key = value = string.Empty;
                return false;
            }

            key = result[0];
            value = result[1];
            return true;
        }

        public static bool Parse(this string input, out string key1, out string key2, out string value)
        {
            var result = Split(input, 3);

            if (result == _empty)
            {
                value = key2 = key1 = string.Empty;
                return false;
            }

            key1 = result[0];
            key2 = result[1];
            value = result[2];
            return true;
        }

        public static bool Parse(this string input, out string key1, out string key2, out string key3, out string value)
        {
            var result = Split(input, 4);

            if (result == _empty)
            {
                value = key3 = key2 = key1 = string.Empty;
                return false;
            }

            key1 = result[0];
            key2 = result[1];
            key3 = result[2];
            value = result[3];
            return true;
        }

        public static bool Parse(this string input, out string key1, out string key2, out string key3, out string key4, out string value)
        {
            var result = Split(input, 5);

            if (result == _empty)
            {
                value = key4 = key3 = key2 = key1 = string.Empty;
                return false;
            }

            key1 = result[0];
            key2 = result[1];
            key3 = result[2];
            key4 = result[3];
            value = result[4];
            return true;
        }

        /// <summary>
        /// Split key and value
        /// </summary>
        /// <param name="input">key: value</param>
        /// <param name="count">How many sections to separate</param>
        private static string[] Split(string input, int count)
        {
            if (string.IsNullOrEmpty(input))
                return _empty;

            if (count <= 1)
                return _empty;

            // The last piece keeps any remaining separators: a:b:c with count 2 gives a and b:c,
            // while a alone gives one piece and so the sentinel.
            string[] result = input.Split(_kvSeparator, count);
            return result.Length == count ? result : _empty;
        }
    }
}
