namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// What a second local hash of a non-matching block showed.
    /// </summary>
    public enum NonMatchingBlockStateEnum
    {
        NotRechecked,
        LocalReadError,
        Different
    }
}
