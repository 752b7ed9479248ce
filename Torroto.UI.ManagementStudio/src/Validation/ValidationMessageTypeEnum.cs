/*
 * Names the two severities a validation message can have.
 */
namespace Torroto.UI.ManagementStudio.Validation
{
    public enum ValidationMessageTypeEnum
    {
        Error,
        Warning
    }
}
