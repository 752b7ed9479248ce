/*
 * Checks BetterGetResponse on WebRequest. An HTTP error status comes back as a readable response
 * instead of an exception, but a request that gets no response at all still throws WebException. A
 * one-shot local socket server answers a request with a fixed 404 carrying a body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Torroto.Cloud.Common.Extensions;
using Xunit;

namespace Torroto.Tests
{
    public class WebRequestExtensionsTests
    {
        [Fact]
        public void HttpErrorResponseIsReturnedNotThrown()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // Reads request lines until the blank line that ends the headers, then
                    // replies.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // Content-Length and Connection: close let the client read exactly the 4-byte
                    // body and finish.
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 4\r\nConnection: close\r\n\r\ngone");
                    stream.Write(answer, 0, answer.Length);
                }
            });

            try
            {
                WebRequest request = WebRequest.Create("http://127.0.0.1:" + port + "/missing");
                using (HttpWebResponse response = (HttpWebResponse)request.BetterGetResponse())
                {
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                    Assert.Equal("gone", new StreamReader(response.GetResponseStream()).ReadToEnd());
                }
                // Waits for the server task so its socket work is done before the listener stops.
                server.Wait(5000);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void RequestWithoutResponseStillThrows()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener right away leaves a port where connections are refused, so no
            // response is ever received.
            listener.Stop();

            WebRequest request = WebRequest.Create("http://127.0.0.1:" + port + "/");
            Assert.Throws<WebException>(() => request.BetterGetResponse());
        }
    }
}
