/*
 * Encrypts and decrypts buffers with AES (Rijndael, 128-bit blocks) under a 256-bit key derived
 * from a text key by PasswordDeriveBytes. Initialize must be called first: it stores a hash of the
 * original key for KeyHash, repeats the key to at least 16 characters and derives the key bytes.
 * Encrypt writes a fresh random 16-byte IV ahead of the ciphertext, and Decrypt reads it back from
 * there. Both methods use the single iv array held by the instance.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Torroto.Cloud.Common.Constants;

namespace Torroto.Cloud.Common.Encryption
{
    public class DefaultAESEncryptor : IEncryptor
    {
        byte[] btEncryptionKey;
        byte[] salt;
        byte[] iv;
        string key;
        string paddedKeyHash;
        RandomNumberGenerator ivRandom = RandomNumberGenerator.Create();

        int EncryptKeySize = 256;
        private string _keyHash = string.Empty;

        public void Initialize(string key)
        {
            // An empty key can't be repeated up to the 16 chars below.
            if (key.Length == 0)
            {
                throw new ArgumentException("The encryption key is empty.", "key");
            }
            this.key = key;
            _keyHash = IdentityService.GetHashString(key, false);
            // Example: "abcde" becomes "abcdeabcde", then "abcdeabcdeabcde", then a 20-character
            // string, because the loop stops only at 16 or more characters.
            while (this.key.Length < 16)
            {
                this.key = this.key + key;
            }

            iv = new byte[16];
            InitSettings();
        }


        public byte[] Encrypt(byte[] buffer, int offset, int length)
        {
            byte[] encryptedData = null;

            var crypto = Rijndael.Create();
            crypto.Key = btEncryptionKey;
            // Output is 16 IV bytes plus the padded ciphertext; for example, 20 input bytes pad to
            // 32, so 48 bytes come out.
            crypto.IV = GetNewIV();

            MemoryStream output = new MemoryStream();
            output.Write(crypto.IV, 0, 16);

            CryptoStream csStream = new CryptoStream(output, crypto.CreateEncryptor(), CryptoStreamMode.Write);
            csStream.Write(buffer, offset, length);
            csStream.FlushFinalBlock();
            encryptedData = output.ToArray();
            csStream.Close();

            return encryptedData;
        }

        public byte[] Decrypt(byte[] buffer, int offset, int length)
        {
            byte[] result = null;

            MemoryStream output = new MemoryStream();

            CryptoStream csStream = null;
            var crypto = Rijndael.Create();
            crypto.Key = btEncryptionKey;
            // length must be at least 16, because the first 16 bytes at offset are the IV and only
            // the bytes after them are decrypted.
            Buffer.BlockCopy(buffer, offset, iv, 0, 16);
            crypto.IV = iv;

            csStream = new CryptoStream(output, crypto.CreateDecryptor(), CryptoStreamMode.Write);
            csStream.Write(buffer, offset + 16, length - 16);
            csStream.FlushFinalBlock();
            result = output.ToArray();
            csStream.Close();

            return result;
        }

        public string KeyHash
        {
            get
            {
                return _keyHash;
            }
        }

        private void SetPassword()
        {
            // The salt is the first 15 characters of the padded key, which the padding loop in
            // Initialize guarantees to exist.
            byte[] tempSalt = Encoding.UTF8.GetBytes(key.Substring(0, 15));

            PasswordDeriveBytes passwordKey =
                new PasswordDeriveBytes(key, tempSalt);

            // 256 / 8 gives 32 bytes, the size a 256-bit AES key needs.
            btEncryptionKey = passwordKey.GetBytes(EncryptKeySize / 8);
        }


        private void InitSettings()
        {
            SetPassword();

            paddedKeyHash = IdentityService.GetHashString(key, false);
        }

        private byte[] GetNewIV()
        {
            //IV 16 byte
            ivRandom.GetBytes(iv);

            return iv;
        }
    }
}
