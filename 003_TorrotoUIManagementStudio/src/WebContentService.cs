using System.Collections.Generic;
using System.IO;
using System.Net;
using Torroto.Cloud.Common.Extensions;
using Torroto.Cloud.Common.Models;
using Torroto.Cloud.Common.Services;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Web content from the Torroto Cloud console, such as the banner shown in the free edition.
    /// </summary>
    internal class WebContentService
    {
        private readonly HostProperties host;

        internal WebContentService(HostProperties host)
        {
            this.host = host;
        }

        /// <summary>
        /// Posts an AdPackageRequest for the client banner; the advert with its image, or null when
        /// the console has none.
        /// </summary>
        internal AdPackageResponse FetchClientBannerAdvert(string sLicenseKey)
        {
            AdPackageRequest input = new AdPackageRequest { LicenseKey = sLicenseKey, DownloadedPackageIDs = new List<string>(), Location = "ClientBanner" };
            byte[] body = TextService.GetBytes(XmlService.ObjectToXml(input));

            WebRequest request = WebRequest.Create(host.Url + "/TorrotoCloudConsole/GetAdPackage");
            request.Method = "POST";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            using (HttpWebResponse response = (HttpWebResponse)request.BetterGetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return null;
                }
                AdPackageResponse ad = XmlService.ObjectFromXml<AdPackageResponse>(reader.ReadToEnd());
                return ad != null && ad.Content != null ? ad : null;
            }
        }
    }
}
