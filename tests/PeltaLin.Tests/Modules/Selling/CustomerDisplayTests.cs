/*
 * Plays the customer display against the cart. A handler subscribed to the application-wide cart
 * change event renders each change as the lines the display would show, plus the cart total. The
 * test then edits the cart and checks the last rendering. The handler is registered after the cart
 * is initialised and removed in Dispose before the database is deleted, so other tests' carts stop
 * writing into this instance's lists. Both seeded products have 10 in stock, so no add is refused.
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
    using PeltaLin.CustomerDisplayModule;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The customer display (副屏) following the till's cart over a fresh posDB. The display's view
    /// model (CustomerDisplayViewModel and its line view models, WPF) does not run under Mono; the
    /// steps under it are taken as it takes them: it listens to the cart's application-wide change
    /// event (ShoppingcartChangedEvent), takes the cart's lines, its current line and total from it
    /// (OnShoppingcartChanged -> ShowShoppingcart) and shows each line's original price and amount
    /// (GetOriginalSellPrice, GetOriginalSellTotalAmount).
    /// </summary>
    [Collection("Domain database")]
    public class CustomerDisplayTests : IDisposable
    {
        class UserOptions : IUserOptionRepository
        {
            /// <summary>
            /// A new default option on every call; nothing in these tests changes options.
            /// </summary>
            public UserOption Get() => new UserOption();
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

        private readonly string dir = Path.Combine(Path.GetTempPath(), "display-" + Guid.NewGuid().ToString("N"));
        private readonly ShoppingcartInstance cart;
        /// <summary>
        /// One entry per change event: each line as an optional star for the current line, then
        /// name, quantity, original price and original amount.
        /// </summary>
        private readonly List<string[]> shown = new List<string[]>();
        /// <summary>
        /// The cart's TotalAmount at each change, kept in step with shown.
        /// </summary>
        private readonly List<decimal> totals = new List<decimal>();

        public CustomerDisplayTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions());
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());

            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(701, 'Tea', 12.50, 12.50, 10, 1), (702, 'Cake', 5.00, 5.00, 10, 1)");
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
            // PublisherThread runs the handler on the raising thread, so with a synchronous
            // checkout both lists are filled before the cart call returns.
            new ShoppingcartChangedEvent().AddEventHandler(OnShoppingcartChanged, ThreadOption.PublisherThread, true);
        }

        public void Dispose()
        {
            // Removed first so the handler, which holds this instance, stops receiving changes
            // raised by later tests' carts.
            new ShoppingcartChangedEvent().RemoveEventHandler(OnShoppingcartChanged);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>What the display takes from the cart's change: its lines (the current one marked) and total.</summary>
        private void OnShoppingcartChanged(ShoppingcartChangedEventArgs args)
        {
            // Null args or a null cart are ignored, adding no entry to either list, so shown and
            // totals always grow together.
            var ticket = args?.Shoppingcart;
            if (ticket == null)
            {
                return;
            }
            // Quantity uses 0.## and drops trailing zeros (2.00 prints as 2), while price and
            // amount always show two decimals; Tea at 2 × 12.50 as the current line gives *Tea 2 x
            // 12.50 = 25.00.
            shown.Add(ticket.Items.Select(o => string.Format("{0}{1} {2:0.##} x {3:0.00} = {4:0.00}",
                o == ticket.SelectedItem ? "*" : "", o.Name, o.Quantity,
                CustomerDisplayViewModel.GetOriginalSellPrice(o), CustomerDisplayViewModel.GetOriginalSellTotalAmount(o))).ToArray());
            totals.Add(ticket.TotalAmount);
        }

        /// <summary>
        /// Follows the till's add path, but fails at once with the cart's message if the cart
        /// refuses.
        /// </summary>
        private void Add(long uid, decimal quantity)
        {
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = quantity;
            V_TicketItem item;
            string msg;
            Assert.True(cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out item, out msg), msg);
        }

        [Fact]
        public void The_display_shows_the_carts_lines_and_total_as_the_cart_changes()
        {
            Add(701, 2);
            // A single line, which is also the current one, hence the star.
            Assert.Equal(new[] { "*Tea 2 x 12.50 = 25.00" }, shown.Last());
            Assert.Equal(25.00M, totals.Last());

            Add(702, 1);
            // The newly added Cake becomes current, and 25.00 + 5.00 = 30.00.
            Assert.Equal(new[] { "Tea 2 x 12.50 = 25.00", "*Cake 1 x 5.00 = 5.00" }, shown.Last());
            Assert.Equal(30.00M, totals.Last());

            string msg;
            Assert.True(cart.IncreaseQuantity(cart.Shoppingcart.Items.Single(o => o.ProductUId == 702), 2, ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            // Stars are stripped because which line is current after an increase is not checked; 1
            // + 2 = 3 cakes gives 15.00, and 25.00 + 15.00 = 40.00.
            Assert.Contains("Cake 3 x 5.00 = 15.00", shown.Last().Select(o => o.TrimStart('*')));
            Assert.Equal(40.00M, totals.Last());

            Assert.True(cart.RemoveProduct(cart.Shoppingcart.Items.Single(o => o.ProductUId == 701), ShoppingcartCheckoutMode.SyncCheckout, out msg), msg);
            // Removing Tea leaves only Cake and a total of 15.00.
            Assert.Equal(new[] { "Cake 3 x 5.00 = 15.00" }, shown.Last().Select(o => o.TrimStart('*')).ToArray());
            Assert.Equal(15.00M, totals.Last());
        }
    }
}
