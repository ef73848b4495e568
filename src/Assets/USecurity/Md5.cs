/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 uppercase hex
 * characters, two per byte through the X2 format.
 */
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity {
    public static class Md5 {
        public static string ComputeHash(string input) {
            var bytes = Encoding.UTF8.GetBytes(input);
            var hash = MD5.Create().ComputeHash(bytes);
            var hex = new StringBuilder();
            for (var i = 0; i < hash.Length; i++) {
                hex.Append(hash[i].ToString("X2"));
            }
            return hex.ToString();
        }
    }
}
