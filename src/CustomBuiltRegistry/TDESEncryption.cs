/*
 * Converts strings to Triple DES ciphertext and back, keyed by the MD5 hash of a passphrase. The
 * ciphertext is encoded as Base64 with "/" swapped for "$", so it can serve as a registry path
 * segment. Both methods return null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CustomBuiltRegistry
{
    public class TDESEncryption
    {
        /// <summary>
        /// Encrypts the plaintext.
        /// </summary>
        public static string Encrypt(string PlainText, string EncryptionKey)
        {
            try
            {
                // The 16-byte MD5 digest of the key's ASCII bytes becomes the Triple DES key. In
                // ECB mode each block is encrypted on its own, so equal plaintexts under the same
                // key give equal ciphertexts.
                TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider hashMD5Provider = new MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = EncryptionKey;
                byteHash = hashMD5Provider.ComputeHash(ASCIIEncoding.ASCII.GetBytes(strTempKey));
                hashMD5Provider = null;
                desCryptoProvider.Key = byteHash;
                desCryptoProvider.Mode = CipherMode.ECB;
                byteBuff = Encoding.UTF8.GetBytes(PlainText);
                string strEncrypted = System.Convert.ToBase64String(desCryptoProvider.CreateEncryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
                // Base64 output never contains "$", so Decrypt can restore every "/" exactly.
                string notOriginalString = strEncrypted.Replace('/', '$');
                return notOriginalString;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts the ciphertext.
        /// </summary>
        public static string Decrypt(string CipherText, string EncryptionKey)
        {
            try
            {
                // Undoes the "$" substitution, then reverses Encrypt with the same key derivation.
                // Invalid Base64, a null argument, or a wrong key that fails the padding check
                // ends in the catch and yields null.
                string CorrectedString = CipherText.Replace('$', '/');

                TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider hashMD5Provider = new MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = EncryptionKey;
                byteHash = hashMD5Provider.ComputeHash(ASCIIEncoding.ASCII.GetBytes(strTempKey));
                hashMD5Provider = null;
                desCryptoProvider.Key = byteHash;
                desCryptoProvider.Mode = CipherMode.ECB;
                byteBuff = System.Convert.FromBase64String(CorrectedString);
                string strDecrypted = Encoding.UTF8.GetString(desCryptoProvider.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
                return strDecrypted;
            }
            catch
            {
                return null;
            }
        }
    }
}
