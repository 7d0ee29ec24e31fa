/*
 * Keeps a string in memory as its UTF-8 bytes XORed with a cycled 32-byte SHA-256 salt and a
 * cycled random 16-byte key. Set and GetKey return the internal arrays rather than copies, so
 * editing them changes what Get returns. The second constructor rebuilds an instance from those
 * arrays and the same salt string.
 */
using System.Security.Cryptography;
using System.Text;

namespace Delirium.Utils
{
    public class ObfuscatedString
    {
        private byte[] _value;
        private readonly byte[] _key; // 随机密钥
        private readonly byte[] _salt; // 盐值

        public ObfuscatedString(string salt, string defaultValue = "")
        {
            _key = GenerateRandomKey();
            _salt = EncryptionUtility.GenerateSaltFromStringToBytes(salt);
            Set(defaultValue);
        }
        
        public ObfuscatedString(string salt, byte[] storedKey, byte[] storedValue)
        {
            _key = storedKey;
            _value = storedValue;
            _salt = EncryptionUtility.GenerateSaltFromStringToBytes(salt);
        }

        public byte[] Set(string value)
        {
            // 将字符串编码为字节
            var valueBytes = Encoding.UTF8.GetBytes(value);

            // 添加盐值并进行 XOR 加密
            var withSalt = new byte[valueBytes.Length];
            for (int i = 0; i < valueBytes.Length; i++)
            {
                // Indices wrap modulo each array's length, so byte 20 is XORed with salt byte 20
                // and key byte 4.
                withSalt[i] = (byte)(valueBytes[i] ^ _salt[i % _salt.Length]); // 循环使用 Salt
            }

            // 使用密钥进行二次 XOR 加密
            _value = new byte[withSalt.Length];
            for (int i = 0; i < withSalt.Length; i++)
            {
                _value[i] = (byte)(withSalt[i] ^ _key[i % _key.Length]); // 循环使用 Key
            }

            return _value; // 返回加密后的字节
        }

        public string Get()
        {
            // 第一步：使用密钥去除二次加密
            byte[] decryptedKey = new byte[_value.Length];
            for (int i = 0; i < _value.Length; i++)
            {
                // XOR is its own inverse, so applying the key and then the salt restores the UTF-8
                // bytes. A storedKey passed to the constructor must be non-empty because indices
                // are taken modulo its length.
                decryptedKey[i] = (byte)(_value[i] ^ _key[i % _key.Length]);
            }

            // 第二步：使用盐值去除初始加密
            byte[] originalBytes = new byte[decryptedKey.Length];
            for (int i = 0; i < decryptedKey.Length; i++)
            {
                originalBytes[i] = (byte)(decryptedKey[i] ^ _salt[i % _salt.Length]);
            }

            // 返回原始字符串
            return Encoding.UTF8.GetString(originalBytes);
        }
        
        public byte[] GetKey()
        {
            return _key;
        }

        private static byte[] GenerateRandomKey()
        {
            var key = new byte[16]; // 16 字节密钥
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(key);
            }
            return key;
        }
    }
}
