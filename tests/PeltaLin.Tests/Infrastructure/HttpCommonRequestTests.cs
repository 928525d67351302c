/*
 * Runs HttpCommonRequest against a one-shot HttpListener on loopback. One test posts JSON content
 * with a custom header and reads back a JSON reply that echoes both. The other checks that a 500
 * reply surfaces as a WebException with ProtocolError status. Each listener task serves exactly
 * one request, and the test waits up to five seconds for that task to end.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Net.Http;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class HttpCommonRequestTests
    {
        /// <summary>
        /// Supplies only the URI; the method, content type, content and headers are set on the
        /// RequestSetting base.
        /// </summary>
        private class EchoSetting : RequestSetting
        {
            public string Url;

            public override Uri GetUri()
            {
                return new Uri(Url);
            }
        }

        [Fact]
        public void PostsJsonContentWithHeadersAndReadsTheJsonReply()
        {
            // Starting and stopping a TcpListener on port 0 gives a port that was free a moment
            // ago, which is then used for the HttpListener prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // Wraps the raw request body as the echo value, so a posted {"id":7} with
                    // header k1 comes back as {"echo":{"id":7},"key":"k1"}.
                    byte[] reply = Encoding.UTF8.GetBytes("{\"echo\":" + body + ",\"key\":\"" + context.Request.Headers["apiKey"] + "\"}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });

                // The anonymous object is the content, which the listener reads back as the JSON
                // body.
                var setting = new EchoSetting { Url = prefix + "api", Method = "POST", ContentType = "application/json", Content = new { id = 7 } };
                setting.Headers.Add("apiKey", "k1");
                using (var request = new HttpCommonRequest(setting))
                {
                    var result = request.GetResultWithJson<Reply>();
                    Assert.Equal(7, result.echo.id);
                    Assert.Equal("k1", result.key);
                }
                serve.Wait(5000);
            }
        }

        [Fact]
        public void ErrorStatusThrowsProtocolErrorAsHttpWebRequestDoes()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                });

                // No method, content type or content is set, so this request runs on the setting's
                // defaults.
                using (var request = new HttpCommonRequest(new EchoSetting { Url = prefix + "api" }))
                {
                    var ex = Assert.Throws<WebException>(() => request.GetResponse());
                    Assert.Equal(WebExceptionStatus.ProtocolError, ex.Status);
                }
                serve.Wait(5000);
            }
        }

        /// <summary>
        /// The lower-case property names match the keys the listener writes.
        /// </summary>
        private class Reply
        {
            public Echo echo { get; set; }

            public string key { get; set; }
        }

        private class Echo
        {
            public int id { get; set; }
        }
    }
}
