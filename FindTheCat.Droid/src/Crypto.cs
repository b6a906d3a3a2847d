using System;
using System.Security.Cryptography;
using System.Text;

namespace FindTheCat.Droid
{
    public static class Crypto
    {
        // Placeholders, like the keys in Constants; the scores server decrypts with the same pair.
        public const string AES_KEY = "YOUR_LEADERBOARD_AES_KEY_32BYTES";
        public const string AES_IV = "YOUR_AES_IV_16_B";

        /// <summary>
        /// AES (CBC, PKCS7) of the UTF-8 text, as base64.
        /// </summary>
        public static string AES_encrypt(string input)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
                aes.IV = Encoding.UTF8.GetBytes(AES_IV);
                byte[] bytes = Encoding.UTF8.GetBytes(input);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
        }
    }
}
