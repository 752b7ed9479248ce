/*
 * Wraps the synchronous and asynchronous response calls so that an HTTP error status such as 404
 * or 500 hands its response to the caller instead of throwing WebException. Failures that carry no
 * response, such as a timeout or a failed name lookup, still throw. The bare throw keeps the
 * original stack trace.
 */
using System;
using System.Net;

namespace Torroto.Cloud.Common.Extensions
{
    public static class WebRequestExtensions
    {
        public static WebResponse BetterEndGetResponse(
                this WebRequest request,
                IAsyncResult asyncResult)
        {
            try
            {
                return request.EndGetResponse(asyncResult);
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    return ex.Response;
                }
                throw;
            }
        }

        public static WebResponse BetterGetResponse(this WebRequest request)
        {
            try
            {
                return request.GetResponse();
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    return ex.Response;
                }
                throw;
            }
        }
    }
}
