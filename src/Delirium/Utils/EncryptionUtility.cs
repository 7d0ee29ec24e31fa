using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;


namespace Delirium.Utils
{
    public static class EncryptionUtility
    {
        /// <summary>
        /// Maps the salt string to a double in 0.0 to 9.9999, whose bits ObfuscatedDouble mixes into
        /// every value before it is stored. The same string always gives the same salt.
        /// </summary>
        public static double GenerateSaltFromStringToDouble(string saltString)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(saltString));
                // The remainder keeps the sign of the hash prefix, from -99999 to 99999, and is
                // taken before Math.Abs, so Abs never sees long.MinValue; a remainder of -12345
                // becomes 1.2345.
                var salt = BitConverter.ToInt64(bytes, 0) % 100000; // 生成适度的整数
                return Math.Abs(salt) / 10000.0;                    // 缩放到 0.0000 - 9.9999
            }
        }
        
        public static byte[] GenerateSaltFromStringToBytes(string saltString)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(Encoding.UTF8.GetBytes(saltString));
            }
        }
        
        public static int GenerateSaltFromStringToInt(string saltString)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(saltString));
                // The first four digest bytes are read as an int, so the salt can be negative or
                // zero.
                return BitConverter.ToInt32(bytes, 0); // 返回整数盐值
            }
        }

        public static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            using (Aes aesAlg = Aes.Create())
            {
                // Aes.Create defaults to CBC mode with PKCS7 padding, so Key must be 16, 24 or 32
                // bytes long and IV must be 16 bytes.
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // ToArray runs after the writer's using block, whose disposal flushes the
                        // text and closes the CryptoStream so the final padded block is written;
                        // MemoryStream.ToArray still works on the closed stream.
                        return msEncrypt.ToArray();
                    }
                }
            }
        }
        
        public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // The StreamReader decodes the bytes as UTF-8 by default, which
                            // matches the StreamWriter's default encoding in the encrypt method.
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
