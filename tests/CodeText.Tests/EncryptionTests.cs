/*
 * Exercises Encryption with 256-bit keys: a round trip where the key carries a trailing newline,
 * keys in the wrong form that must throw, and decryption under a different key that must not
 * return the plaintext.
 */
using System;
using CodeText.Security;
using Xunit;

namespace CodeText.Tests
{
    public class EncryptionTests
    {
        private const int keySize = 256;
        private readonly Encryption encription = new Encryption();

        [Fact]
        public void EncryptThenDecryptWithKeyLoadedFromFileGivesTextBack()
        {
            // Accented letters and a CRLF check that UTF-8 text survives encryption byte for byte.
            string text = "Olá, coração!\r\nSegunda linha: ação e pão.";
            string completeEncodedKey = encription.GenerateKey(keySize);

            string encrypted = encription.Encrypt(text, completeEncodedKey, keySize);
            // As read back from key.txt by Carregar Chave, with a trailing newline.
            string decrypted = encription.Decrypt(encrypted, completeEncodedKey + "\r\n", keySize);

            Assert.NotEqual(text, encrypted);
            Assert.Equal(text, decrypted);
        }

        /// <summary>
        /// "minha chave" leaves ten Base64 characters once the space is skipped, which is not a
        /// multiple of four, so decoding fails; "AAAA" decodes to 3 bytes, making the IV length 3 -
        /// 32 = -29, so allocating the IV throws.
        /// </summary>
        [Theory]
        [InlineData("minha chave")]
        [InlineData("AAAA")]
        public void KeyInTheWrongFormThrows(string typedKey)
        {
            string encrypted = encription.Encrypt("texto", encription.GenerateKey(keySize), keySize);

            Assert.ThrowsAny<Exception>(() => encription.Encrypt("texto", typedKey, keySize));
            Assert.ThrowsAny<Exception>(() => encription.Decrypt(encrypted, typedKey, keySize));
        }

        [Fact]
        public void DecryptWithAnotherKeyDoesNotGiveTextBack()
        {
            string text = "Texto secreto com vários caracteres para cifrar.";
            string encrypted = encription.Encrypt(text, encription.GenerateKey(keySize), keySize);
            string otherKey = encription.GenerateKey(keySize);

            string decrypted = null;
            try
            {
                decrypted = encription.Decrypt(encrypted, otherKey, keySize);
            }
            catch (Exception)
            {
                // A padding error is the usual outcome; MainWindow shows it as a failure.
            }
            // Holds whether Decrypt threw, which leaves decrypted null, or returned different
            // text.
            Assert.NotEqual(text, decrypted);
        }
    }
}
