/*
 * Declares an internal class that has no members.
 */
namespace Torroto.Cloud.Common.Constants
{
    class TorrotoHttpResponseCodes
    {
    }
}
