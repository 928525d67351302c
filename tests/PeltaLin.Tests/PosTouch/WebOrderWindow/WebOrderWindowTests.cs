using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Tests.PosTouchApp;
using Xunit;

namespace PeltaLin.Tests.PosTouch.WebOrderWindow
{
    using global::PosTouch.DAL;
    using global::PosTouch.ProductOrder;
    using DBConnectionFactory = global::PeltaLin.Domain.Objects.DBConnectionFactory;
    using Databases = global::PeltaLin.Domain.Objects.Databases;

    /// <summary>
    /// The web-order window (frmProductOrder) as the restaurant floor opens it (modal, topmost) over a till database (posDB, the till's start mapping) holding two
    /// web orders, one waiting to be received and one complete: it lists both with a count per
    /// state; choosing 待接单 lists the first only; 通知厨房 on it prints its kitchen ticket on the
    /// store's network kitchen printer at 127.0.0.1 (a TCP listener there takes the ESC/POS bytes),
    /// tells the store's order service the order is being prepared and marks it notified in posDB;
    /// a search for a text no order holds lists none. Windows Forms runs on an X display.
    /// </summary>
    [Collection("Domain database")]
    public class WebOrderWindowTests : IDisposable
    {
        private const int PrinterPort = 9100;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "weborder-window-" + Guid.NewGuid().ToString("N"));
        private readonly StoreServer server = new StoreServer();
        private readonly XDisplay display = XDisplay.Ensure();

        public WebOrderWindowTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // two web orders of today: W20240001 (a noodle and a tea) waits to be received, W20240002 is complete
                connection.ExecuteNonQuery("INSERT INTO socketOrder (id, orderNo, datetime, state, isKitchen, totalAmount, daySeq, customerName, customerTel, orderSource, deliveryType) VALUES " +
                    "(1001, 'W20240001', @now, 1, 0, 30, '7', 'Lin', '13800000001', 'ziyin', 2), (1002, 'W20240002', @now, 4, 1, 18, '8', 'Wu', '13800000002', 'MEITUAN_WAIMAI', 2)",
                    new SQLiteParameter("@now", DateTime.Now));
                connection.ExecuteNonQuery("INSERT INTO socketOrderItem (id, orderId, productUid, productName, productQuantity, productPrice, productTotalAmount, totalAmount) VALUES " +
                    "(5001, 1001, 901, 'Noodles', 2, 12, 24, 24), (5002, 1001, 902, 'Tea', 1, 6, 6, 6), (5003, 1002, 902, 'Tea', 3, 6, 18, 18)");
                connection.ExecuteNonQuery("INSERT INTO product (uId, name, barcode, sellPrice, buyPrice, stock, enable) VALUES (901, 'Noodles', '6901', 12, 5, 50, 1), (902, 'Tea', '6902', 6, 2, 50, 1)");
                // the store's kitchen printer 31: a network printer on this machine; both dishes print on it
                connection.ExecuteNonQuery("INSERT INTO userPrinter (uid, name, printType, printSize, printSort, address, deviceType, PrintMode) VALUES (31, 'Hot kitchen', 0, 1, 0, '127.0.0.1', 0, " + (int)PrintModeEnum.NetworkPrint + ")");
                connection.ExecuteNonQuery("INSERT INTO cate (productUid, printerUids, sellState) VALUES (901, '31', 1), (902, '31', 1)");
                // 80 mm kitchen tickets with the store's 80 mm template (the day number, then one line per dish)
                connection.ExecuteNonQuery("INSERT INTO userOption (userId, selectedKitchenPrinterTemplate, selectedTicketPrinterTemplate, kitchenPrinterTemplate80) VALUES (1, 80, 80, @template)",
                    new SQLiteParameter("@template", "#{设备名}\n#{牌号}\n#item\n#{商品名称} x#{数量}\n#item\n"));
            }
            ((PeltaLin.Domain.Repositories.Implementations.UserOptionRepository)ObjectsContainer.GetObject<IUserOptionRepository>()).ClearCache();
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)server.GetTransparentProxy());
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // the first kitchen notice of an order goes without asking
            settings.Set(SystemSettingKey.KitchenPrinter_PrintConfirm, "1");
            settings.Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            global::PosTouch.ProductPrinterManager.ClearUserPrinterCache(true);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            display.Dispose();
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void The_floor_opens_the_web_orders_by_state_notifies_the_kitchen_of_the_one_to_receive_and_finds_none_for_an_unknown_text()
        {
            var listener = new TcpListener(IPAddress.Loopback, PrinterPort);
            listener.Start();
            try
            {
                var received = ReceiveAsync(listener);
                Exception failure = null;
                bool driven = false;
                var timer = new Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    var window = Application.OpenForms.OfType<frmProductOrder>().FirstOrDefault(o => o.Visible);
                    if (window == null)
                    {
                        return;
                    }
                    timer.Stop();
                    try
                    {
                        Assert.True(window.TopMost);
                        Drive(window);
                        driven = true;
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    finally
                    {
                        window.Close();
                    }
                };
                timer.Start();

                // the floor's web-order button: its message handler (ChineseFoodSpaceManageViewModel, "WebOrder")
                // opens the window modal and topmost; the floor's view model holds WPF brushes, which Mono
                // cannot load, so the window is opened here as that handler opens it
                using (var form = new frmProductOrder())
                {
                    form.TopMost = true;
                    global::PosTouch.FormExtensions.ShowDialogEx(form);
                }
                timer.Dispose();
                if (failure != null)
                {
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }
                Assert.True(driven, "the web-order window was not shown");

                Assert.True(received.Wait(TimeSpan.FromSeconds(60)));
                var bytes = received.Result;
                Assert.True(bytes.Length > 0, "no kitchen ticket reached the printer at 127.0.0.1:" + PrinterPort);
                // the text without the alignment commands (ESC a n) between its fields
                var text = Encoding.GetEncoding("GB18030").GetString(bytes).Replace("\u001ba\0", "");
                Assert.True(IndexOf(bytes, new byte[] { 0x1B, 0x40 }) >= 0, "no ESC @ in " + BitConverter.ToString(bytes.Take(32).ToArray()));
                // one ticket per dish, headed with the kitchen printer's name and the order's day number (7)
                Assert.Matches(@"Hot kitchen\n[^\n]*7\n[^\n]*Noodles x\s*2\b", text);
                Assert.Matches(@"Hot kitchen\n[^\n]*7\n[^\n]*Tea x\s*1\b", text);
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>The window's steps, run inside its modal loop.</summary>
        private void Drive(frmProductOrder window)
        {
            var list = (ucExtendList)Field(window, "_ucExtendList");
            Assert.Equal(new[] { "W20240001", "W20240002" }, list.Orders.Select(o => o.OrderNO).OrderBy(o => o).ToArray());
            Assert.Equal(new[] { "1", "0", "0", "0", "1", "0" },
                new[] { "riPendReceiveCount", "riPendKitchenCount", "riPendDispatchingCount", "riPendCashierCount", "riCompleteOrderCount", "riCancelOrderCount" }
                    .Select(o => ((Control)Field(window, o)).Text).ToArray());

            // 待接单: the order waiting to be received only, with its batch receipt offered
            Click((Control)Field(window, "riPendReceive"));
            var waiting = Assert.Single(list.Orders);
            Assert.Equal("W20240001", waiting.OrderNO);
            Assert.True(((Control)Field(window, "pnlBatchOper")).Visible);

            // 通知厨房 on it
            list.SelectedOrder = waiting;
            Click(Buttons(list).Single(o => o.Text == "通知厨房"));
            Assert.Equal(1, DBHelper.GetScalar("SELECT isKitchen FROM socketOrder WHERE orderNo = 'W20240001'"));
            Assert.Contains(RemoteServicePaths.PrepareOrder + " W20240001", server.Requests);
            Assert.Equal("W20240001", Assert.Single(list.Orders).OrderNO);

            // a search for a text no order holds
            ((TextBox)Field(window, "wtxtSearch")).Text = "no-such-order";
            Click((Control)Field(window, "sbSearch"));
            Assert.Empty(list.Orders);
            Assert.Equal("0", ((Control)Field(window, "riPendReceiveCount")).Text);
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        private static IEnumerable<Button> Buttons(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is Button button)
                {
                    yield return button;
                }
                foreach (var inner in Buttons(child))
                {
                    yield return inner;
                }
            }
        }

        private static object Field(object form, string name)
        {
            return form.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        }

        private static int IndexOf(byte[] haystack, byte[] needle)
        {
            for (int i = 0; i + needle.Length <= haystack.Length; i++)
            {
                if (!needle.Where((b, j) => haystack[i + j] != b).Any())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The kitchen printer: the bytes of the connections the till opens (one per kitchen ticket),
        /// each read until the till goes quiet, until none comes for a few seconds after the first;
        /// it answers each real-time status request (DLE EOT n) with "online, no error" (0x12).
        /// </summary>
        private static Task<byte[]> ReceiveAsync(TcpListener listener)
        {
            return Task.Run(() =>
            {
                var buffer = new MemoryStream();
                var wait = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < wait)
                {
                    if (!listener.Pending())
                    {
                        System.Threading.Thread.Sleep(50);
                        continue;
                    }
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var chunk = new byte[4096];
                        client.ReceiveTimeout = 3000;
                        try
                        {
                            int n;
                            while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                for (int i = 0; i + 2 < n; i++)
                                {
                                    if (chunk[i] == 0x10 && chunk[i + 1] == 0x04)
                                    {
                                        stream.WriteByte(0x12);
                                    }
                                }
                            }
                        }
                        catch (IOException)
                        {
                            // the till keeps the connection open: the ticket is what came before it went quiet
                        }
                    }
                    wait = DateTime.Now.AddSeconds(3);
                }
                return buffer.ToArray();
            });
        }

        /// <summary>The store's order service at the store-API seam: it takes each order request (path and order number).</summary>
        private class StoreServer : RealProxy
        {
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

            public StoreServer() : base(typeof(IStoreApiServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object reply = null;
                if (call.MethodName == "DoOrderApiRequest")
                {
                    Requests.Enqueue(call.Args[0] + " " + (call.Args[1] as OrderServiceRequestModel)?.orderNo);
                    reply = new ApiResult { Status = ResponseStatus.Success };
                }
                return new ReturnMessage(reply, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
