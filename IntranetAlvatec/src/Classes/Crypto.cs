/*
 * Symmetric string encryption and a hashing helper. EncryptString turns UTF-8 text into Base64
 * ciphertext using Rijndael in CBC mode, with a key derived from a passphrase and a fixed IV.
 * DecryptString reverses exactly these steps, so both calls must get the same passphrase, or both
 * leave it null to use AppCfg.Current.CryptoPassPhrase. MD5 returns a lowercase hex digest.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IntranetAlvatec.Classes
{
    ///<summary>
    /// Provides methods for string Cryptograpy
    ///</summary>
    public static class Crypto
    {
        /// <summary>
        /// Used as the IV on every call; its 16 characters encode to the 16 bytes that Rijndael's
        /// default 128-bit block needs.
        /// </summary>
        private const string initVector = "pePAail9PRpgzl88";
        /// <summary>
        /// Key size in bits; keysize/8 asks the derivation for 256/8 = 32 bytes, which gives a
        /// 256-bit key.
        /// </summary>
        private const int keysize = 256;

        public static string EncryptString(string plainText, string passPhrase = null)
        {
            if (passPhrase == null)
            {
                passPhrase = AppCfg.Current.CryptoPassPhrase;
            }
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // With a null salt, the derived key depends only on the passphrase, which lets
            // DecryptString rebuild the same key.
            var password = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(keysize/8);
            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream,
              encryptor,
              CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            cryptoStream.FlushFinalBlock();
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string DecryptString(string cipherText, string passPhrase = null)
        {
            if (passPhrase == null)
            {
                passPhrase = AppCfg.Current.CryptoPassPhrase;
            }
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
            // Throws FormatException if cipherText is not valid Base64.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            var password = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(keysize / 8);
            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream,
              decryptor,
              CryptoStreamMode.Read);
            // The plaintext can't be longer than the ciphertext, so a buffer of that length is
            // large enough; decryptedByteCount trims off the unused tail.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];
            int decryptedByteCount = cryptoStream.Read(plainTextBytes,
                                       0,
                                       plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }

        public static string MD5(string input)
        {
            // Use input string to calculate MD5 hash
            StringBuilder sb = new StringBuilder();
            var md5 = new MD5CryptoServiceProvider();
            var result = md5.ComputeHash(new UTF8Encoding().GetBytes(input));
            for (int i = 0; i < result.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so the 16-byte hash becomes a
                // 32-character string.
                sb.Append(result[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}
