/*
 * Converts between text and standard Base64 through UTF-8 bytes, and B64R builds its pair-swapped
 * form on these two methods.
 */
using System;
using System.Text;

namespace Assets.USecurity {
    public static class Base64 {
        public static string Encode(string plainText) {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
        public static string Decode(string base64EncodedString) {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedString));
        }
    }
}
