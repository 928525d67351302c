/*
 * Checks three product rules through the cart and the checkout service over a fresh till database
 * per test. The first is that trace codes are required before an order is placed. The second is a
 * next-visit reminder on lines of periodic products under the pet industry version, and the third
 * is each shopping card's product selection rule reaching the discount engine. Setup mirrors the
 * cart-edit tests, except that the user-option mapping hands out a new stub on each resolve, all
 * wrapping the one option field. Each test writes the rule rows it needs straight into the
 * database before adding products.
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
    using PeltaLin.CheckoutManage;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The cart's and checkout's product rules as ObjectInitializer maps their repositories, over a
    /// till posDB: trace-code products (productCommonAttribute), periodic products (productReminder)
    /// and a shopping card's product selection rule handed to the discount engine.
    /// </summary>
    [Collection("Domain database")]
    public class CartProductRulesTests : IDisposable
    {
        /// <summary>
        /// Get returns whatever Option the mapping put in, so every stub created reads the test's
        /// one option; the write methods throw.
        /// </summary>
        class UserOptions : IUserOptionRepository
        {
            public UserOption Option;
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

        private readonly string dir = Path.Combine(Path.GetTempPath(), "cart-rules-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The single option every resolved stub wraps; a test changes settings here and the cart
        /// sees them on its next read.
        /// </summary>
        private readonly UserOption option = new UserOption();
        private readonly ShoppingcartInstance cart;

        public CartProductRulesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // A new stub per resolve, but each wraps the same option, so a change to it is seen
            // whichever instance the cart holds.
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions { Option = option });
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());
            // Both products have 100 in stock, enough for every add in these tests even with sales
            // below zero stock refused.
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(801, 'Dog wash', 40, 0, 100, 1), (802, 'Dog food', 10, 5, 100, 1)");
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Adds one unit and fails the test at once with the cart's message if refused, so later
        /// rule checks start from a cart known to hold the line.
        /// </summary>
        private V_TicketItem Add(long uid)
        {
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = 1;
            V_TicketItem item;
            string msg;
            Assert.True(cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out item, out msg), msg);
            return item;
        }

        [Fact]
        public void Placing_an_order_needs_the_trace_codes_of_trace_code_products_only()
        {
            // 802 has trace codes enabled and 801 does not, so with the must-trace setting on only
            // 802 can block the order.
            DBHelper.ExecuteCommand("INSERT INTO productCommonAttribute(productUid, enableTraceabilityCode, isPacking) VALUES(802, 1, 0), (801, 0, 1)");
            InstanceFactory.Current.GetInstance<ISystemSettingRepository>().Set(SystemSettingKey.IsMustTraceCode, "1");
            option.StockBelowZero = 1;
            string msg;

            Add(801);
            // With only 801 in the cart the trace check passes.
            Assert.True(cart.TryPlaceOrder(true, out msg), msg);

            Add(802);
            // Adding 802 blocks the order, and the message names the product that lacks its codes.
            Assert.False(cart.TryPlaceOrder(true, out msg));
            Assert.Contains("Dog food", msg);
            // One code on the line is enough to let the same order through.
            cart.Shoppingcart.Items.Single(o => o.ProductUId == 802).traceabilityCodes = new List<string> { "TC-1" };
            Assert.True(cart.TryPlaceOrder(true, out msg), msg);
        }

        [Fact]
        public void A_pet_shop_line_of_a_periodic_product_gets_its_next_visit_reminder()
        {
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                // A 30-day cycle for 801 only; 802 gets no reminder row.
                connection.ExecuteNonQuery("INSERT INTO productReminder(uid, productUid, cycleDays) VALUES(1, 801, 30)");
            }
            // IndustryVersion is static and shared by every test, so it is saved here and restored
            // in finally even when an assertion fails.
            var industry = PosClientContext.IndustryVersion;
            PosClientContext.IndustryVersion = IndustryVersion.Pet;
            try
            {
                var wash = Add(801);
                // Added now with a 30-day cycle, the reminder falls 30 days from today; only the
                // dates are compared, since the clock moves between the add and this DateTime.Now.
                Assert.Equal(DateTime.Now.AddDays(30).Date, wash.ticketItemNextConsumptionReminder.nextconsumptiontime.Date);
                Assert.Null(Add(802).ticketItemNextConsumptionReminder); // no reminder row
            }
            finally
            {
                PosClientContext.IndustryVersion = industry;
            }
        }

        [Fact]
        public void Checkout_hands_each_shopping_card_its_product_selection_rule()
        {
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Card rule 6 gets selection rule 61, which does not include everything; card rule
                // 7 gets none.
                connection.ExecuteNonQuery("INSERT INTO shoppingCardProductSelectionRule(uid, userId, shoppingCardRuleUid, isIncludeAll) VALUES(61, 1, 6, 0)");
                // Item 611 belongs to rule 61 and names product 802; item 621 points at rule 62,
                // which has no rule row, so it must not reach any card.
                connection.ExecuteNonQuery("INSERT INTO shoppingCardProductSelectionRuleItem(uid, userId, productSelectionRuleUid, entityType, entityKey, includeType) VALUES(611, 1, 61, 'product', 802, 1), (621, 1, 62, 'product', 801, 1)");
            }
            Add(802);
            var request = new CheckoutRequestModel
            {
                ShoppingCards = new[]
                {
                    new ShoppingCardDto { UId = 1, ShoppingCardRuleUid = 6, Balance = 50, Basis = new List<ShoppingCardBasis>() },
                    new ShoppingCardDto { UId = 2, ShoppingCardRuleUid = 7, Balance = 50, Basis = new List<ShoppingCardBasis>() }
                }
            };
            // Reset ties the request to the cart; after Checkout, the request's DiscountContext
            // carries the credentials the assertions read.
            request.Reset(cart.Shoppingcart, null);
            new CheckoutService().Checkout(request);

            var cards = request.DiscountContext.DiscountCredential.ShoppingCards;
            // Card 1, under rule 6, gets exactly the one item of selection rule 61, product 802.
            var item = cards.Single(o => o.Uid == 1).SelectionRule.Items.Single();
            Assert.Equal(802, item.EntityKey);
            Assert.Equal(61, item.ProductSelectionRuleUid);
            Assert.Null(cards.Single(o => o.Uid == 2).SelectionRule); // its rule has no selection rule
        }
    }
}
