/*
 * Holds an int as (value + salt) XOR key, where the salt comes from hashing a string and the key
 * is random for each instance. The second constructor restores an instance from a saved key and
 * stored value.
 */
using System;
using System.Security.Cryptography;

namespace Delirium.Utils
{
    public class ObfuscatedInt
    {
        private int _value;
        private readonly int _key;
        private readonly int _salt;
        
        public ObfuscatedInt(string salt, int defaultValue = 0)
        {
            var keyBytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(keyBytes);
            }
            // Clearing the sign bit, taking the remainder and adding 1 gives a key from 1 to
            // int.MaxValue - 1, never zero; a raw int.MaxValue gives 2.
            _key = (BitConverter.ToInt32(keyBytes, 0) & int.MaxValue) % (int.MaxValue - 1) + 1;
            _salt = EncryptionUtility.GenerateSaltFromStringToInt(salt);
            _value = (defaultValue + _salt) ^ _key;
        }
        
        public ObfuscatedInt(string salt, int storedKey, int storedValue)
        {
            _key = storedKey;
            _value = storedValue;
            _salt = EncryptionUtility.GenerateSaltFromStringToInt(salt);
        }
        
        public int Set(int value)
        {
            // With value 10, salt 5 and key 3, this stores 15 XOR 3 = 12, and Get computes 12 XOR
            // 3 = 15, minus 5, giving 10. An overflowing sum wraps under unchecked arithmetic and
            // the wrap cancels out in Get.
            _value = (value + _salt) ^ _key;
            return _value;
        }
        
        public int Get()
        {
            return (_value ^ _key) - _salt;
        }

        public int GetKey()
        {
            return _key;
        }
    }
}
