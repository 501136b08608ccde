/*
 * Defines an internal contract for encryption: Encrypt takes a URL-encoding flag, and Decrypt
 * takes only the cipher text.
 */
namespace FASTER.Application.Common
{
    using System.Web;
    using System.Security.Cryptography;

    internal interface IEncryption
    {
        string Encrypt(string plainText, bool iUrlEncoded);
        string Decrypt(string cipherText);
    }
}
