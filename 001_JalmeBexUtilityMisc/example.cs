// Example of the library's use, run by the README's example command (Mono's csharp).
using JalmeBex.Utility.Misc;
using JalmeBex.Utility.Misc.Encryption;

var key = System.Text.Encoding.ASCII.GetBytes("0123456789ABCDEF");
var encrypted = CryptoUtils.AesEncrypt(System.Text.Encoding.UTF8.GetBytes("hello"), key);
var decrypted = CryptoUtils.AesDecrypt(encrypted, 0, encrypted.Length, key);
System.Console.WriteLine("AES-128-ECB: " + System.BitConverter.ToString(encrypted));
System.Console.WriteLine("decrypted:   " + System.Text.Encoding.UTF8.GetString(decrypted).TrimEnd('\0'));
