using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Encrypts short texts (IDs carried in query strings) with AES under a key derived from
    /// PassPhrase, which the caller sets first (pages use the session's encryption Guid). The
    /// cipher text is Base64 of a random IV followed by the encrypted bytes, so the same text
    /// gives a different cipher text each time.
    /// </summary>
    [Serializable]
    public class Encryption : IEncryption
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Encryption.PassPhrase.Salt");
        private const int Iterations = 1000;

        public string PassPhrase { get; set; }

        /// <summary>
        /// Encrypts the text; with iUrlEncoded the result is also URL-encoded.
        /// </summary>
        public string Encrypt(string plainText, bool iUrlEncoded)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(plainBytes, 0, plainBytes.Length);
                    }
                    string cipherText = Convert.ToBase64String(output.ToArray());
                    return iUrlEncoded ? HttpUtility.UrlEncode(cipherText) : cipherText;
                }
            }
        }

        /// <summary>
        /// Decrypts a text made by Encrypt, URL-encoded or not.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            if (cipherText.IndexOf('%') >= 0)
                cipherText = HttpUtility.UrlDecode(cipherText);
            // A '+' of the Base64 text turns into a space when the text is URL-decoded once more.
            byte[] cipherBytes = Convert.FromBase64String(cipherText.Replace(' ', '+'));

            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipherBytes, iv, iv.Length);
                aes.IV = iv;
                using (var input = new MemoryStream(cipherBytes, iv.Length, cipherBytes.Length - iv.Length))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private Aes CreateAes()
        {
            if (string.IsNullOrEmpty(PassPhrase))
                throw new InvalidOperationException("Encryption.PassPhrase is not set.");

            Aes aes = Aes.Create();
            using (var keyBytes = new Rfc2898DeriveBytes(PassPhrase, Salt, Iterations))
            {
                aes.Key = keyBytes.GetBytes(32);
            }
            return aes;
        }
    }
}
