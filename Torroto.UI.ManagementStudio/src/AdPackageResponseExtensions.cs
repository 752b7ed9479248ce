using Torroto.Cloud.Common.Models;

namespace Torroto.UI.ManagementStudio
{
    internal static class AdPackageResponseExtensions
    {
        /// <summary>
        /// The address an advert opens when clicked: its click data.
        /// </summary>
        internal static string GetClickUrl(this AdPackageResponse ad)
        {
            return ad.ClickData;
        }
    }
}
