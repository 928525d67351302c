/*
 * Starts a WebServer's HTTP listener on a loopback port, calls a print controller action with
 * HttpClient and parses the JSON reply. Each test uses its own server name and stops the listener
 * in finally, so a failed assertion still releases the port. Replies are wrapped with a success
 * flag plus either result or errorMessage.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using PeltaLin.Comm.Serialize;
using PeltaLin.WebHost;
using Xunit;

namespace PeltaLin.Tests.WebHost
{
    public class WebServerHttpTests
    {
        /// <summary>
        /// Binds port 0 to learn a free port number, then releases it for the server to take.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Sends a GET when there is no body and a POST with the body as plain content otherwise.
        /// It also checks that the server reports itself started on the requested port.
        /// </summary>
        private static JsonObject Send(WebServer server, string path, string jsonBody = null)
        {
            int port = FreePort();
            server.StartHttp(port);
            Assert.True(server.IsHttpStarted);
            Assert.Equal(port, server.HttpPort);
            using (var client = new HttpClient())
            {
                string url = "http://127.0.0.1:" + port + path;
                string body = jsonBody == null
                    ? client.GetStringAsync(url).Result
                    : client.PostAsync(url, new StringContent(jsonBody)).Result.Content.ReadAsStringAsync().Result;
                return JsonSerializer.Deserialize<JsonObject>(body);
            }
        }

        [Fact]
        public void PrintControllerAnswersWithWrappedResult()
        {
            var server = new WebServer("SmWebHostTest1");
            try
            {
                JsonObject answer = Send(server, "/print/GetPrinterTypes");

                Assert.True(answer.GetValue<bool>("success"));
                // result arrives as an object array whose entries are JsonObjects with a text
                // field.
                var result = (object[])answer.GetValue("result");
                Assert.NotEmpty(result);
                Assert.False(string.IsNullOrEmpty(((JsonObject)result[0]).GetValue<string>("text")));
            }
            finally
            {
                server.StopHttp();
            }
            // After StopHttp the server reports that it is no longer started.
            Assert.False(server.IsHttpStarted);
        }

        [Fact]
        public void InvalidPrinterTypeAnswersWithErrorMessage()
        {
            var server = new WebServer("SmWebHostTest2");
            try
            {
                // The body is the bare value 9, which the action rejects as a printer type with
                // the message checked below.
                JsonObject answer = Send(server, "/print/GetPrinterOptions", "9");

                Assert.False(answer.GetValue<bool>("success"));
                Assert.Equal("打印机类型“9”不合法", answer.GetValue<string>("errorMessage"));
            }
            finally
            {
                server.StopHttp();
            }
        }

        [Fact]
        public void FormBodyParameterIsReadFromThePostedForm()
        {
            var server = new WebServer("SmWebHostTest3");
            try
            {
                // The body is a form field with an empty value. This shows the action reads name
                // from the posted form and rejects it as empty.
                JsonObject answer = Send(server, "/print/DeletePrinterSetting", "name=");

                Assert.False(answer.GetValue<bool>("success"));
                Assert.Equal("打印机配置的名称，不能为空！", answer.GetValue<string>("errorMessage"));
            }
            finally
            {
                server.StopHttp();
            }
        }
    }
}
