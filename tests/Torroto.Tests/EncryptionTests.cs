/*
 * Checks the encryptors from EncryptorFactory. Output is a 16-byte IV followed by ciphertext, and
 * a fresh IV each call makes equal inputs encrypt differently. Ids 0 and 5 with the same key read
 * each other's output and share a KeyHash. A different key changes the hash and fails to decrypt,
 * and an empty key is refused.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Torroto.Cloud.Common.Encryption;
using Xunit;

namespace Torroto.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void EncryptWritesIvThenCiphertextAndDecryptsBack()
        {
            byte[] data = CompressionTests.SampleBlock(20);
            IEncryptor encryptor = EncryptorFactory.GetEncryptor(0, "abc");

            byte[] first = encryptor.Encrypt(data, 0, data.Length);
            byte[] second = encryptor.Encrypt(data, 0, data.Length);

            // Twenty bytes of data come out as a 16-byte IV plus 32 bytes of ciphertext, which is
            // 48 in all.
            Assert.Equal(16 + 32, first.Length);
            Assert.NotEqual(first, second);
            // An encryptor built with id 5 and the same key decrypts id 0's output.
            IEncryptor other = EncryptorFactory.GetEncryptor(5, "abc");
            Assert.Equal(data, other.Decrypt(first, 0, first.Length));
            Assert.Equal(encryptor.KeyHash, other.KeyHash);
        }

        [Fact]
        public void OtherKeyGivesOtherHashAndCannotDecrypt()
        {
            byte[] data = CompressionTests.SampleBlock(100);
            IEncryptor encryptor = EncryptorFactory.GetEncryptor(0, "first password");
            IEncryptor other = EncryptorFactory.GetEncryptor(0, "second password");
            byte[] encrypted = encryptor.Encrypt(data, 0, data.Length);

            Assert.NotEqual(encryptor.KeyHash, other.KeyHash);
            Assert.ThrowsAny<CryptographicException>(() => other.Decrypt(encrypted, 0, encrypted.Length));
        }

        [Fact]
        public void EmptyKeyIsRefused()
        {
            // Running inside a task bounds the wait to 5 seconds. The refusal arrives as
            // ArgumentException wrapped in AggregateException.
            Task init = Task.Run(() => EncryptorFactory.GetEncryptor(0, string.Empty));

            AggregateException ex = Assert.Throws<AggregateException>(() => init.Wait(5000));
            Assert.IsType<ArgumentException>(ex.InnerException);
        }
    }
}
