using System.Security.Cryptography;

namespace JalmeBex.Utility.Misc.Encryption
{
    public class MD5Wrapper
    {
        /// <summary>
        /// MD5 of a part of the buffer, as 16 raw bytes.
        /// </summary>
        public static byte[] MD5Hash(byte[] data, int offset, int length)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data, offset, length);
            }
        }
    }
}
