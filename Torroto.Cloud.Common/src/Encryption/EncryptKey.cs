/*
 * Holds a key's identifier and its text as two string properties.
 */
namespace Torroto.Cloud.Common.Encryption
{
    public class EncryptKey
    {
        public string KeyID
        {
            get; set;
        }

        public string KeyText
        {
            get; set;
        }
    }
}
