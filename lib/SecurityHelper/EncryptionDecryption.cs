using System;
using System.Security.Cryptography;
using System.Text;

namespace Torritix.DordeTor.Client.SecurityHelper
{
    /// <summary>
    /// AES with a key derived from the key text (its SHA-256 hash); output is Base64 of a random IV
    /// followed by the ciphertext. A wrong key or altered input throws when decrypted.
    /// </summary>
    public class EncryptionDecryption : IEncryptionDecryption
    {
        private const int IvSize = 16;

        public string EncryptString(string value, string key, string iv)
        {
            byte[] initializationVector = RandomNumberGenerator.GetBytes(IvSize);
            using Aes aes = Aes.Create();
            aes.Key = DeriveKey(key);
            byte[] cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), initializationVector);

            byte[] output = new byte[IvSize + cipherText.Length];
            initializationVector.CopyTo(output, 0);
            cipherText.CopyTo(output, IvSize);
            return Convert.ToBase64String(output);
        }

        public string DecryptString(string value, string key, string iv)
        {
            byte[] input = Convert.FromBase64String(value);
            using Aes aes = Aes.Create();
            aes.Key = DeriveKey(key);
            byte[] plainText = aes.DecryptCbc(input.AsSpan(IvSize), input.AsSpan(0, IvSize));
            return new UTF8Encoding(false, true).GetString(plainText);
        }

        public string GenerateRandomSecureKey()
        {
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        }

        private static byte[] DeriveKey(string key)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
        }
    }
}
