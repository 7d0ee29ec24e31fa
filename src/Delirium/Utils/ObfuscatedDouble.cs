/*
 * Keeps a double in memory as its 64-bit pattern XORed with the bits of a salt derived from a
 * string and with a per-instance key, so the plain value is never stored. Set returns the stored
 * long and GetKey returns the key. Passing both to the second constructor, with the same salt
 * string, rebuilds an instance whose Get returns the same double.
 */
using System;

namespace Delirium.Utils
{
    public class ObfuscatedDouble
    {
        private long _value;
        private readonly long _key; // 随机密钥
        private readonly double _salt; // 盐值
        
        public ObfuscatedDouble(string salt, double defaultValue = 0.0)
        {
            _key = GenerateRandomKey();
            _salt = EncryptionUtility.GenerateSaltFromStringToDouble(salt);
            Set(defaultValue);
        }
        
        public ObfuscatedDouble(string salt, long storedKey, long storedValue)
        {
            _key = storedKey;
            _value = storedValue;
            _salt = EncryptionUtility.GenerateSaltFromStringToDouble(salt);
        }
        
        public long Set(double value)
        {
            var valueWithSalt = BitConverter.DoubleToInt64Bits(value) ^ BitConverter.DoubleToInt64Bits(_salt);
            _value = valueWithSalt ^ _key;
            return _value;
        }
        
        public double Get()
        {
            // Undoes Set in reverse order: XOR with the key, XOR with the salt's bits, reinterpret
            // the bits.
            var valueWithSalt = _value ^ _key;
            var value = valueWithSalt ^ BitConverter.DoubleToInt64Bits(_salt);
            return BitConverter.Int64BitsToDouble(value);
        }

        public long GetKey()
        {
            return _key;
        }
        
        private static long GenerateRandomKey()
        {
            // The key is the first eight bytes of a newly generated GUID, so each new instance
            // gets a fresh key.
            var guid = Guid.NewGuid().ToByteArray();
            return BitConverter.ToInt64(guid, 0);
        }
    }
}
