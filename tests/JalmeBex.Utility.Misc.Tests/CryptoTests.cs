using System.Text;
using JalmeBex.Utility.Misc.Encryption;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void AesRoundTripThroughNativeLibrary()
        {
            byte[] key = Encoding.ASCII.GetBytes("0123456789ABCDEF");
            byte[] plain = Encoding.UTF8.GetBytes("hello, quick tcp");
            byte[] enc = CryptoUtils.AesEncrypt(plain, key);
            Assert.Equal(16, enc.Length);
            Assert.NotEqual(plain, enc);
            Assert.Equal(plain, CryptoUtils.AesDecrypt(enc, 0, enc.Length, key));
        }
    }
}
