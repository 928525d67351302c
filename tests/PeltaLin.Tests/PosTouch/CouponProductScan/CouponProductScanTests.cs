using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace PeltaLin.Tests.PosTouch.CouponProductScan
{
    using global::PosTouch;
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Tests.PosTouch.Members;

    /// <summary>
    /// The retail cart's PeltaLin coupon scan (074 CouponProductInput, RetailShoppingcartInstance.CouponProduct.cs):
    /// the till's start maps its maker, each cart registers its own as the till's coupon scan, which the
    /// payment module's aggregate scan resolves. The coupon check it asks is the payment module's
    /// PeltaLinCouponFastConsume as the module's start maps it: the store back end of the till's area (a listener on
    /// 127.0.0.1) validates the code, the coupon's promotion rule in posDB names its products.
    /// </summary>
    [Collection("Domain database")]
    public class CouponProductScanTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-couponscan-" + Guid.NewGuid().ToString("N"));
        private readonly StoreBackEndListener store;

        public CouponProductScanTests()
        {
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            store = new StoreBackEndListener();
            PeltaLin.PaymentModule.ModuleMain.MapServices();
            // coupon 5 discounts Latte (rule 50), coupon 6 Latte and Mocha (rule 60); coupon 7's product selection (rule 70,
            // selection 71) takes Latte and leaves Mocha out
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(901, 'Latte', 20, 5, 100, 1), (902, 'Mocha', 22, 6, 100, 1)");
            DBHelper.ExecuteCommand("INSERT INTO promotionRule(uId, type, enable, promotionCouponUid) VALUES(50, 'PromotionProductDiscount', 1, 5), (60, 'PromotionProductDiscount', 1, 6), (70, 'PromotionProductDiscount', 1, 7)");
            DBHelper.ExecuteCommand("INSERT INTO promotionProductDiscount(promotionRuleUId, productUId, promotionProductSelectionRuleUid) VALUES(50, 901, NULL), (60, 901, NULL), (60, 902, NULL), (70, NULL, 71)");
            DBHelper.ExecuteCommand("INSERT INTO promotionProductSelectionRule(uid, isIncludeAll) VALUES(71, 0)");
            DBHelper.ExecuteCommand("INSERT INTO promotionProductSelectionRuleItem(productSelectionRuleUid, includeType, entityType, entityKey) VALUES(71, 1, 'product', 901), (71, 2, 'product', 902)");
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<PeltaLin.Domain.Services.IPeltaLinCouponFastConsume>(null);
            store.Dispose();
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>The store's answer to the batch check of one code.</summary>
        private static string Validated(string code, int canUse, string reason, string coupon = "null") =>
            "{\"status\":\"success\",\"data\":[{\"code\":\"" + code + "\",\"canUse\":" + canUse + ",\"validateErrorMsg\":\"" + reason + "\",\"sdkPromotionCoupon\":" + coupon + "}]}";

        private static RetailShoppingcartInstance NewCart(out IFastCouponScan scan)
        {
            var cart = new RetailShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
            scan = InstanceFactory.Current.GetInstance<IFastCouponScan>(ShoppingcartInstance.CouponProductInputKey, true);
            Assert.Same(cart.GetFastCouponScan(ShoppingcartInstance.CouponProductInputKey), scan);
            return cart;
        }

        /// <summary>
        /// A refused BeforeScan ends the scan (its callers go on to OnScan only after a true). OnScan builds an
        /// AddProductModel and an AddPromotionComboGroupModel, which hold UIKit's BaseWindowOwner (with a WPF Window
        /// that Mono cannot load, so Mono cannot compile OnScan): its product branch runs here as written from the
        /// product lookup on (the scope BeforeScan kept), the model taken without that initializer, then AddProduct
        /// with ShoppingcartCheckoutMode.Exist.
        /// </summary>
        [Fact]
        public void A_product_coupon_scanned_adds_its_product_with_the_coupon_and_an_unknown_code_adds_nothing()
        {
            var cart = NewCart(out var scan);

            store.Reply = Validated("X-9", -3, "券码不存在");
            Assert.False(scan.BeforeScan("X-9", out _, out _, out var msg));
            Assert.Equal("券码不存在", msg);
            Assert.Empty(cart.Shoppingcart.Items);

            store.Reply = Validated("C-1", 1, "", "{\"Uid\":7,\"Code\":\"C-1\",\"Name\":\"Latte coupon\"}");
            Assert.True(scan.BeforeScan("C-1", out var couponName, out var quantity, out msg), msg);
            Assert.Equal("/peltalin-api/api/auth/promotioncoupon/batchValidate {\"codes\":[\"C-1\"],\"account\":\"store01\"}", store.Requests.Last());
            Assert.Equal("Latte coupon", couponName);
            Assert.Equal(1, quantity);
            var info = (PeltaLinCouponPlaceOrderInfo)scan.GetType().GetField("peltaLinCouponPlaceOrderInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scan);
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(info.PromotionProductScope.IncludeProductUids.FirstOrDefault());
            addItem.Quantity = quantity;
            addItem.PeltaLinCoupons = new List<PromotionCoupon> { info.PromotionCoupon };
            Assert.True(cart.AddProduct(addItem, ShoppingcartCheckoutMode.Exist, out msg), msg);

            var line = cart.Shoppingcart.Items.Single();
            Assert.Equal(901, line.ProductUId);
            Assert.Equal(1m, line.Quantity);
            Assert.Equal("C-1", cart.Shoppingcart.Coupons.Single().Code);
            Assert.Equal(20m, cart.Shoppingcart.TotalAmount); // Exist checks out at once: the scan reads the used coupons next
            Assert.NotNull(cart.LastCheckoutResult);
        }

        [Fact]
        public void A_coupon_over_several_products_and_a_used_coupon_scanned_again_are_refused_but_a_custom_code_repeats()
        {
            var cart = NewCart(out var scan);
            var used = new PromotionCoupon { Uid = 5, Code = "U-1" };
            var custom = new PromotionCoupon { Uid = 5, Code = "K-1", enableCustomCode = 1, customCode = "K-1" };
            cart.Shoppingcart.Coupons.AddRange(new[] { used, custom });
            cart.Shoppingcart.UsedCoupons.AddRange(new[] { used, custom });

            store.Reply = Validated("R-1", 1, "", "{\"Uid\":6,\"Code\":\"R-1\"}");
            Assert.False(scan.BeforeScan("R-1", out _, out _, out var msg));
            Assert.Equal("券活动商品存在多个，请自行添加商品，再到支付界面核销！", msg);
            store.Reply = Validated("U-1", 1, "", "{\"Uid\":5,\"Code\":\"U-1\"}");
            Assert.False(scan.BeforeScan("U-1", out _, out _, out msg));
            Assert.Equal("券已添加，请勿重复操作！", msg);
            store.Reply = Validated("K-1", 1, "", "{\"Uid\":5,\"Code\":\"K-1\",\"enableCustomCode\":1,\"customCode\":\"K-1\"}");
            Assert.True(scan.BeforeScan("K-1", out _, out var quantity, out msg), msg);
            Assert.Equal(1, quantity);
        }
    }
}
