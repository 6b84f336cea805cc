using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JalmeBex.Utility.Misc.Encryption;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class CryptoTests
    {
        private static readonly byte[] AesKey = Encoding.ASCII.GetBytes("0123456789ABCDEF");

        [Fact]
        public void RsaSignsVerifiesAndEncryptsInBlocks()
        {
            var owner = new RSAWrapper(1024);
            var peer = new RSAWrapper(owner.ExportXmlPublicKey());
            Assert.True(peer.PublicOnly);

            string signature = owner.HashAndSign("licence text");
            Assert.True(peer.VerifySignature("licence text", signature));
            Assert.False(peer.VerifySignature("licence text!", signature));
            Assert.False(peer.VerifySignature("???", owner.HashAndSign("摄像头")));

            // longer than one 117-byte block
            string plain = new string('x', 300);
            string encrypted = peer.EncryptString(plain);
            Assert.Equal(3 * 128, Convert.FromBase64String(encrypted).Length);
            string decrypted;
            Assert.True(owner.TryDecrypt(encrypted, out decrypted));
            Assert.Equal(plain, decrypted);

            var fromBlob = new RSAWrapper(Convert.FromBase64String(owner.ExportBlobPrivateKey()));
            Assert.True(fromBlob.TryDecrypt(encrypted, out decrypted));
        }

        [Fact]
        public void RsaRefusesWhatItCannotDecrypt()
        {
            var owner = new RSAWrapper(1024);
            string decrypted;
            Assert.False(owner.TryDecrypt("not base64!", out decrypted));
            // not whole 128-byte blocks
            Assert.False(owner.TryDecrypt(Convert.ToBase64String(new byte[100]), out decrypted));
        }

        [Fact]
        public void DesRoundTripsThroughBase64()
        {
            byte[] key = Encoding.ASCII.GetBytes("8bytekey");
            string encrypted = DESCryptoWrapper.Encrypt("摄像头 camera", key);
            Assert.Equal("摄像头 camera", DESCryptoWrapper.Decrypt(encrypted, key));

            byte[] iv = Encoding.ASCII.GetBytes("initvect");
            string withIv = DESCryptoWrapper.Encrypt("camera", key, iv);
            Assert.NotEqual(DESCryptoWrapper.Encrypt("camera", key), withIv);
            Assert.Equal("camera", DESCryptoWrapper.Decrypt(withIv, key, iv));
            Assert.ThrowsAny<CryptographicException>(() => DESCryptoWrapper.Decrypt(withIv, Encoding.ASCII.GetBytes("otherkey"), iv));
        }

        [Fact]
        public void AesRoundTripThroughNativeLibrary()
        {
            byte[] plain = Encoding.UTF8.GetBytes("hello, quick tcp message");
            byte[] enc = CryptoUtils.AesEncrypt(plain, AesKey);
            Assert.Equal(32, enc.Length);
            Assert.Equal(CryptoUtils.CalcAes128_EcbSize(plain.Length), enc.Length);

            byte[] dec = CryptoUtils.AesDecrypt(enc, 0, enc.Length, AesKey);
            Assert.Equal(plain, dec.Take(plain.Length).ToArray());
            Assert.All(dec.Skip(plain.Length), b => Assert.Equal(0, b));

            // the offset forms encrypt the same bytes
            byte[] framed = new byte[] { 9, 9 }.Concat(plain).ToArray();
            Assert.Equal(enc, CryptoUtils.AesEncrypt(framed, 2, plain.Length, AesKey));
            byte[] dest = new byte[4 + enc.Length];
            Assert.True(CryptoUtils.AesEncrypt(framed, 2, plain.Length, dest, 4, AesKey));
            Assert.Equal(enc, dest.Skip(4).ToArray());
        }

        [Fact]
        public void AesRefusesBadRangesAndPartialBlocks()
        {
            byte[] plain = new byte[20];
            Assert.Null(CryptoUtils.AesEncrypt(plain, 10, 11, AesKey));
            Assert.False(CryptoUtils.AesEncrypt(plain, 0, 20, new byte[31], 0, AesKey));
            Assert.Null(CryptoUtils.AesDecrypt(new byte[20], 0, 20, AesKey));
        }

        [Fact]
        public void NativeHexMd5AndKeyList()
        {
            byte[] data = { 0x00, 0x1F, 0xA0, 0xFF };
            byte[] hex = new byte[8];
            CryptoUtils.Bytes2Hex(data, data.Length, hex);
            Assert.Equal("001FA0FF", Encoding.ASCII.GetString(hex));

            byte[] back = new byte[4];
            Assert.Equal(4, CryptoUtils.HexString2Bytes("xx001fa0ff", 2, 8, back));
            Assert.Equal(data, back);
            Assert.Equal(-1, CryptoUtils.HexString2Bytes("0g", 0, 2, back));

            byte[] text = Encoding.ASCII.GetBytes("--abc--");
            byte[] md5 = new byte[16];
            CryptoUtils.Md5Hash(text, 2, 3, md5);
            Assert.Equal(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("abc")), md5);
            Assert.Equal(md5, MD5Wrapper.MD5Hash(text, 2, 3));

            byte[] keys1 = new byte[3 * 16], keys2 = new byte[3 * 16], keys3 = new byte[3 * 16];
            Assert.Equal(0, CryptoUtils.Aes128_GenKeyList(42, 3, keys1));
            CryptoUtils.Aes128_GenKeyList(42, 3, keys2);
            CryptoUtils.Aes128_GenKeyList(43, 3, keys3);
            Assert.Equal(keys1, keys2);
            Assert.NotEqual(keys1, keys3);
        }
    }
}
