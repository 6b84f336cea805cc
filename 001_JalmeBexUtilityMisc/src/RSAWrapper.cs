/*
 * Wraps one RSACryptoServiceProvider to generate or import keys, export them as XML or Base64 CSP
 * blobs, sign and verify with SHA-1, and encrypt data of any length with PKCS#1 v1.5 by splitting
 * it into blocks. Encrypt and TryDecrypt work as a pair: the ciphertext is a run of key-sized
 * blocks that TryDecrypt takes apart again. Strings are signed as UTF-8 but encrypted and
 * decrypted with Encoding.Default, so both ends of an encrypted string exchange need the same
 * default encoding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using JalmeBex.Utility.Misc.Encryption;


namespace JalmeBex.Utility.Misc
{
    public class RSAWrapper
    {
        private RSACryptoServiceProvider rsaProvider;

        /// <summary>
        /// Generates a fresh key pair of keySize bits.
        /// </summary>
        public RSAWrapper(int keySize) 
        {
            rsaProvider = new RSACryptoServiceProvider(keySize);
        }

        /// <summary>
        /// Loads a key from a CSP blob such as ExportCspBlob produces; the blob determines whether
        /// the private key is present.
        /// </summary>
        public RSAWrapper(byte[] keyBlob)
        {
            rsaProvider = new RSACryptoServiceProvider();
            rsaProvider.ImportCspBlob(keyBlob);
        }

        public RSAWrapper(string xmlKey)
        {
            rsaProvider = new RSACryptoServiceProvider();
            rsaProvider.FromXmlString(xmlKey);
        }
       
        public RSAWrapper(CspParameters cspParameter)
        {
            rsaProvider = new RSACryptoServiceProvider(cspParameter);
        }

        /// <summary>
        /// True when only a public key is loaded; signing and decrypting need the private key.
        /// </summary>
        public bool PublicOnly
        {
            get
            {
                return rsaProvider.PublicOnly;
            }
        }

        public String ExportXmlPublicKey()
        {
            return rsaProvider.ToXmlString(false);
        }

        public String ExportXmlPrivateKey()
        {
            return rsaProvider.ToXmlString(true);
        }

        /// <summary>
        /// Base64 of the CSP blob, the form ImportBlobKey accepts.
        /// </summary>
        public String ExportBlobPublicKey()
        {
            byte[] blob = rsaProvider.ExportCspBlob(false);
            return Convert.ToBase64String(blob);
        }

        public String ExportBlobPrivateKey()
        {
            byte[] blob = rsaProvider.ExportCspBlob(true);
            return Convert.ToBase64String(blob);
        }

        public void ImportBlobKey(string blobString)
        {
            byte[] blob = Convert.FromBase64String(blobString);
            rsaProvider.ImportCspBlob(blob);
        }

        public void ImportXmlKey(string xmlString)
        {
            rsaProvider.FromXmlString(xmlString);
        }

        /// <summary>
        /// Returns null instead of throwing when signing raises CryptographicException.
        /// </summary>
        public byte[] HashAndSignBytes(string stringToSign)
        {
            // Convert the data to sign from a string to a byte array.
            byte[] dataToSign = Encoding.UTF8.GetBytes(stringToSign);

            // Sign the data, using SHA1 as the hashing algorithm.
            try
            {
                return rsaProvider.SignData(dataToSign, new SHA1CryptoServiceProvider());
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// On a signing failure the null from HashAndSignBytes reaches Convert.ToBase64String,
        /// which throws ArgumentNullException.
        /// </summary>
        public string HashAndSign(string stringToSign)
        {
            return Convert.ToBase64String(HashAndSignBytes(stringToSign));
        }

        public bool VerifySignature(string textToVerify, string signature)
        {
            // Convert the data that was hashed from a string to a byte array.
            byte[] dataToVerify = Encoding.UTF8.GetBytes(textToVerify);

            // Convert the signature from a Base64 string to a byte array.
            byte[] signedData = Convert.FromBase64String(signature);

            // Malformed Base64 in signature throws FormatException before this try; only
            // CryptographicException is turned into false.
            try
            {
                return rsaProvider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signedData);
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        public string EncryptString(string plainText)
        {
            byte[] plainBytes = Encoding.Default.GetBytes(plainText);
            byte[] encData = Encrypt(plainBytes);
            return Convert.ToBase64String(encData);
        }

        public byte[] Encrypt(byte[] dataToEncrypt)
        {
            // PKCS#1 v1.5 padding (fOAEP false) takes 11 bytes per block, so each chunk holds
            // KeySize/8 - 11 bytes. E.g. a 1024-bit key gives 117-byte chunks, and 300 bytes
            // become 3 chunks and 3 × 128 = 384 output bytes. Empty input yields an empty array.
            int blockSize = rsaProvider.KeySize / 8 - 11;
            int numBlocks = (int)Math.Ceiling((double)dataToEncrypt.Length / (double)blockSize);
            byte[] encryptedBytes = new byte[numBlocks * rsaProvider.KeySize / 8];
            int srcOffset = 0;
            int dstOffset = 0;
            int toEncrypted = dataToEncrypt.Length;

            while (toEncrypted > 0)
            {
                int chunkSize = toEncrypted > blockSize ? blockSize : toEncrypted;
                byte[] plainData = new byte[chunkSize];
                Buffer.BlockCopy(dataToEncrypt, srcOffset, plainData, 0, chunkSize);
                byte[] encryData = rsaProvider.Encrypt(plainData, false);
                Buffer.BlockCopy(encryData, 0, encryptedBytes, dstOffset, encryData.Length);
                srcOffset += chunkSize;
                toEncrypted -= chunkSize;
                dstOffset += encryData.Length;
            }
            
            return encryptedBytes;
        }

        /// <summary>
        /// Any failure, including bad Base64 or empty input, returns false with an empty string
        /// rather than throwing.
        /// </summary>
        public bool TryDecrypt(string encryptedText, out string decryptedString)
        {
            decryptedString = string.Empty;
            try
            {
                byte[] encryptedTextBytes = Convert.FromBase64String(encryptedText);
                byte[] decryptedText;
                if (encryptedTextBytes.Length > 0 && TryDecrypt(encryptedTextBytes, out decryptedText))
                {
                    decryptedString = Encoding.Default.GetString(decryptedText);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool TryDecrypt(byte[] encrypted, out byte[] data)
        {
            data = null;

            // Ciphertext must consist of whole key-sized blocks, as Encrypt writes them; e.g. with
            // a 1024-bit key, 384 bytes are 3 blocks and 385 bytes are rejected.
            int blockSize = rsaProvider.KeySize / 8;

            if (blockSize <= 0)
            {
                return false;
            }

            if (encrypted.Length % blockSize != 0)
            {
                return false;
            }
            
            try
            {
                // Each block is decrypted on its own and the plaintext pieces are joined in order.
                // Any failure discards the partial output and returns false with data null.
                byte[] encryptedBlock = new byte[blockSize];
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < encrypted.Length / blockSize; i++)
                {
                    Buffer.BlockCopy(encrypted, i * blockSize, encryptedBlock, 0, blockSize);
                    byte[] origMsg = rsaProvider.Decrypt(encryptedBlock, false);
                    ms.Write(origMsg, 0, origMsg.Length);
                }
                data = ms.ToArray();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
