/*
 * For any algorithm ID, returns a new DefaultAESEncryptor initialized with sKey; an empty key
 * makes Initialize throw.
 */
namespace Torroto.Cloud.Common.Encryption
{
    public static class EncryptorFactory
    {
        public static IEncryptor GetEncryptor(int iAlgorithmID, string sKey)
        {
            IEncryptor encryptor = new DefaultAESEncryptor();

            encryptor.Initialize(sKey);

            return encryptor;
        }
    }
}
