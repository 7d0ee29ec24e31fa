/*
 * Checks the holders that keep an int, a double or a string in a stored form bound to a salt name
 * and a key, and the AES and salt helpers. Set returns the stored form. A new holder built from
 * the same name, key and stored form restores the value, while a different name does not.
 */
using System.Security.Cryptography;
using System.Text;
using Delirium.Utils;
using Xunit;

namespace Delirium.Tests
{
    public class UtilsTests
    {
        [Theory]
        [InlineData(42)]
        [InlineData(int.MaxValue)]
        [InlineData(int.MinValue)]
        public void ObfuscatedInt_RoundTripsAndRestoresOnlyWithItsSalt(int value)
        {
            // The constructor's value can be read before any Set. The rows include both int
            // extremes.
            var o = new ObfuscatedInt("coins", 7);
            Assert.Equal(7, o.Get());
            var stored = o.Set(value);
            Assert.Equal(value, o.Get());
            Assert.Equal(value, new ObfuscatedInt("coins", o.GetKey(), stored).Get());
            Assert.NotEqual(value, new ObfuscatedInt("gems", o.GetKey(), stored).Get());
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(-1234.5)]
        [InlineData(0.1)]
        [InlineData(1e-300)]
        public void ObfuscatedDouble_RoundTripsAndRestoresOnlyWithItsSalt(double value)
        {
            // Negative, inexact and very small doubles must come back exactly equal.
            var o = new ObfuscatedDouble("speed", 2.5);
            Assert.Equal(2.5, o.Get());
            var stored = o.Set(value);
            Assert.Equal(value, o.Get());
            Assert.Equal(value, new ObfuscatedDouble("speed", o.GetKey(), stored).Get());
            Assert.NotEqual(value, new ObfuscatedDouble("other", o.GetKey(), stored).Get());
        }

        [Theory]
        [InlineData("hello")]
        [InlineData("Пароль: ICUDID, длиннее тридцати двух байт")]
        public void ObfuscatedString_RoundTripsAndRestoresOnlyWithItsSalt(string value)
        {
            var o = new ObfuscatedString("name", "start");
            Assert.Equal("start", o.Get());
            var stored = o.Set(value);
            // The stored form is as long as the value's UTF-8 bytes. The Cyrillic row is longer
            // than the 32-byte SHA-256 digest that the byte salts produce.
            Assert.Equal(Encoding.UTF8.GetByteCount(value), stored.Length);
            Assert.Equal(value, o.Get());
            Assert.Equal(value, new ObfuscatedString("name", o.GetKey(), stored).Get());
            Assert.NotEqual(value, new ObfuscatedString("other", o.GetKey(), stored).Get());
        }

        [Fact]
        public void Aes_RoundTrips_AndAWrongKeyFails()
        {
            // The key is the 32-byte SHA-256 digest of "key", which is an AES-256 key length.
            var key = EncryptionUtility.GenerateSaltFromStringToBytes("key");
            var iv = new byte[16];
            const string text = "Свет вернулся.";
            var cipher = EncryptionUtility.EncryptStringToBytes_Aes(text, key, iv);
            Assert.NotEqual(Encoding.UTF8.GetBytes(text), cipher);
            Assert.Equal(text, EncryptionUtility.DecryptStringFromBytes_Aes(cipher, key, iv));
            string wrong;
            // With the wrong key, decryption may throw CryptographicException or return other
            // text. Either way the result must not be the plaintext.
            try { wrong = EncryptionUtility.DecryptStringFromBytes_Aes(cipher, EncryptionUtility.GenerateSaltFromStringToBytes("kex"), iv); }
            catch (CryptographicException) { wrong = null; }
            Assert.NotEqual(text, wrong);
        }

        [Theory]
        [InlineData("")]
        [InlineData("coins")]
        [InlineData("соль")]
        public void Salts_AreDeterministicAndInRange(string salt)
        {
            var digest = SHA256.HashData(Encoding.UTF8.GetBytes(salt));
            // The byte salt is exactly the SHA-256 digest of the UTF-8 text. The int and double
            // salts are repeatable, and the double lies within [0, 9.9999].
            Assert.Equal(digest, EncryptionUtility.GenerateSaltFromStringToBytes(salt));
            Assert.Equal(EncryptionUtility.GenerateSaltFromStringToInt(salt), EncryptionUtility.GenerateSaltFromStringToInt(salt));
            var d = EncryptionUtility.GenerateSaltFromStringToDouble(salt);
            Assert.Equal(d, EncryptionUtility.GenerateSaltFromStringToDouble(salt));
            Assert.InRange(d, 0, 9.9999);
        }
    }
}
