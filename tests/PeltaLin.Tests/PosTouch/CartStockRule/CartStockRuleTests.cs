using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.CartStockRule
{
    using global::PosTouch;
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using global::PosTouch.ViewModels.Products;
    using PeltaLin.Core;
    using PeltaLin.Infrastructure;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Tests.PosTouch.Members;

    /// <summary>
    /// The cart's stock rule (074 SearchProductHelper.CheckLimitedStockForProduct) as the till's start maps the cart:
    /// a unit product short of stock that a case product holds is unpacked by the store back end of the till's area
    /// (a listener on 127.0.0.1) before it is judged; a sold-off product is refused where sales below zero are allowed.
    /// </summary>
    [Collection("Domain database")]
    public class CartStockRuleTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-stockrule-" + Guid.NewGuid().ToString("N"));
        private readonly StoreBackEndListener store;

        public CartStockRuleTests()
        {
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            store = new StoreBackEndListener();
            // the waiting box the unpacking runs in is a screen: the work runs as it would inside it
            WaitingWorkerThread.LockFunc = (title, message, action, timeout, closeButton, waitPicture) => action();
            // a box of 6 bottles: box 100 (3 in stock), bottle 200 (none left); noodles 801 (sold off) and 802, none left
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(100, 'Water box', 15, 12, 3, 1), (200, 'Water', 3, 2, 0, 1), (801, 'Beef noodles', 18, 6, 0, 1), (802, 'Pork noodles', 16, 5, 0, 1)");
            DBHelper.ExecuteCommand("INSERT INTO caseProductItemForRetail(uid, caseProductUid, caseItemProductUid, caseItemProductQuantity) VALUES(9, 100, 200, 6)");
            DBHelper.ExecuteCommand("INSERT INTO cate(productUid, sellState) VALUES(801, 1)");
            CaseProductItemForRetailManagerEx.ClearCache();
        }

        public void Dispose()
        {
            CaseProductItemForRetailManagerEx.ClearCache();
            SellOffViewModel.Current().SellOffProductUids = null;
            new UserOptionRepository().ClearCache();
            ObjectsContainer.GetObject<IUserConfigRepository>().RefreshCache();
            WaitingWorkerThread.LockFunc = null;
            store.Dispose();
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static ShoppingcartInstance NewCart(int stockBelowZero)
        {
            DBHelper.ExecuteCommand("INSERT INTO userOption(userId, stockBelowZero) VALUES(1, " + stockBelowZero + ")");
            new UserOptionRepository().ClearCache();
            var cart = InstanceFactory.Current.GetInstance<ShoppingcartInstance>();
            cart.Init(new V_Ticket(), null);
            return cart;
        }

        private static bool Add(ShoppingcartInstance cart, long uid, decimal quantity, out string msg)
        {
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = quantity;
            return cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out _, out msg);
        }

        [Fact]
        public void A_unit_product_short_of_stock_is_unpacked_from_its_case_and_refused_when_the_unpack_falls_short()
        {
            var cart = NewCart(1); // sales below zero stock banned
            store.Reply = "{\"status\":2,\"errorCode\":0,\"data\":[{\"productUid\":100,\"stock\":2},{\"productUid\":200,\"stock\":6,\"buyPrice\":1.8}]}";

            Assert.True(Add(cart, 200, 1, out var msg), msg);
            Assert.Contains(store.Requests, r => r.StartsWith("/peltalin-api2/pos/v1/product/unPackByNeedStock ") && r.Contains("\"caseItemProductUid\":200") && r.Contains("\"atLeastNeedCaseItemProductStock\":1"));
            var line = cart.Shoppingcart.Items.Single();
            Assert.Equal(1m, line.Quantity);
            Assert.Equal(6m, ProductService.GetProductStock(200));

            // the store has no more boxes: 6 bottles do not cover the 1 in the cart and 6 more
            store.Reply = "{\"status\":2,\"errorCode\":0,\"data\":[{\"productUid\":200,\"stock\":6}]}";
            Assert.False(Add(cart, 200, 6, out msg));
            Assert.Equal("商品[Water]当前库存5，不足6，请先进货吧！", msg);
            Assert.Contains("\"atLeastNeedCaseItemProductStock\":7", store.Requests.Last());
            Assert.Equal(1m, cart.Shoppingcart.Items.Single().Quantity);
        }

        [Fact]
        public void Where_sales_below_zero_are_allowed_a_sold_off_product_short_of_stock_is_refused()
        {
            var cart = NewCart(0);
            SellOffViewModel.Current().RefreshSellOffProductUids(); // as the till's sell-off window does when it closes

            Assert.False(Add(cart, 801, 1, out var msg));
            Assert.Equal("商品[Beef noodles]没有库存了，请先进货吧！", msg);
            Assert.True(Add(cart, 802, 1, out msg), msg);
            Assert.Empty(store.Requests);
        }

        [Fact]
        public void An_order_whose_case_product_runs_short_of_a_raw_material_is_refused_under_that_material()
        {
            var cart = NewCart(1);
            ObjectsContainer.GetObject<IUserConfigRepository>().SaveUserConfig(new UserConfig { ConfigTypeNumber = (int)UserConfigKeys.IsUseInventoryLock, ConfigValue = "1" });
            var industry = PosClientContext.IndustryVersion;
            PosClientContext.IndustryVersion = IndustryVersion.Normal;
            // a tea set takes 2 of the tea leaves, of which 1 is left
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable, isCaseProduct) VALUES(300, 'Tea set', 20, 8, 5, 1, 1), (301, 'Tea leaves', 5, 2, 1, 1, 0)");
            var caseItems = GlobalProperty.CURRENTCASEPRODUCTITEM;
            GlobalProperty.CURRENTCASEPRODUCTITEM = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<CaseProductItem>>
            {
                [300] = new System.Collections.Generic.List<CaseProductItem> { new CaseProductItem { caseProductUid = 300, caseItemProductUid = 301, caseItemProductQuantity = 2 } }
            };
            try
            {
                cart.Shoppingcart.Items.Add(new V_TicketItem { ProductUId = 300, Quantity = 1 });

                Assert.False(cart.TryPlaceOrder(true, out var msg));
                Assert.Contains("【Tea leaves】", msg);
            }
            finally
            {
                GlobalProperty.CURRENTCASEPRODUCTITEM = caseItems;
                PosClientContext.IndustryVersion = industry;
            }
        }
    }
}
