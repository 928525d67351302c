using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Events.User;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.UserModule;
    using PeltaLin.UserModule.Models;
    using PeltaLin.UserModule.ViewModels.UserRegister;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>
    /// The store account's sign-in as the programs' starts ask for it (RequestUserLoginEvent, answered by
    /// the user module's ModuleMain): the saved account signs in with the store server, whose address
    /// comes from the till's area-domain settings, here a server on 127.0.0.1. The sign-in page is
    /// stood in for by a controller that records what it would show.
    /// </summary>
    [Collection("Domain database")]
    public class AccountSignInTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "members-account-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string> { { "store01", "right1" }, { "store02", "right2" } };
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private System.Collections.Specialized.NameValueCollection lastHeaders;
        private string lastBody;
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly UserViewController controllerBefore = UserViewController.Current;
        private readonly PageStandIn page = new PageStandIn();
        private readonly ModuleMain module = new ModuleMain();

        public AccountSignInTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // the store server of the account's area: this machine
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api', '', '127.0.0.1', " + port + ", 'http')");
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (2, 1, 'zdwlapi', '', '127.0.0.1', " + port + ", 'http')");
            }
            new AreaDomainServices().ClearAreaDomainCache();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
            module.Init();
            UserViewController.Current = page;
        }

        public void Dispose()
        {
            module.Reset();
            stop.Cancel();
            listener.Close();
            UserViewController.Current = controllerBefore;
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void KdsAndPosTouchStarts_SignTheSavedAccountIn_AndGoOn()
        {
            SaveAccount("store01", "right1");

            // KDS's start (031 App.OnStartup)
            new RequestUserLoginEvent().RaiseEvent(new RequestUserLoginEventArgs() { HasUserLogin = true });
            Assert.Equal("store01", SecurityContext.Account?.Account);
            Assert.Null(page.Shown);
            Assert.Equal("/peltalin-api/api/auth/user/signin/ store01 signed", requests[0]);
            Assert.Equal("token-store01", ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.AccessToken, ""));

            // PosTouch's start, before its cashier log-in
            typeof(SecurityContext).GetProperty("Account").SetValue(null, null);
            Assert.True(global::PosTouch.Program.SignInAccount());
            Assert.Equal("store01", SecurityContext.Account.Account);
            Assert.Equal(2, requests.Count);
            Assert.Contains("PeltaLin.UserModule, ", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "KDS.config")));
        }

        [Fact]
        public void WrongPassword_IsRefusedWithTheServersMessage_AndTheStartDoesNotGoOn()
        {
            SaveAccount("store01", "old-password");

            Assert.False(global::PosTouch.Program.SignInAccount());
            Assert.Null(SecurityContext.Account);
            Assert.Equal("账号或密码错误", page.Message);       // the sign-in page opens with the server's refusal
            Assert.True(page.Shown.HasUserLogin);

            // on the page: an empty password is refused before the server, another account signs in and replaces the saved one
            Assert.False(page.SignIn.SignIn("store02", "", null, out var msg));
            Assert.Equal("请输入密码！", msg);
            Assert.True(page.SignIn.SignIn("store02", "right2", IndustryVersion.Retail, out msg));
            Assert.Equal("store02", SecurityContext.Account.Account);
            Assert.Equal("store02", page.SignIn.GetSavedAccount().Account);
            Assert.Equal(new[] { "/peltalin-api/api/auth/user/signin/ store01 refused", "/peltalin-api/api/auth/user/signin/ store02 signed" }, requests);
        }

        /// <summary>
        /// The account signed in again while the till runs (RequestUserValidateEvent, raised by the store
        /// API's token signature and the sync, answered by the handler Init subscribed; its args are a
        /// window owner, a type Mono cannot load, so the answer's sign-in is called here).
        /// </summary>
        [Fact]
        public void ReSignIn_RenewsTheToken_AndARefusalOpensThePageAndKeepsTheTillsAccount()
        {
            SaveAccount("store01", "right1");
            Assert.True(global::PosTouch.Program.SignInAccount());
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set(SystemSettingKey.AccessToken, "expired");

            Assert.True(module.SignInAgain(out var user));
            Assert.Equal("store01", user.Account);
            Assert.Null(page.Shown);
            Assert.Equal("token-store01", settings.GetValue(SystemSettingKey.AccessToken, ""));

            // the password was changed on the server: the page opens; nobody signs in there
            passwords["store01"] = "changed";
            Assert.False(module.SignInAgain(out user));
            Assert.Null(user);
            Assert.Equal("账号或密码错误", page.Message);
            Assert.Equal("store01", SecurityContext.Account.Account);
            Assert.Equal(3, requests.Count);
        }

        /// <summary>
        /// After the sign-in, a store request signed with the account's token (the customer selector's member face list,
        /// 061 PeltaLinFaceDetectServiceExpand, for a store on the local face platform with biometric sign-in set) is
        /// signed with the token the sign-in saved.
        /// </summary>
        [Fact]
        public void AfterSignIn_TheFaceListIsSignedWithTheSavedToken()
        {
            SaveAccount("store01", "right1");
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO apiConfig (typeNumber, CustomJson) VALUES (2, '{\"facePlatform\":2}')");
            }
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set(SystemSettingKey.EnableBioMetric, "1");
            settings.Set(SystemSettingKey.BioMetricPasscode, "1234");
            Assert.True(global::PosTouch.Program.SignInAccount());

            PeltaLinFaceDetectServiceExpand.Instance.QueryCustomerFaceInfo(out _);

            Assert.Equal("/zdwlapi/customerFace/pageQueryCustomerFaceInfo  refused", requests[1]);
            Assert.Equal(Md5(lastBody + "store01" + PosClientContext.DeviceId + lastHeaders["time-stamp"] + "token-store01"), lastHeaders["data-token-signature-v2"]);
        }

        [Fact]
        public void StoreRegistration_TakesAnEmailWithAHyphenOrALongTopLevelDomain()
        {
            Assert.True(UserInfoEditorViewModel.IsEmail("li-ming@peltalin-shop.com"));
            Assert.True(UserInfoEditorViewModel.IsEmail("owner@shop.info"));
            Assert.False(UserInfoEditorViewModel.IsEmail("owner@shop"));
        }

        private void SaveAccount(string account, string password)
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO owner (account, password, isMaster, type) VALUES (@a, @p, 1, 0)",
                    new[] { new SQLiteParameter("@a", account), new SQLiteParameter("@p", password) });
            }
        }

        /// <summary>
        /// The store server's account sign-in: a known account whose request is signed with its
        /// password signs in and gets its tokens, anything else is refused with the server's message.
        /// </summary>
        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var request = Newtonsoft.Json.Linq.JObject.Parse(body);
                string account = (string)request["account"];
                // the password comes as the body's signature
                string signature = ctx.Request.Headers["data-signature"];
                passwords.TryGetValue(account ?? "", out var right);
                bool signedWithPassword = right != null && string.Equals(signature, Md5(right + body), StringComparison.OrdinalIgnoreCase);
                lock (requests)
                {
                    lastHeaders = ctx.Request.Headers;
                    lastBody = body;
                    requests.Add(ctx.Request.Url.AbsolutePath + " " + account + (signedWithPassword ? " signed" : " refused"));
                }
                string reply = signedWithPassword
                    ? "{\"status\":2,\"userId\":\"42\",\"isMaster\":true,\"token\":{\"accessToken\":\"token-" + account + "\",\"refreshToken\":\"refresh\"}}"
                    : "{\"status\":1,\"errorCode\":1011,\"msg\":\"账号或密码错误\"}";
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private static string Md5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
            }
        }

        /// <summary>
        /// Stands in for the sign-in window (WPF): records what it was opened with; nobody signs in on it.
        /// </summary>
        private class PageStandIn : UserViewController
        {
            public RequestUserLoginEventArgs Shown;
            public string Message;
            public AccountSignIn SignIn;

            public override void ShowLoginView(RequestUserLoginEventArgs args, AccountSignIn signIn, string message)
            {
                Shown = args;
                SignIn = signIn;
                Message = message;
            }
        }
    }
}
