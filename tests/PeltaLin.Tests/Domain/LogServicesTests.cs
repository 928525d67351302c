/*
 * Checks that taking quantity off a cart line sends an operation log to the store server, and that
 * the cart change stands whatever the server answers. The constructor builds a fresh domain
 * database, sets a static owner account and starts a loopback listener. It then maps
 * IAreaDomainServices to a stub that dispatches every API URL to that listener, seeds product 801
 * and opens an empty cart. Each test starts Serve before changing the cart, so that one request is
 * answered and its path and body come back through the task. Dispose undoes the static settings
 * and the mapping, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using global::PosTouch;
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>The till's cart taking part of a line off: the operation log goes through the ILogServices
    /// ObjectInitializer maps to the store server (a listener on 127.0.0.1).</summary>
    [Collection("Domain database")]
    public class LogServicesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "oplog-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly ShoppingcartInstance cart;
        private Uri host;

        public LogServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Account is a static property, so it is set through reflection with a null target.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            host = new Uri("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/");
            l.Stop();
            listener.Prefixes.Add(host.ToString());
            listener.Start();
            // Replacing the mapping routes the log upload to this listener. Dispose removes it so
            // the stub does not outlive this class.
            InstanceFactory.Current.MapDelegateIfExitReplace<IAreaDomainServices>(() => new AreaDomains(host));
            // Tea costs 12.50 and has 10 in stock, which is enough for the two units AddTwo puts
            // on the line.
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(801, 'Tea', 12.50, 12.50, 10, 1)");
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            listener.Close();
            InstanceFactory.Current.RemoveMap<IAreaDomainServices>(null);
            GlobalProperty.CURRENTCUSTOMER = null;
            Cashier.Current = null;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private Task<string> Serve(int status, string reply)
        {
            return Task.Run(() =>
            {
                var ctx = listener.GetContext();
                // The request path and body are joined with a space, which is why the first
                // assertion expects the path followed by " {".
                string body = ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return body;
            });
        }

        private V_TicketItem AddTwo()
        {
            // GetUninitializedObject builds the model without running any constructor, so every
            // field not set below keeps its default value.
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(801);
            addItem.Quantity = 2;
            V_TicketItem item;
            string msg;
            cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out item, out msg);
            // The out values of the add are ignored. Single both returns the new line and fails
            // the test if the cart does not hold exactly one line.
            return cart.Shoppingcart.Items.Single();
        }

        [Fact]
        public void TakingOneOffALine_SendsTheCashiersMinusLog_WithTheProductAndQuantity()
        {
            Cashier.Current = new Cashier { UId = 55, Name = "Ann" };
            GlobalProperty.CURRENTCUSTOMER = new Customer { UId = 9 };
            var sent = Serve(200, "{\"status\":2}");
            string msg;

            // Taking 1 off the line of 2 leaves 1, which is checked after the upload. msg becomes
            // the failure text if the decrease is refused.
            Assert.True(cart.DecreaseQuantity(AddTwo(), 1, ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);

            // The upload may run apart from DecreaseQuantity, so the test waits up to five seconds
            // for it. False here means no request reached the listener.
            Assert.True(sent.Wait(5000));
            Assert.StartsWith("/peltalin-api2/pos/v1/ticket/addOperateLogs {", sent.Result);
            Assert.Contains("\"operateContent\":\"收银员[Ann]商品[Tea]减去1份\"", sent.Result);
            Assert.Contains("\"operateType\":9002", sent.Result);
            Assert.Contains("\"cashierUid\":55", sent.Result);
            // The trailing comma pins the number, so a customerUid of 90 or a productUid of 8010
            // would not match.
            Assert.Contains("\"customerUid\":9,", sent.Result);
            Assert.Contains("\"productUid\":801,", sent.Result);
            // A decimal quantity of 1 is expected to be written as 1.0.
            Assert.Contains("\"quantity\":1.0", sent.Result);
            Assert.Equal(1M, cart.Shoppingcart.Items.Single().Quantity);
        }

        [Fact]
        public void ARefusedUpload_DoesNotUndoTheCartChange()
        {
            // A customer with default fields is enough here, and Cashier.Current is left as it
            // stands.
            GlobalProperty.CURRENTCUSTOMER = new Customer();
            var sent = Serve(500, "boom");
            string msg;

            // The server answers 500, yet the decrease still reports success and the line keeps
            // its new quantity of 1.
            Assert.True(cart.DecreaseQuantity(AddTwo(), 1, ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);

            Assert.True(sent.Wait(5000));
            Assert.Equal(1M, cart.Shoppingcart.Items.Single().Quantity);
        }

        /// <summary>
        /// This stub sends every API URL to the one test host and reports area-domain config
        /// requests as failed with no message. Its cache, path and store-site members do nothing or
        /// return null.
        /// </summary>
        private class AreaDomains : IAreaDomainServices
        {
            private readonly Uri host;
            public AreaDomains(Uri host) { this.host = host; }
            public List<Uri> DispatchAreaDomains(string forApiUrl) { return new List<Uri> { host }; }
            public bool RequestAreaDomainConfig(string account, out string msg) { msg = null; return false; }
            public void ClearAreaDomainCache() { }
            public void InitPath() { }
            public string GetStoreWebSizeFullDomain() { return null; }
        }
    }
}
