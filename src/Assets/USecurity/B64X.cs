// Base64 Encryption using XOR

using System;
using System.Text;

namespace Assets.USecurity {
    public class B64X {
        /// <summary>
        /// The UTF-8 bytes are XORed with the repeating key and then Base64-encoded. Decrypt runs
        /// the steps in reverse, and XOR with the same key restores the bytes.
        /// </summary>
        public static string Encrypt(string value, string key) {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }
        public static string Decrypt(string value, string key) {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }
        /// <summary>
        /// Changes the array in place and returns it. The key index wraps, so 5 bytes with a 2-byte
        /// key use key bytes 0,1,0,1,0; any input with bytes needs a non-empty key.
        /// </summary>
        private static byte[] Encode(byte[] bytes, byte[] key) {
            var j = 0;
            for (var i = 0; i < bytes.Length; i++) {
                bytes[i] ^= key[j];
                if (++j == key.Length) {
                    j = 0;
                }
            }
            return bytes;
        }
    }
}
