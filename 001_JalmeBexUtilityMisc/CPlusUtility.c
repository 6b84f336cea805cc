/*
 * CPlusUtility: native helpers of JalmeBex.Utility.Misc, loaded by CPlusUtility.cs and
 * Encryption/CryptoUtils.cs (DllImport "CPlusUtility.dll", cdecl).
 * AES-128-ECB and MD5 come from libcrypto.
 */
#include <stdint.h>
#include <string.h>
#include <openssl/evp.h>

#define AES_BLOCK 16

void Memcpy(void *destination, const void *source, int size)
{
    memcpy(destination, source, (size_t)size);
}

void Memset(void *destination, int fillValue, int size)
{
    memset(destination, fillValue, (size_t)size);
}

/* Encoded size: the input rounded up to whole blocks (the last block is padded with zeros). */
int32_t CalcAes128_EcbSize(int32_t srcLen)
{
    return (srcLen + AES_BLOCK - 1) / AES_BLOCK * AES_BLOCK;
}

static int32_t aes128_ecb(int encrypt, const uint8_t *key, const uint8_t *src, int32_t len, uint8_t *dst)
{
    int outLen = 0;
    int32_t ret = -3;
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    if (ctx == NULL)
        return -3;
    if (EVP_CipherInit_ex(ctx, EVP_aes_128_ecb(), NULL, key, NULL, encrypt) == 1
        && EVP_CIPHER_CTX_set_padding(ctx, 0) == 1
        && EVP_CipherUpdate(ctx, dst, &outLen, src, len) == 1
        && outLen == len)
        ret = 0;
    EVP_CIPHER_CTX_free(ctx);
    return ret;
}

/* Returns 0 on success, -1 on bad arguments, -2 when dst is too small. */
int32_t Aes128_EcbEncode(const uint8_t *key, const uint8_t *srcString, int32_t srcLen, uint8_t *dstString, int32_t dstLen)
{
    int32_t size = CalcAes128_EcbSize(srcLen);
    uint8_t last[AES_BLOCK];
    int32_t whole = srcLen / AES_BLOCK * AES_BLOCK;
    int32_t ret;

    if (key == NULL || srcString == NULL || dstString == NULL || srcLen < 0)
        return -1;
    if (dstLen < size)
        return -2;
    ret = whole > 0 ? aes128_ecb(1, key, srcString, whole, dstString) : 0;
    if (ret == 0 && size > whole)
    {
        memset(last, 0, AES_BLOCK);
        memcpy(last, srcString + whole, (size_t)(srcLen - whole));
        ret = aes128_ecb(1, key, last, AES_BLOCK, dstString + whole);
    }
    return ret;
}

/* srcLen must be whole blocks; writes srcLen bytes. */
int32_t Aes128_EcbDecode(const uint8_t *key, const uint8_t *srcString, int32_t srcLen, uint8_t *dstString, int32_t dstLen)
{
    if (key == NULL || srcString == NULL || dstString == NULL || srcLen < 0 || srcLen % AES_BLOCK != 0)
        return -1;
    if (dstLen < srcLen)
        return -2;
    return srcLen > 0 ? aes128_ecb(0, key, srcString, srcLen, dstString) : 0;
}

/* numKeys keys of 16 bytes, the same list for the same seed (xorshift32). */
int32_t Aes128_GenKeyList(uint32_t seed, int32_t numKeys, uint8_t *outputBuffer)
{
    uint32_t x = seed ? seed : 0x4A53534Au;
    int32_t i;

    if (outputBuffer == NULL || numKeys < 0)
        return -1;
    for (i = 0; i < numKeys * AES_BLOCK; i++)
    {
        x ^= x << 13;
        x ^= x >> 17;
        x ^= x << 5;
        outputBuffer[i] = (uint8_t)(x >> 24);
    }
    return 0;
}

/* Writes 2 * length upper-case hex characters. */
void Bytes2Hex(const uint8_t *input, int32_t length, uint8_t *output)
{
    static const char digits[] = "0123456789ABCDEF";
    int32_t i;

    for (i = 0; i < length; i++)
    {
        output[2 * i] = (uint8_t)digits[input[i] >> 4];
        output[2 * i + 1] = (uint8_t)digits[input[i] & 0x0F];
    }
}

static int hex_value(char c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

/* Converts length hex characters of text from offset; returns the bytes written, -1 on a bad text. */
int32_t HexString2Bytes(const char *text, int32_t offset, int32_t length, uint8_t *output)
{
    int32_t i;

    if (text == NULL || output == NULL || offset < 0 || length < 0 || length % 2 != 0
        || (size_t)(offset + length) > strlen(text))
        return -1;
    for (i = 0; i < length; i += 2)
    {
        int hi = hex_value(text[offset + i]);
        int lo = hex_value(text[offset + i + 1]);
        if (hi < 0 || lo < 0)
            return -1;
        output[i / 2] = (uint8_t)(hi << 4 | lo);
    }
    return length / 2;
}

/* 16 raw bytes of MD5 over toMd5Cache[offset, offset + length). */
void Md5Hash(const uint8_t *toMd5Cache, int32_t offset, int32_t length, uint8_t *outputPtr)
{
    unsigned int outLen = 0;
    EVP_Digest(toMd5Cache + offset, (size_t)length, outputPtr, &outLen, EVP_md5(), NULL);
}
