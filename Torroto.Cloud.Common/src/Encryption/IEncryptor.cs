/*
 * A keyed cipher contract: a key given as text, then encryption and decryption of the buffer slice
 * set by offset and length.
 */
namespace Torroto.Cloud.Common.Encryption
{
    public interface IEncryptor
    {
        void Initialize(string key);

        byte[] Encrypt(byte[] buffer, int offset, int length);

        byte[] Decrypt(byte[] buffer, int offset, int length);

        string KeyHash { get; }
    }
}
