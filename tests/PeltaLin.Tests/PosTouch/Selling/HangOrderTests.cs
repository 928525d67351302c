using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Selling
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using global::PosTouch;
    using global::PosTouch._Model;
    using global::PosTouch.DAL;

    /// <summary>
    /// The selling screen's hang and take order (RequestHangOrderEvent, answered by the till's
    /// SellingRequests, subscribed by its start): the cart's sale held in posDB as the start creates it,
    /// taken back into the cart and held again. The request's args are a window owner (UIKit's
    /// BaseWindowOwner holds a WPF Window, which Mono cannot load), so the handler's work is run through
    /// the two steps it makes, on the till's cart.
    /// </summary>
    [Collection("Domain database")]
    public class HangOrderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptsell-hang-" + Guid.NewGuid().ToString("N"));
        private readonly Cashier cashierBefore = Cashier.Current;
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly ShoppingcartInstance cart;

        public HangOrderTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // the signed-in store account and cashier (the cart's checkout and the held order read them)
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());
            Cashier.Current = new Cashier { UId = 11 };
            Product(701, "Tea", 12.50M);
            Product(702, "Cake", 5.00M);
            // the till's cart as the selling screen (frmMain) takes it from the start's mapping
            cart = InstanceFactory.GetObject<ShoppingcartInstance>(null, true);
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
            GlobalProperty.CURRENTTICKET = null;
            Cashier.Current = cashierBefore;
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Product(long uid, string name, decimal price)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, sellPrice, buyPrice, stock, enable) VALUES(@uid, @name, @uid, @price, @price, 50, 1)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@price", price));
        }

        private void Add(long uid, decimal quantity)
        {
            // AddProductModel's constructors give it a window owner (a WPF type under Mono); the add reads product and quantity
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = quantity;
            Assert.True(cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out _, out var msg), msg);
        }

        private static string Held()
        {
            return string.Join(" | ", DBHelper.GetDataSet("SELECT h.markNo, i.productUId, i.quantity FROM hangOrder h JOIN hangOrderItem i ON i.hangOrderUId = h.uId ORDER BY h.markNo, i.productUId")
                .Rows.Cast<System.Data.DataRow>().Select(r => r["markNo"] + ":" + r["productUId"] + "x" + Convert.ToDecimal(r["quantity"]).ToString("0.###")));
        }

        private string Lines()
        {
            return string.Join(" ", cart.Shoppingcart.Items.Select(o => o.ProductUId + "x" + o.Quantity.ToString("0.###")));
        }

        [Fact]
        public void A_held_sale_is_stored_taken_back_into_the_cart_and_held_again_under_its_mark()
        {
            Add(701, 2);
            Add(702, 1);
            Assert.True(SellingRequests.HangOrder(cart, out var msg), msg);
            Assert.Empty(cart.Shoppingcart.Items);
            Add(702, 3);
            Assert.True(SellingRequests.HangOrder(cart, out msg), msg);
            Assert.Equal("1:701x2 | 1:702x1 | 2:702x3", Held());

            Assert.True(SellingRequests.TakeOrder(cart, 1, out msg), msg);
            Assert.Equal("701x2 702x1", Lines());
            Assert.Equal(30M, cart.GetTotalAmount());
            Assert.Same(cart.Shoppingcart, GlobalProperty.CURRENTTICKET);
            Assert.Equal(1L, GlobalProperty.CURRENTTAKEORDERMARKNO);
            // the cart holds a sale: another held order is not taken over it
            Assert.False(SellingRequests.TakeOrder(cart, 2, out msg));
            Assert.Equal("701x2 702x1", Lines());

            // the sale taken back, changed and held again replaces its held order
            Assert.True(cart.RemoveProduct(cart.Shoppingcart.Items.Single(o => o.ProductUId == 702), ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            Assert.True(SellingRequests.HangOrder(cart, out msg), msg);
            Assert.Equal("1:701x2 | 2:702x3", Held());
            Assert.Equal(0L, GlobalProperty.CURRENTTAKEORDERMARKNO);
        }

        [Fact]
        public void An_empty_cart_is_not_held_and_an_unknown_mark_is_not_taken()
        {
            Assert.False(SellingRequests.HangOrder(cart, out var msg));
            Assert.False(string.IsNullOrEmpty(msg));
            Assert.False(SellingRequests.TakeOrder(cart, 5, out msg));
            Assert.Equal(string.Empty, Held());
            Assert.Empty(cart.Shoppingcart.Items);
        }
    }
}
