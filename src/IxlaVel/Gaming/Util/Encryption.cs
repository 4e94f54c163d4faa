/*
 * Encrypts text into Base64 and back with AES. The key is the SHA-256 hash of the key text, so a
 * key string of any length gives a 32-byte key. Encrypt puts a fresh IV in front of the cipher
 * bytes, and Decrypt reads it back from there. Only the same key text decrypts the result.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxlaVel.Gaming.Util
{
    /// <summary>
    /// Encrypts the save files: AES with a key made from the given text, a fresh IV in front of
    /// each result, and Base64 text out.
    /// </summary>
    public static class Encryption
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Create(key))
            using (MemoryStream output = new MemoryStream())
            {
                // The IV is stored unencrypted as the first block. Decrypt splits the data at that
                // length.
                output.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the last padded block before ToArray runs.
                // ToArray still works after this closes the MemoryStream.
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Create(key))
            {
                // BlockSize is 128 bits for AES, so the IV is 16 bytes.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        static Aes Create(string key)
        {
            // Aes.Create starts with a random IV, so encrypting the same text twice gives
            // different results.
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
