using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity {
    /// <summary>
    /// AES-256 with a key derived from the password; the result is Base64. Each of the n rounds
    /// prefixes its own random salt and IV, so the same text encrypts differently every time.
    /// </summary>
    public static class AES {
        public static string Encrypt(string value, string password, int rounds) {
            var bytes = Encoding.UTF8.GetBytes(value);
            for (var i = 0; i < rounds; i++) {
                var salt = RandomNumberGenerator.GetBytes(16);
                using (var aes = Create(password, salt))
                using (var output = new MemoryStream()) {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    var cipher = aes.EncryptCbc(bytes, aes.IV);
                    output.Write(cipher, 0, cipher.Length);
                    bytes = output.ToArray();
                }
            }
            return Convert.ToBase64String(bytes);
        }
        public static string Decrypt(string value, string password, int rounds) {
            var bytes = Convert.FromBase64String(value);
            for (var i = 0; i < rounds; i++) {
                var salt = bytes.AsSpan(0, 16).ToArray();
                using (var aes = Create(password, salt)) {
                    var iv = bytes.AsSpan(16, 16).ToArray();
                    bytes = aes.DecryptCbc(bytes.AsSpan(32), iv);
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }
        private static Aes Create(string password, byte[] salt) {
            var aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
            return aes;
        }
    }
}
