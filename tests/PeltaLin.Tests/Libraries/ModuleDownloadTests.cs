/*
 * Runs DownLoadHelp.DownloadFileNewGrade against an HttpListener on a free loopback port, which
 * answers one request each time Serve is called. The test first serves a 200 body and checks the
 * saved file and the single progress step. It then serves a 404 and checks that the call returns
 * false, writes no file and reports one failed step. The temporary folder and the listener belong
 * to one test instance and are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel;
using PeltaLin.Core;
using Xunit;

namespace PeltaLin.Tests.Libraries
{
    /// <summary>
    /// 005's module download (DownLoadHelp.DownloadFileNewGrade) from an HTTP server on 127.0.0.1: the served
    /// file lands in the folder and the caller's progress subscriber hears of it; an address answered with
    /// 404 gives false and leaves no file.
    /// </summary>
    [Collection("Domain database")]
    public class ModuleDownloadTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();
        /// <summary>
        /// Ends with a directory separator because the test builds file paths by plain
        /// concatenation, as in dir + "DemoModule.dll".
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mdl_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string baseUrl;

        public ModuleDownloadTests()
        {
            // Port 0 lets the OS pick a free port, and the TcpListener is stopped at once so
            // HttpListener can bind that same port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(dir, true);
            till.Dispose();
        }

        /// <summary>
        /// Answers exactly one request on a thread-pool task, so it must be started before the
        /// blocking download call; a second request would get no answer.
        /// </summary>
        private Task Serve(int status, string body)
        {
            return Task.Run(() =>
            {
                var ctx = listener.GetContext();
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            });
        }

        [Fact]
        public void A_served_module_is_saved_in_the_folder_with_its_progress_and_a_404_leaves_no_file()
        {
            var steps = new List<ProgressStep>();
            var served = Serve(200, "MODULE-BYTES");
            Assert.True(DownLoadHelp.DownloadFileNewGrade(baseUrl + "modules/DemoModule.dll", "DemoModule.dll", dir, steps.Add));
            served.Wait(5000);
            Assert.Equal("MODULE-BYTES", File.ReadAllText(dir + "DemoModule.dll"));
            var step = Assert.Single(steps);
            Assert.True(step.IsSuccess);
            // "MODULE-BYTES" is 12 ASCII characters, so 12 UTF-8 bytes, and the step reports that
            // count as its Value.
            Assert.Equal(12, step.Value);

            steps.Clear();
            served = Serve(404, "missing");
            Assert.False(DownLoadHelp.DownloadFileNewGrade(baseUrl + "modules/GoneModule.dll", "GoneModule.dll", dir, steps.Add));
            served.Wait(5000);
            Assert.False(File.Exists(dir + "GoneModule.dll"));
            Assert.False(Assert.Single(steps).IsSuccess);
        }
    }
}
