/*
 * Encrypts and decrypts strings with AES in CBC mode, using a key derived from a password; the
 * random IV is written in front of the ciphertext and the whole is Base64 encoded, so Decrypt
 * needs only that text and the same password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Mobile.Base
{
    public static class Encryption
    {
        /// <summary>
        /// Derives a 32-byte key, so AES-256, with PBKDF2 over 5000 iterations and a fixed salt, so
        /// the same password always yields the same key.
        /// </summary>
        private static byte[] GenerateKey(string password)
        {
            var salt = Encoding.ASCII.GetBytes("12345678");
            var iterations = 5000;
            var keyLength = 32;

            var keyGenerator = new Rfc2898DeriveBytes(password, salt, iterations);
            return keyGenerator.GetBytes(keyLength);
        }

        /// <summary>
        /// Encrypt some text.
        /// </summary>
        /// <param name="data">The text to encrypt.</param>
        /// <param name="password">The password to encrypt with.</param>
        /// <returns></returns>
        public static string Encrypt(string data, string password)
        {
            // Empty strings are rejected too, with ArgumentNullException.
            if (data == null || data.Length <= 0)
                throw new ArgumentNullException(nameof(data));
            if (password == null || password.Length <= 0)
                throw new ArgumentNullException(nameof(password));

            string result;
            using (var csp = new AesCryptoServiceProvider())
            {
                csp.Key = GenerateKey(password);

                // A new random 16-byte IV on each call means encrypting the same text twice gives
                // different output.
                csp.GenerateIV();
                csp.Mode = CipherMode.CBC;
                csp.Padding = PaddingMode.PKCS7;

                var encryptor = csp.CreateEncryptor(csp.Key, csp.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    msEncrypt.Write(csp.IV, 0, csp.IV.Length);
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer also closes the CryptoStream, which writes the
                        // final padded block, so the MemoryStream is read only after that.
                        // Example: 5 ASCII characters pad to 16 bytes, plus the 16-byte IV gives
                        // 32 bytes, or 44 Base64 characters.
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                            swEncrypt.Write(data);

                        result = Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Decrypt some text.
        /// </summary>
        /// <param name="data">The text to decrypt.</param>
        /// <param name="password">The password to decrypt with.</param>
        /// <returns></returns>
        public static string Decrypt(string data, string password)
        {
            if (data == null || data.Length <= 0)
                throw new ArgumentNullException(nameof(data));
            if (password == null || password.Length <= 0)
                throw new ArgumentNullException(nameof(password));

            var roundtrip = Convert.FromBase64String(data);

            string plaintext = null;
            using (var csp = new AesCryptoServiceProvider())
            {

                csp.Key = GenerateKey(password);
                csp.Mode = CipherMode.CBC;
                csp.Padding = PaddingMode.PKCS7;

                using (var msDecrypt = new MemoryStream(roundtrip))
                {
                    // Reads back the 16-byte IV that Encrypt wrote first; the rest of the stream
                    // is ciphertext.
                    var iv = new byte[16];
                    msDecrypt.Read(iv, 0, 16);
                    csp.IV = iv;

                    var decryptor = csp.CreateDecryptor(csp.Key, csp.IV);

                    CryptoStream csDecrypt = null;
                    try
                    {
                        csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            // The reader now owns the CryptoStream and disposes it, so the local
                            // is cleared to keep the finally from disposing it again; the finally
                            // disposes it only if the reader could not be created.
                            csDecrypt = null;
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                    finally
                    {
                        csDecrypt?.Dispose();
                    }
                }
            }
            return plaintext;
        }
    }
}
