/*
 * Encrypts and decrypts strings with DES in the provider's default mode and padding. Text becomes
 * UTF-8 bytes, passes through a CryptoStream into a MemoryStream and leaves as Base64; decryption
 * runs the same steps in reverse. The overloads that take only a key also use it as the IV, so
 * text from Encrypt(text, key) decrypts with Decrypt(text, key) or with Decrypt(text, key, key).
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace JalmeBex.Utility.Misc
{
    public class DESCryptoWrapper
    {
        /// <exception cref="System.Security.Cryptography"></exception>
        public static string Encrypt(string plainText, byte[] key)
        {
            DESCryptoServiceProvider cp = new DESCryptoServiceProvider();
            
            // A null plainText throws here, before any key is set.
            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(plainText);
            // DES requires an 8-byte key and an 8-byte IV; other lengths make these setters throw
            // CryptographicException.
            cp.Key = key;
            // With the key as the IV, the same text and key always give the same Base64 output.
            cp.IV = key;

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, 
                                cp.CreateEncryptor(),
                                CryptoStreamMode.Write);

            cs.Write(byteArray, 0, byteArray.Length);
            // FlushFinalBlock pads and writes the last block; for example, 5 UTF-8 bytes become
            // one 8-byte block, which is 12 Base64 characters, and without this call nothing would
            // reach ms.
            cs.FlushFinalBlock();

            // convert encrypted data to string 
            return Convert.ToBase64String(ms.ToArray());
        }


        /// <exception cref="System.Security.Cryptography"></exception>
        public static string Encrypt(string plainText, byte[] key, byte[] iv)
        {
            DESCryptoServiceProvider cp = new DESCryptoServiceProvider();
            
            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(plainText);
            cp.Key = key;
            // The IV here is separate from the key, so decryption needs both the same key and the
            // same IV.
            cp.IV = iv;

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms,
                                cp.CreateEncryptor(),
                                CryptoStreamMode.Write);

            cs.Write(byteArray, 0, byteArray.Length);
            cs.FlushFinalBlock();

            // convert encrypted data to string 
            return Convert.ToBase64String(ms.ToArray());
        }


        /// <exception cref="System.Security.Cryptography"></exception>
        public static string Decrypt(string encryptedText, byte[] key)
        {
            DESCryptoServiceProvider cp = new DESCryptoServiceProvider();

            // Input that is not valid Base64 throws FormatException before any decryption starts.
            byte[] byteArray = Convert.FromBase64String(encryptedText);
            cp.Key = key;
            cp.IV = key;

            MemoryStream ms = new MemoryStream();

            // decrypt data
            CryptoStream cs = new CryptoStream(ms,
                                cp.CreateDecryptor(),
                                CryptoStreamMode.Write);

            cs.Write(byteArray, 0, byteArray.Length);
            // Here the padding is checked and removed, so a wrong key, a wrong IV or truncated
            // input can throw CryptographicException at this step.
            cs.FlushFinalBlock();
            // convert decrypted data to string 
            return UTF8Encoding.UTF8.GetString(ms.ToArray());
        }


        public static string Decrypt(string encryptedText, byte[] key, byte[] iv)
        {
            DESCryptoServiceProvider cp = new DESCryptoServiceProvider();

            byte[] byteArray = Convert.FromBase64String(encryptedText);

            cp.Key = key;
            cp.IV = iv;

            MemoryStream ms = new MemoryStream();

            // decrypt data
            CryptoStream cs = new CryptoStream(ms,
                                cp.CreateDecryptor(),
                                CryptoStreamMode.Write);

            cs.Write(byteArray, 0, byteArray.Length);
            cs.FlushFinalBlock();
            // convert decrypted data to string 
            return UTF8Encoding.UTF8.GetString(ms.ToArray());
        }
    }
}
