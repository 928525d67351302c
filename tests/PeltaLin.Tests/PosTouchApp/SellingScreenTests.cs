using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PeltaLin.CashierManagerModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch._Model;
using PosTouch;
using PosTouch.DAL;
using Xunit;

namespace PeltaLin.Tests.PosTouchApp
{
    /// <summary>
    /// PosTouch's selling screen as its start opens it on a fresh install (Program: the till's databases made
    /// in an empty folder, the domain mapping, the selling page with frmMain over the till's cart), the store
    /// account, the cashier and two products put in as rows only, a cashier signed in through the log-in
    /// page's own checks: barcodes searched through frmMain, a line taken out, the sale paid in cash
    /// through frmCashier's checkout and the ticket found in posDB. Windows Forms runs on an X display
    /// (Xvfb started here when the run has none).
    /// </summary>
    [Collection("Domain database")]
    public class SellingScreenTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "selling-screen-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");
        private readonly StoreServer server = new StoreServer();
        private readonly AccountServer accounts = new AccountServer();
        private readonly PeltaLin.UserModule.ModuleMain userModule = new PeltaLin.UserModule.ModuleMain();
        private readonly Cashier cashierBefore = Cashier.Current;
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly XDisplay display = XDisplay.Ensure();

        public SellingScreenTests()
        {
            // a fresh install: the till's start makes its databases in an empty folder; the test adds rows only
            Program.InitializeDomain(dbFile);
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)server.GetTransparentProxy());
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IOwnerServices)accounts.GetTransparentProxy());
            // the store account saved by the till's last sign-in (the owner row the user module reads)
            DBHelper.ExecuteCommand("INSERT INTO owner (account, password, isMaster, type, UserId, ParentUserId) VALUES ('store01', 'secret', 1, 0, '3001', '0')");
            // the modules the start loads: the user module answers the account sign-in
            userModule.Init();
            DBHelper.ExecuteCommand("INSERT INTO cashier (uId, jobNumber, name, password, enable, authFrontend, authBackend) VALUES (11, '1001', 'Ann', 'pw', 1, 1, 0)");
            Product(701, "Tea", "6901", 12.50M, 10);
            Product(702, "Cake", "6902", 5.00M, 4);
        }

        public void Dispose()
        {
            userModule.Reset();
            Cashier.Current = cashierBefore;
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            GlobalProperty.CURRENTTICKET = null;
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            InstanceFactory.Current.RemoveMap<IOwnerServices>(null);
            PeltaLin.Domain.Objects.DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            display.Dispose();
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        private static void Product(long uid, string name, string barcode, decimal price, decimal stock)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, FullBarcode, sellPrice, buyPrice, stock, enable) VALUES(@uid, @name, @barcode, @barcode, @price, @price, @stock, 1)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@barcode", barcode),
                new SQLiteParameter("@price", price), new SQLiteParameter("@stock", stock));
        }

        [Fact]
        public void Two_scanned_products_are_sold_one_is_taken_out_and_the_rest_paid_in_cash_is_saved_with_its_change()
        {
            // the start's account sign-in: the saved account signs in again with the store server
            Assert.True(Program.SignInAccount());
            Assert.Equal("store01", SecurityContext.Account.Account);
            Assert.Equal(3001, SecurityContext.Account.UserIdInt);

            var login = new CashierLoginService();
            var cashier = login.FindCashier("1001", out _);
            Assert.True(login.CheckPassword(cashier, "pw", out _));
            Assert.True(login.SignIn(cashier, out var loginMsg), loginMsg);

            // The start opens the selling page through the view locator (Program.OpenSellingScreen,
            // ViewLocator.GoWithForm), a type that also opens WPF windows and does not load under Mono; the
            // page is opened here as GoWithForm opens it.
            var page = new global::PosTouch.Views.Pages.ShoppingcartPage();
            Assert.True(page.GoPage(null, new Stack<global::PosTouch.Views.IPage>()));
            Assert.Same(page, global::PosTouch.Views.Pages.ShoppingcartPage.Current);
            using (var screen = global::PosTouch.Views.Pages.ShoppingcartPage.frm)
            {
                Assert.Same(page.CurrentForm, screen);
                var cart = screen.ShoppingcartInstance;
                Scan(screen, "6901");
                Scan(screen, "6902");

                Assert.Equal(new[] { 701L, 702L }, cart.Shoppingcart.Items.Select(o => o.ProductUId).ToArray());
                Assert.Equal(17.50M, cart.GetTotalAmount());
                Assert.Equal(2, ucShopCart(screen).Items.Count);
                Assert.Equal("¥ 17.50", Label(screen, "lblTotalAmount").Text);
                Assert.Equal("2", Label(screen, "lblTicketItemQty").Text);

                // an unknown code: the product search finds nothing, and the search goes on to ask through
                // the message box (IMessageController, UIKit's WPF MessageController) whether to add the
                // product ("没有找到匹配的商品，是否新增该商品"). Under Mono no message box can be made (the
                // interface names System.Windows.Window), so the search stops where it asks for it; no line
                // is added.
                Assert.False(new TextSearchProductHandler(cart).IsProductCode("0000", out var unknown));
                Assert.Empty(unknown?.Products ?? Enumerable.Empty<Product>());
                var noMessageBox = Assert.Throws<ArgumentOutOfRangeException>(() => screen.doSearch("0000"));
                Assert.Contains("未找到指定的对象映射", noMessageBox.Message);
                Assert.Equal(2, cart.Shoppingcart.Items.Count);

                // the cake line is taken out of the cart from its list
                ucShopCart(screen).SelectedItem = cart.Shoppingcart.Items.Single(o => o.ProductUId == 702);
                Assert.True(ucShopCart(screen).RemoveSelectedItem());
                Assert.Equal(new[] { 701L }, cart.Shoppingcart.Items.Select(o => o.ProductUId).ToArray());
                Assert.Equal("¥ 12.50", Label(screen, "lblTotalAmount").Text);

                // checkout (frmMain.CheckoutCart): the cart's sale to frmCashier, 20 in cash for 12.50, 7.50
                // back; once paid the screen clears the cart
                cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                Assert.Same(cart.Shoppingcart, GlobalProperty.CURRENTTICKET);
                var checkout = frmCashierOf(screen);
                checkout.InitTicket(new Customer());
                Assert.True(checkout.doCheckout(20M, 0M, out var msg), msg);
                screen.clearTicket(true, true);
                Assert.Empty(cart.Shoppingcart.Items);
                Assert.Empty(ucShopCart(screen).Items);
                Assert.Equal("¥ 0.00", Label(screen, "lblTotalAmount").Text);

                var ticketUid = checkout._currTicket.UId;
                using (var reader = DBHelper.GetReader("SELECT totalAmount, takeMoney, changeMoney, cashierId FROM ticket WHERE uId = @uid", new SQLiteParameter("@uid", ticketUid)))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(12.50M, Convert.ToDecimal(reader["totalAmount"]));
                    Assert.Equal(20M, Convert.ToDecimal(reader["takeMoney"]));
                    Assert.Equal(7.50M, Convert.ToDecimal(reader["changeMoney"]));
                    Assert.Equal(11L, Convert.ToInt64(reader["cashierId"]));
                }
                Assert.Equal("Cash 12.50", DBHelper.GetDataSet("SELECT payMethod, amount FROM ticketPayment WHERE ticketUId = @uid", new SQLiteParameter("@uid", ticketUid))
                    .Rows.Cast<System.Data.DataRow>().Select(r => r["payMethod"] + " " + Convert.ToDecimal(r["amount"]).ToString("0.00")).Single());
                Assert.Equal("701 1", DBHelper.GetDataSet("SELECT productUId, quantity FROM ticketItem WHERE ticketUId = @uid", new SQLiteParameter("@uid", ticketUid))
                    .Rows.Cast<System.Data.DataRow>().Select(r => r["productUId"] + " " + Convert.ToDecimal(r["quantity"]).ToString("0.###")).Single());
                Assert.Equal(9M, Convert.ToDecimal(DBHelper.GetDataSet("SELECT stock FROM product WHERE uId = 701").Rows[0]["stock"]));
            }
        }

        [Fact]
        public void A_pushed_bulletin_and_a_pushed_popup_open_the_main_windows_notice_window()
        {
            var page = new global::PosTouch.Views.Pages.ShoppingcartPage();
            Assert.True(page.GoPage(null, new Stack<global::PosTouch.Views.IPage>()));
            using (var screen = global::PosTouch.Views.Pages.ShoppingcartPage.frm)
            {
                try
                {
                    // a store bulletin (notice 1000) through the subscriber the start registers: stored in posDB, then
                    // the unexpired stored bulletins are shown
                    NotifyConfiguration.GetSubscribers(1000).Last().Process(new FenlaTra.Entity.NotifyMessage { MessageType = 1000,
                        MessageContent = "{\"id\":1,\"uid\":5,\"title\":\"Closing\",\"message\":\"Shop closes at 6\"}" }, null);
                    Assert.Equal(new[] { "Closing  Shop closes at 6" }, NoticeLines(screen));

                    // a popup the store pushes, through the till's mapped dialog handler
                    InstanceFactory.Current.GetInstance<ISyncDialogHander>().Popup(new FenlaTra.Entity.PopupWindowNotify { Title = "Stock", Message = "Milk arrived", Url = "http://shop/milk" });
                    Assert.Equal(new[] { "Stock  Milk arrived  http://shop/milk" }, NoticeLines(screen));
                }
                finally
                {
                    GlobalProperty.SHOWMSGWIN = null;
                    GlobalProperty.SHOWBULLETIN = null;
                }
            }
        }

        /// <summary>The lines of the notice window the main window opened last.</summary>
        private static string[] NoticeLines(frmMain screen)
        {
            var notice = screen.OwnedForms.OfType<frmSystemMessage>().Last();
            return ((System.Windows.Forms.ListBox)Field(notice, "lstBulletins")).Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// frmMain's search (doSearch) for a code that names one product: TextSearchProductHandler finds it
        /// (IsProductCode, through the barcode rules the start loads) and AppendBarcodeInfo adds it to the
        /// till's cart with its default quantity. AppendBarcodeInfo builds the line's AddProductModel, whose
        /// Owner starts as UIKit's BaseWindowOwner, a type holding a WPF Window that Mono cannot load; the
        /// model is taken here without that initializer and the rest of the branch runs as written
        /// (SetProductCombProductItemStock, AddProductWithDefaultQuantity with the synchronous checkout).
        /// </summary>
        private static void Scan(frmMain screen, string code)
        {
            var handler = new TextSearchProductHandler(screen.ShoppingcartInstance);
            Assert.True(handler.IsProductCode(code, out var barcodeInfo), code);
            var product = barcodeInfo.UseProduct;
            Assert.NotNull(product);
            InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IProductRepository>().SetProductCombProductItemStock(new[] { product });
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = product;
            addItem.Quantity = barcodeInfo.GetWeightOrQuantity();
            addItem.BarcodeInfo = barcodeInfo;
            Assert.True(screen.ShoppingcartInstance.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout));
        }

        private static global::PosTouch.ucShopCart ucShopCart(frmMain screen)
        {
            return (global::PosTouch.ucShopCart)Field(screen, "ucShopCart");
        }

        private static System.Windows.Forms.Label Label(frmMain screen, string name)
        {
            return (System.Windows.Forms.Label)Field(screen, name);
        }

        private static object Field(object form, string name)
        {
            return form.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// The checkout screen frmMain opens for the cart (frmMain.CheckoutCart). Its layout hosts a WPF
        /// view (ADPromotionView in an ElementHost), which Mono cannot create: the screen is taken without
        /// its layout, and its checkout runs on the fields its own initializeField sets.
        /// </summary>
        private static frmCashier frmCashierOf(frmMain screen)
        {
            var checkout = (frmCashier)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(frmCashier));
            checkout.initializeField();
            return checkout;
        }

        /// <summary>
        /// The store server's account sign-in (IOwnerServices.SignIn): the saved account is accepted as
        /// the store 3001.
        /// </summary>
        private class AccountServer : RealProxy
        {
            public AccountServer() : base(typeof(IOwnerServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                object reply = null;
                if (call.MethodName == "SignIn")
                {
                    var ok = (string)args[0] == "store01" && (string)args[1] == "secret";
                    args[2] = new UserSignInResult { Status = ok ? PeltaLin.Domain.Objects.ResponseStatus.Success : PeltaLin.Domain.Objects.ResponseStatus.Error, UserId = "3001", ParentUserId = "0", IsMaster = true };
                    reply = ok;
                }
                return new ReturnMessage(reply, args, args.Length, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// The store back end at the store-API seam: the cashier's sign-in is accepted, asking for no
        /// licence binding.
        /// </summary>
        private class StoreServer : RealProxy
        {
            public StoreServer() : base(typeof(IStoreApiServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object reply = null;
                if (call.MethodName == "DoJavaApiRequest" && (string)call.Args[0] == "peltalin-api/api/auth/pad/cashier/signin/")
                {
                    reply = new CashierSignInApiResult { Status = PeltaLin.Domain.Objects.ResponseStatus.Success, NeedBindVipTypes = new int[0] };
                }
                return new ReturnMessage(reply, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
