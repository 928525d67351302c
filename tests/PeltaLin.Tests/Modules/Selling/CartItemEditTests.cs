/*
 * Drives the till's cart through the calls its screens make, over a new SQLite posDB for each
 * test, and checks line quantities, totals and refusals after each synchronous checkout. The
 * constructor closes connections left open, initialises the domain at a new path, and maps the
 * local user-option stub so a test can switch stock rules. It also sets a static account, seeds
 * two products and starts an empty cart. Every test goes through Add and Line. Dispose closes the
 * connections and clears SQLite's pools before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Selling
{
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The till's cart (PosTouch ShoppingcartInstance) over a fresh posDB: lines added, changed and
    /// removed the way the cart screens and editors do it, each edit checked out synchronously.
    /// </summary>
    [Collection("Domain database")]
    public class CartItemEditTests : IDisposable
    {
        /// <summary>
        /// Stands in for the user-option repository: Get and GetInDB both return the one mutable
        /// Option, so a field a test changes on it (StockBelowZero) is what the cart reads on its
        /// next call. The write methods throw, so any attempt to save options surfaces as an
        /// exception in the test, and the template lookups return nothing.
        /// </summary>
        class UserOptions : IUserOptionRepository
        {
            /// <summary>
            /// Left at the type's defaults until a test sets a field; it is the same object the
            /// cart reads through the mapping below.
            /// </summary>
            public UserOption Option = new UserOption();
            public UserOption Get() => Option;
            public bool Add(UserOption userOption) => throw new NotSupportedException();
            public bool DeleteByUserId(long userId) => throw new NotSupportedException();
            public bool Modify(UserOption userOption) => throw new NotSupportedException();
            public UserOption GetInDB() => Get();
            public void ClearCache() { }
            public void RefreshCache(string key) { }
            public UserOptionExt GetUserOptionExtInfo() => new UserOptionExt();
            public bool HasNewTicketTemplate(PrintPrinterType? printType = null) => false;
            public PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType = null, PrintTemplateSize? printSize = null) => null;
            public PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size) => null;
            public IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null) => new PrintTemplate[0];
        }

        /// <summary>
        /// A new Guid per test instance (xUnit creates one instance per test), so each test gets
        /// its own posDB and never sees another test's rows.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cart-" + Guid.NewGuid().ToString("N"));
        private readonly UserOptions userOptions = new UserOptions();
        private readonly ShoppingcartInstance cart;

        public CartItemEditTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // The product inserts below run against the database set up at this path, so seeding
            // only happens after initialisation.
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Replaces any earlier mapping, and the delegate returns the same stub on every
            // resolve, so the cart and the tests share one Option.
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => userOptions);
            // Account is a static property, so reflection sets it with a null target; code that
            // reads the current account then finds an Owner.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());

            // Tea is 12.50 with 10 in stock and Cake is 5.00 with only 2 in stock; the stock test
            // depends on Cake's 2.
            Product(701, "Tea", 12.50M, 10);
            Product(702, "Cake", 5.00M, 2);
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            // Connections are closed and the pools cleared first, so no connection still holds the
            // database file when the recursive delete removes its folder.
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private static void Product(long uid, string name, decimal price, decimal stock)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(@uid, @name, @price, @price, @stock, 1)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@price", price), new SQLiteParameter("@stock", stock));
        }

        /// <summary>
        /// Adds a product the way the cart's add path does and returns the line, or null when the
        /// cart refuses, with msg holding the cart's message; quantity 0 lets the cart apply its
        /// default.
        /// </summary>
        private V_TicketItem Add(long uid, decimal quantity, out string msg)
        {
            // AddProductModel's constructors give it a window owner (BaseWindowOwner holds a WPF
            // Window, which Mono cannot load); the cart's add reads only the product and quantity
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            // Read back through the repository, so the product carries the seeded price and stock
            // the cart checks against.
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = quantity;
            V_TicketItem item;
            // SyncCheckout means lines and totals are final when this returns, which the
            // assertions right after each call rely on.
            cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out item, out msg);
            return item;
        }

        /// <summary>
        /// Single throws if the product has no line or several, so every lookup also checks that
        /// the product sits on exactly one line.
        /// </summary>
        private V_TicketItem Line(long uid) => cart.Shoppingcart.Items.Single(o => o.ProductUId == uid);

        [Fact]
        public void Product_added_changed_discounted_remarked_and_removed_gives_the_checked_out_totals()
        {
            string msg;
            Assert.NotNull(Add(701, 0, out msg)); // quantity 0: the default, one unit
            Assert.Equal(1M, Line(701).Quantity);
            Assert.Equal(12.50M, cart.GetTotalAmount());

            // 1 + 2 = 3 units at 12.50 gives 37.50.
            Assert.True(cart.IncreaseQuantity(Line(701), 2, ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            Assert.Equal(3M, Line(701).Quantity);
            Assert.Equal(37.50M, cart.GetTotalAmount());

            Assert.NotNull(Add(702, 2, out msg));
            // 37.50 for Tea plus 2 × 5.00 for Cake gives 47.50, and the line just added becomes
            // the selected one.
            Assert.Equal(47.50M, cart.GetTotalAmount());
            Assert.Same(Line(702), cart.Shoppingcart.SelectedItem);

            var removed = new List<decimal>();
            // Subscribed only now, so the list records the removal below and not the earlier adds;
            // the event reports the whole line's 2 as removed.
            cart.ShoppingcartItemRemoved += (s, e) => removed.Add(e.ShoppingcartItemRemoved.RemoveQuantity);
            Assert.True(cart.RemoveProduct(Line(702), ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            Assert.Equal(new[] { 2M }, removed.ToArray());
            Assert.Equal(new long[] { 701 }, cart.Shoppingcart.Items.Select(o => o.ProductUId).ToArray());
            Assert.Equal(37.50M, cart.GetTotalAmount());

            // the price editor's rate mode and the remark editor set the line, then the cart checks
            // out; the line comes back at 80% with both, and the cart total follows
            var line = Line(701);
            line.ManualPrice = null;
            line.ManualDiscount = 80;
            line.ManualAmount = null;
            line.Remark = "less ice";
            // The change is raised and a synchronous checkout run so the cart reprices the line
            // from the edited fields.
            cart.OnShoppingcartChanged();
            cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            // The checkout swaps in a new line object, so the old reference no longer reflects the
            // cart; every check below looks the line up again.
            Assert.NotSame(line, Line(701));
            Assert.Equal(80M, Line(701).ManualDiscount);
            Assert.Equal("less ice", Line(701).Remark);
            Assert.Equal(3M, Line(701).Quantity);
            // ManualDiscount 80 is a rate: 12.50 × 80% = 10.00 a unit, × 3 = 30.00, which is also
            // the whole cart total now that Cake is gone.
            Assert.Equal(10.00M, Line(701).PromotionalPrice);
            Assert.Equal(30.00M, Line(701).PromotionalMoney);
            Assert.Equal("ITEM_MANUAL_DISCOUNT", Line(701).DiscountDetails.Single().discountType);
            Assert.Equal(30.00M, cart.GetTotalAmount());
        }

        [Fact]
        public void With_sales_below_zero_stock_banned_a_product_short_of_stock_is_refused_counting_what_the_cart_holds()
        {
            // Set on the shared option, so the cart's next stock check sees it without any reload;
            // 1 refuses sales beyond stock.
            userOptions.Option.StockBelowZero = 1;
            string msg;
            Assert.Null(Add(702, 3, out msg));
            // The message names the product, its stock of 2 and the 3 asked for.
            Assert.Equal("商品[Cake]当前库存2，不足3，请先进货吧！", msg);
            Assert.NotNull(Add(702, 2, out msg)); // stock 2 covers 2
            Assert.Null(Add(702, 1, out msg));    // the cart already holds both: nothing left
            Assert.Equal("商品[Cake]没有库存了，请先进货吧！", msg);
            // Increasing goes through the same check and is refused, leaving the line at 2.
            Assert.False(cart.IncreaseQuantity(Line(702), 1, ShoppingcartCheckoutMode.SyncCheckout, out msg));
            Assert.Equal(2M, Line(702).Quantity);

            userOptions.Option.StockBelowZero = 0; // allowed again: the same add goes through
            Assert.NotNull(Add(702, 1, out msg));
        }

        [Fact]
        public void Decreasing_by_more_than_the_line_is_refused_and_by_all_of_it_removes_the_line()
        {
            string msg;
            Add(701, 2, out msg);
            // Taking 3 from a line of 2 is refused and the line stays untouched.
            Assert.False(cart.DecreaseQuantity(Line(701), 3, ShoppingcartCheckoutMode.SyncCheckout, out msg));
            Assert.Equal("扣减数量大于当前商品数量！", msg);
            Assert.Equal(2M, Line(701).Quantity);

            // Taking exactly the line's quantity removes the line rather than leaving a
            // zero-quantity one, and the total drops to 0.
            Assert.True(cart.DecreaseQuantity(Line(701), 2, ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            Assert.Empty(cart.Shoppingcart.Items);
            Assert.Equal(0M, cart.GetTotalAmount());
        }
    }
}
