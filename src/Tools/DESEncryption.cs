using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Tools
{
    /// <summary>
    /// DES encryption of stored option values, written as base64. The key's first eight bytes
    /// are the key and the vector.
    /// </summary>
    public static class DESEncryption
    {
        public static string Encrypt(string plainText, string key)
        {
            using (var des = Create(key))
            using (var output = new MemoryStream())
            {
                using (var stream = new CryptoStream(output, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    stream.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// The decrypted text, or the text as given when it is not a value this class encrypted.
        /// </summary>
        public static string TryDecrypt(string cipherText, string key)
        {
            try
            {
                using (var des = Create(key))
                using (var input = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (var stream = new CryptoStream(input, des.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (FormatException)
            {
                return cipherText;
            }
            catch (CryptographicException)
            {
                return cipherText;
            }
        }

        private static DES Create(string key)
        {
            var keyBytes = new byte[8];
            var source = Encoding.UTF8.GetBytes(key);
            Array.Copy(source, keyBytes, Math.Min(source.Length, keyBytes.Length));
            var des = DES.Create();
            des.Key = keyBytes;
            des.IV = keyBytes;
            return des;
        }
    }
}
