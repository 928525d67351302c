/*
 * Exercises UpgradeServices.DownloadInstallFile against a one-shot HTTP server on the loopback.
 * Each test owns a fresh temporary folder that is both the domain database location and the
 * download SaveDir. The constructor initialises the domain, picks a free port and starts the
 * listener. Each test calls Serve before Download so that a background task is waiting to answer
 * the single request, then waits up to five seconds for it. Dispose closes the listener and the
 * database connections before deleting the folder, because open SQLite handles would block the
 * delete.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>The upgrade service's install download through the IDownloadServices that ObjectInitializer maps,
    /// from a server on 127.0.0.1.</summary>
    [Collection("Domain database")]
    public class DownloadServicesTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// A GUID in the folder name keeps each test instance's files apart, so a file left by one
        /// test never shows up in another test's Directory.GetFiles check.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dl_" + Guid.NewGuid().ToString("N"));
        private readonly string baseUrl;

        public DownloadServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Binding a TcpListener to port 0 lets the OS choose a free port. It is stopped
            // straight away so that HttpListener can claim the same port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // CreateDirectory does nothing if the folder already exists, so it is harmless whether
            // or not InitializeDomain made it first.
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            listener.Close();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite connections can keep the database file open, which would make the
            // recursive delete below fail.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private Task Serve(int status, string body)
        {
            return Task.Run(() =>
            {
                // GetContext blocks until one request arrives, so each Serve answers exactly one
                // call. A task whose request never comes stays blocked until Dispose closes the
                // listener.
                var ctx = listener.GetContext();
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            });
        }

        private bool Download(string name)
        {
            var option = new UpgradeServicesOption { SaveDir = dir };
            // Only url, maxVersion and news are filled in. The first test expects the saved file
            // to carry the last segment of url as its name.
            var response = new QueryMaxVersionResponseModel { result = new QueryMaxVersionResponseModellDTO { url = baseUrl + "setup/" + name, maxVersion = "4.5.0", news = "n" } };
            return UpgradeServices.DownloadInstallFile(option, response);
        }

        [Fact]
        public void InstallDownload_SavesTheServedFileUnderSaveDir()
        {
            var served = Serve(200, "SETUP-BYTES");
            Assert.True(Download("PosTouch_4.5.0.exe"));
            served.Wait(5000);
            Assert.Equal("SETUP-BYTES", File.ReadAllText(Path.Combine(dir, "PosTouch_4.5.0.exe")));
        }

        [Fact]
        public void InstallDownload_ServerErrorLeavesNoFile_AndAFileAlreadyThereIsKept()
        {
            // Only the absence of a file is checked after the 404; the return value of this first
            // download is not asserted.
            var served = Serve(404, "missing");
            Download("a.exe");
            served.Wait(5000);
            Assert.Empty(Directory.GetFiles(dir));

            // No Serve is pending for the next call, so the expected true with the content still
            // "old" shows that a file already present counts as downloaded without any server
            // reply.
            File.WriteAllText(Path.Combine(dir, "b.exe"), "old");
            Assert.True(Download("b.exe"));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "b.exe")));
        }

        [Fact]
        public void InstallDownload_ServerError_IsNotReportedAsDownloaded()
        {
            var served = Serve(500, "error");
            Assert.False(Download("c.exe"));
            served.Wait(5000);
        }
    }
}
