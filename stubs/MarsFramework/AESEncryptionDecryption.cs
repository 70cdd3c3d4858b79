// Stand-in for the order platform's cryptography helper: AES (CBC, PKCS7) with the key and IV
// given in hex under the host's appSettings "AESKey" and "AESIV".
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace MarsFramework.Cryptography
{
    public static class AESEncryptionDecryption
    {
        public static string DecryptStringFromBytes_Aes(byte[] cipherText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(FromHex("AESKey"), FromHex("AESIV")))
            using (StreamReader reader = new StreamReader(new CryptoStream(new MemoryStream(cipherText), decryptor, CryptoStreamMode.Read)))
                return reader.ReadToEnd();
        }

        private static byte[] FromHex(string setting)
        {
            string hex = ConfigurationManager.AppSettings[setting];
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }
    }
}
