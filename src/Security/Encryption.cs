using System;
using System.Security.Cryptography;
using System.Text;

namespace CodeText.Security
{
    /// <summary>
    /// AES encryption used by MainWindow. The complete encoded key is the Base64 of the AES key
    /// followed by its IV, so that one text (shown in txtChave and saved as key.txt) is all that
    /// decryption needs.
    /// </summary>
    public class Encryption
    {
        public string GenerateKey(int keySize)
        {
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = keySize;
                aes.GenerateKey();
                aes.GenerateIV();
                byte[] completeKey = new byte[aes.Key.Length + aes.IV.Length];
                aes.Key.CopyTo(completeKey, 0);
                aes.IV.CopyTo(completeKey, aes.Key.Length);
                return Convert.ToBase64String(completeKey);
            }
        }

        public string Encrypt(string text, string completeEncodedKey, int keySize)
        {
            using (Aes aes = CreateAes(completeEncodedKey, keySize))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
            }
        }

        public string Decrypt(string encryptedText, string completeEncodedKey, int keySize)
        {
            using (Aes aes = CreateAes(completeEncodedKey, keySize))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length));
            }
        }

        /// <summary>
        /// Splits the complete encoded key into key and IV. Base64 decoding skips whitespace, so a
        /// key loaded from a file with a trailing newline still works; a key in any other form
        /// throws, which the window reports as a failure.
        /// </summary>
        private static Aes CreateAes(string completeEncodedKey, int keySize)
        {
            byte[] completeKey = Convert.FromBase64String(completeEncodedKey);
            byte[] key = new byte[keySize / 8];
            byte[] iv = new byte[completeKey.Length - key.Length];
            Array.Copy(completeKey, key, key.Length);
            Array.Copy(completeKey, key.Length, iv, 0, iv.Length);
            Aes aes = Aes.Create();
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }
    }
}
