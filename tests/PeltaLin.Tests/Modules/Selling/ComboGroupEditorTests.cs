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
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.ShoppingcartModule;

    /// <summary>
    /// A combo group (套餐) chosen in the shoppingcart module's combo editor and added to the till's
    /// cart over a fresh posDB. The editor (PackageEditorViewModel and its page) and the cart's
    /// request to it (ComboGroupSelectorEventArgs, a WPF window owner) do not load under Mono, so
    /// the steps under them are taken as they take them: the editor reads the group's products
    /// (IPromotionComboRepository.GetComboProducts), checks each product's stock through the cart
    /// (the module's CheckInventoryForChangeItem) and answers one result per product
    /// (PackageProductEditorResultItem); the cart builds the combo's lines from the answer
    /// (BuildComboGroup), adds them and checks out.
    /// </summary>
    [Collection("Domain database")]
    public class ComboGroupEditorTests : IDisposable
    {
        class UserOptions : IUserOptionRepository
        {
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

        /// <summary>The cart, with its combo steps reachable as its subclasses reach them.</summary>
        class Cart : ShoppingcartInstance
        {
            public IEnumerable<V_TicketItem> Build(IEnumerable<PackageProductEditorResultItem> chosen, PromotionComboGroup group, PromotionRule rule, decimal packages)
                => BuildComboGroup(chosen, group, rule, packages, new BuildComboGroupRequestModel { SelectType = 1 });

            public void Add(IEnumerable<V_TicketItem> lines) => InternalAddItems(lines);
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "combo-" + Guid.NewGuid().ToString("N"));
        private readonly Cart cart;

        public ComboGroupEditorTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO promotionRule(uId, name, type, forCustomer, enable) VALUES(31, 'Burger meal', 'PromotionCombo', 0, 1)");
                connection.ExecuteNonQuery("INSERT INTO promotionCombo(uid, promotionRuleUId, productUId, productQuantity, promotionComboGroupUId, promotionOptionPackageUid, sortValue) VALUES(9001, 31, 701, 1, 900, 0, 1), (9002, 31, 702, 2, 900, 0, 2)");
            }
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions());
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());

            Product(701, "Burger", 20.00M, 10);
            Product(702, "Cola", 5.00M, 10);
            Product(703, "Fries", 8.00M, 10);
            cart = new Cart();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private static void Product(long uid, string name, decimal price, decimal stock)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(@uid, @name, @price, @price, @stock, 1)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@price", price), new SQLiteParameter("@stock", stock));
        }

        [Fact]
        public void A_combo_chosen_in_the_editor_lands_in_the_cart_as_its_products_with_their_price()
        {
            var group = new PromotionComboGroup { uid = 900, promotionRuleUId = 31, comboName = "Burger meal" };
            var rule = InstanceFactory.Current.GetInstance<IPromotionRuleRepository>().GetPromotionRuleByUId(group.promotionRuleUId);
            Assert.NotNull(rule);
            const decimal packages = 2M;

            // the editor's read of the group: the two products of the combo, not the fries
            var comboProducts = InstanceFactory.Current.GetInstance<IPromotionComboRepository>().GetComboProducts(group.uid).ToList();
            Assert.Equal(new long[] { 701, 702 }, comboProducts.Select(o => o.Product.uId).OrderBy(o => o).ToArray());

            // the editor's answer for two packages, one result per product, its stock checked
            // through the cart as the editor's confirm does
            var chosen = comboProducts.Select(o => new PackageProductEditorResultItem
            {
                ProductUid = o.Product.uId,
                PromotionComboProduct = o,
                Quantity = o.PromotionCombo.ProductQuantity * packages
            }).ToList();
            foreach (var result in chosen)
            {
                var msg = string.Empty;
                Assert.True(cart.CheckInventoryForChangeItem(result.GetProduct(), result.Quantity, ref msg), msg);
            }

            // the cart makes the combo's lines from the answer and checks out
            var lines = cart.Build(chosen, group, rule, packages).ToList();
            Assert.All(lines, o => Assert.Equal("Burger meal", o.Package.Name));
            Assert.All(lines, o => Assert.Equal(packages, o.Package.Qty));
            cart.Add(lines);
            cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);

            var items = cart.Shoppingcart.Items.OrderBy(o => o.ProductUId).ToList();
            Assert.Equal(new long[] { 701, 702 }, items.Select(o => o.ProductUId).ToArray());
            Assert.Equal(new[] { 2M, 4M }, items.Select(o => o.Quantity).ToArray());
            Assert.All(items, o => Assert.Equal(900L, o.GroupUId));
            Assert.Single(items.Select(o => o.GroupBatchUId).Distinct());
            Assert.Equal(new[] { 40.00M, 20.00M }, items.Select(o => o.Subtotal).ToArray());
            Assert.Equal(60.00M, cart.GetTotalAmount());
            Assert.Equal(6M, cart.GetQuantityInShoppingcart(701) + cart.GetQuantityInShoppingcart(702));
        }

        [Fact]
        public void The_editor_asks_for_flavours_only_when_a_combo_product_has_a_required_package()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // the cola's ice package is an optional single choice (type 2), the fries' sauce a required one (type 4)
                connection.ExecuteNonQuery("INSERT INTO ProductAttributePackage(uid, packageName, packageType) VALUES(51, 'Ice', 2), (52, 'Sauce', 4)");
                connection.ExecuteNonQuery("INSERT INTO productAttribute(uid, attributeName, packageUid) VALUES(61, 'Less ice', 51), (62, 'Ketchup', 52)");
                connection.ExecuteNonQuery("INSERT INTO productAttributeMapping(productAttributeUid, productUid) VALUES(61, 702), (62, 703)");
            }
            // what the editor's IsRequestProductAttribute asks for the combo's products
            var attributes = InstanceFactory.Current.GetInstance<IProductAttributeRepository>(null, false, null);

            Assert.False(attributes.IsAttributeRequired(new long[] { 701, 702 }));
            Assert.True(attributes.IsAttributeRequired(new long[] { 701, 703 }));
        }
    }
}
