// Stand-in for the cloud console's advert service (web content for the free edition's banner),
// which is not rebuilt: it never has an advert, so the banner stays hidden.
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;

namespace Torroto.UI.ManagementStudio
{
    internal class WebContentService
    {
        internal WebContentService(HostProperties host)
        {
        }

        /// <summary>
        /// The advert for the client banner, or null when there is none.
        /// </summary>
        internal AdPackageResponse FetchClientBannerAdvert(string sLicenseKey)
        {
            return null;
        }
    }
}
