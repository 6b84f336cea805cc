/*
 * Wraps native AES-128 ECB, hex and MD5 routines through P/Invoke, and adds managed helpers that
 * encrypt a whole array, a slice, or a slice into another array, and that decrypt a slice. Each
 * encrypt helper first asks CalcAes128_EcbSize for the output length and uses it to allocate or
 * bounds-check the destination. Arrays are pinned whenever an offset inside them must be passed as
 * a raw address. A nonzero native return code is reported as null or false rather than as an
 * exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using JalmeBex.Utility.Misc;

namespace JalmeBex.Utility.Misc.Encryption
{
    public class CryptoUtils
    {
        /// <summary>
        /// Returns the output length the native encoder needs for srcLen input bytes. Every
        /// AesEncrypt overload sizes or checks its destination with this value.
        /// </summary>
        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CalcAes128_EcbSize(Int32 srcLen);

        /// <summary>
        /// The overloads differ only in marshalling. A Byte[] passes the array from its start,
        /// while an IntPtr can point inside a pinned array, which is how the helpers honour an
        /// offset.
        /// </summary>
        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_EcbEncode(Byte[] key, Byte[] srcString, Int32 srcLen, Byte[] dstString, Int32 dstLen);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_EcbEncode(Byte[] key, IntPtr srcString, Int32 srcLen, Byte[] dstString, Int32 dstLen);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_EcbEncode(Byte[] key, IntPtr srcString, Int32 srcLen, IntPtr dstString, Int32 dstLen);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_EcbDecode(Byte[] key, Byte[] srcString, Int32 srcLen, Byte[] dstString, Int32 dstLen);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_EcbDecode(Byte[] key, IntPtr srcString, Int32 srcLen, Byte[] dstString, Int32 dstLen);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Aes128_GenKeyList(UInt32 seed, Int32 numKeys, Byte[] outputBuffer);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Bytes2Hex(Byte[] input, Int32 length, Byte[] output);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 HexString2Bytes(String text, Int32 offset, Int32 length, Byte[] output);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Md5Hash(Byte[] toMd5Cache, Int32 offset, Int32 length, IntPtr outputPtr);

        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Md5Hash(Byte[] toMd5Cache, Int32 offset, Int32 length, Byte[] outputPtr);

        /// <summary>
        /// Encrypts the whole array and returns null when the native call reports a nonzero code.
        /// </summary>
        public static byte[] AesEncrypt(byte[] plainBytes, byte[] key)
        {
            int encryptedSize = CryptoUtils.CalcAes128_EcbSize(plainBytes.Length);
            byte[] encryptedBytes = new byte[encryptedSize];
            int retCode = CryptoUtils.Aes128_EcbEncode(key, plainBytes, plainBytes.Length, encryptedBytes, encryptedSize);
            if (retCode != 0)
                return null;

            return encryptedBytes;
        }

        public static byte[] AesEncrypt(byte[] plainBytes, Int32 startOffset, Int32 length, byte[] key)
        {
            // For a 16-byte array, offset 4 with length 12 sums to 16 and passes the check. Length
            // 13 sums to 17, so the method returns null without calling native code.
            if (startOffset + length <= plainBytes.Length)
            {
                int encryptedSize = CryptoUtils.CalcAes128_EcbSize(length);
                byte[] encryptedBytes = new byte[encryptedSize];
                // Pinning stops the GC from moving plainBytes while native code reads through the
                // raw address. The finally block frees the handle, including on the early null
                // return.
                GCHandle pin = GCHandle.Alloc(plainBytes, GCHandleType.Pinned);
                try
                {
                    // The pointer addresses element startOffset, so the encoder reads only the
                    // requested length bytes from there.
                    IntPtr plainPtr = Marshal.UnsafeAddrOfPinnedArrayElement(plainBytes, startOffset);
                    int retCode = CryptoUtils.Aes128_EcbEncode(key, plainPtr, length, encryptedBytes, encryptedSize);
                    if (retCode != 0)
                        return null;

                    return encryptedBytes;
                }
                finally
                {
                    pin.Free();
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Writes the ciphertext into dest at destOffset instead of allocating. It returns true
        /// only when both ranges fit and the native call returns 0.
        /// </summary>
        public static bool AesEncrypt(byte[] src, Int32 srcOffset, Int32 srcLen, byte[] dest, Int32 destOffset, byte[] key)
        {
            if (srcOffset + srcLen <= src.Length)
            {
                int encryptedSize = CryptoUtils.CalcAes128_EcbSize(srcLen);
                // The destination must hold the full size from CalcAes128_EcbSize, not just
                // srcLen, because that size is the length passed to the encoder.
                if (encryptedSize + destOffset <= dest.Length)
                {
                    // Both arrays are pinned for the native call, and both handles are freed in
                    // the finally block.
                    GCHandle srcPin = GCHandle.Alloc(src, GCHandleType.Pinned);
                    GCHandle destPin = GCHandle.Alloc(dest, GCHandleType.Pinned);
                    try
                    {
                        IntPtr srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement(src, srcOffset);
                        IntPtr destPtr = Marshal.UnsafeAddrOfPinnedArrayElement(dest, destOffset);
                        int retCode = CryptoUtils.Aes128_EcbEncode(key, srcPtr, srcLen, destPtr, encryptedSize);
                        return (retCode == 0);
                    }
                    finally
                    {
                        srcPin.Free();
                        destPin.Free();
                    }
                }
            }

            return false;
        }

        public static Byte[] AesDecrypt(Byte[] data, Int32 startOffset, Int32 dataSize, Byte[] key)
        {
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            // The output is allocated at dataSize, the ciphertext length, because the decoder is
            // given no other plaintext size. Callers receive this full-length buffer.
            Byte[] dest = new Byte[dataSize];
            Int32 retCode;
            try
            {
                IntPtr buffPtr = Marshal.UnsafeAddrOfPinnedArrayElement(data, startOffset);
                retCode = CryptoUtils.Aes128_EcbDecode(key, buffPtr, dataSize, dest, dest.Length);
            }
            finally
            {
                pin.Free();
            }

            // retCode is checked after the pin has been released, so a failed decode never leaves
            // the array pinned.
            if (retCode != 0)
                return null;

            return dest;
        }
    }
}
