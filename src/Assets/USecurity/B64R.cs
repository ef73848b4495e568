// Convert <-> Base64 where each pair of adjacent Base64 chars is swapped

using System;
using System.Collections.Generic;

namespace Assets.USecurity {
    /// <summary>
    /// Obscures Base64 text by swapping each adjacent character pair. The swap undoes itself, so
    /// Encode swaps after encoding and Decode swaps before decoding.
    /// </summary>
    public class B64R {
        public static string Encode(string value) {
            var result = Base64.Encode(value);
            var chars = result.ToCharArray();
            SwapPairs(chars);
            return new string(chars);
        }
        public static string Decode(string value) {
            var chars = value.ToCharArray();
            SwapPairs(chars);
            return Base64.Decode(new string(chars));
        }
        /// <summary>
        /// Swaps positions 0/1, 2/3 and so on in place. With an odd length the last character stays
        /// put, so "abcde" becomes "badce".
        /// </summary>
        private static void SwapPairs(IList<Char> chars) {
            for (var i = 1; i < chars.Count; i += 2) {
                var c = chars[i];
                chars[i] = chars[i - 1];
                chars[i - 1] = c;
            }
        }
    }
}
