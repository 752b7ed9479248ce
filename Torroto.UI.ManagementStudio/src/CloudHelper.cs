using System.Collections.Generic;
using System.IO;
using System.Net;
using Torroto.Cloud.Common.Constants;
using Torroto.Cloud.Common.Extensions;
using Torroto.Cloud.Common.Services;
using Torroto.Cloud.Common.Util;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Signed REST calls to the Torroto Cloud console (host from the client service's cloud host
    /// properties) with one account's access keys.
    /// </summary>
    internal class CloudHelper
    {
        private readonly ClientWindow window;
        private readonly string sAccessKeyID;
        private readonly string sAccessKeySecret;

        internal CloudHelper(ClientWindow window, string sAccessKeyID, string sAccessKeySecret)
        {
            this.window = window;
            this.sAccessKeyID = sAccessKeyID ?? string.Empty;
            this.sAccessKeySecret = sAccessKeySecret ?? string.Empty;
        }

        /// <summary>
        /// GET {host}/TorrotoCloudConsole/{sMethod} with the given headers; the signature covers
        /// key ID, timestamp, method and each "name:value" header in order. The reply is the XML
        /// of T; an error reply throws with the console's error message.
        /// </summary>
        internal T ProcessRequest<T>(string sMethod, Dictionary<string, string> headers)
        {
            string sTimestamp = Torroto.Core.Services.DateTimeService.CurrentFileTimeUTC.ToString();
            List<string> view = new List<string> { sAccessKeyID, sTimestamp, sMethod };

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(window.ClientService.GetCloudHostProperties().Url + "/TorrotoCloudConsole/" + sMethod);
            request.Method = "GET";
            foreach (KeyValuePair<string, string> header in headers)
            {
                request.Headers[header.Key] = header.Value;
                view.Add(header.Key + ":" + header.Value);
            }
            request.Headers[TorrotoHttpHeaders.AccessKeyID] = sAccessKeyID;
            request.Headers[TorrotoHttpHeaders.RequestTimestamp] = sTimestamp;
            request.Headers[TorrotoHttpHeaders.SignedHeaders] = string.Join(";", headers.Keys);
            request.Headers[TorrotoHttpHeaders.Authorization] =
                SignUtil.GetSignatureString(string.Join("\n", view), TextService.GetBytes(sAccessKeySecret));

            using (HttpWebResponse response = (HttpWebResponse)request.BetterGetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException(response.Headers[TorrotoHttpHeaders.ErrorMessage] ?? response.StatusDescription);
                }
                return XmlService.ObjectFromXml<T>(reader.ReadToEnd());
            }
        }
    }
}
