namespace Torroto.Core.Backup
{
    /// <summary>
    /// How a network tunnel is encrypted. NotSpecified means no encryption; every other value
    /// turns encryption on, and SSLAES also sets the SSL flag.
    /// </summary>
    public enum EncryptionTypeEnum
    {
        NotSpecified,
        AES,
        SSLAES
    }
}
