using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.CouponProductScan
{
    using global::PosTouch;
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;

    /// <summary>
    /// The retail cart's PeltaLin coupon scan (074 CouponProductInput, RetailShoppingcartInstance.CouponProduct.cs):
    /// the till's start maps its maker, each cart registers its own as the till's "pospalcoupon" scan, which the
    /// payment module's aggregate scan resolves. The coupon check it asks (IPeltaLinCouponFastConsume) has no
    /// implementation in any part: the coupon service here answers from its list as the store's would.
    /// </summary>
    [Collection("Domain database")]
    public class CouponProductScanTests : IDisposable
    {
        private sealed class CouponService : IPeltaLinCouponFastConsume
        {
            public readonly Dictionary<string, PeltaLinCouponPlaceOrderInfo> Coupons = new Dictionary<string, PeltaLinCouponPlaceOrderInfo>();

            public bool OnValidate(string keyword, Customer customer, out PeltaLinCouponPlaceOrderInfo placeOrderInfo, out string msg)
            {
                msg = Coupons.TryGetValue(keyword, out placeOrderInfo) ? string.Empty : "券码不存在";
                return placeOrderInfo != null;
            }

            public bool OnValidate(string keyword, Customer customer, out PeltaLinCouponInfo couponInfo, out string msg) => throw new NotSupportedException();
            public PromotionProductScope GetItemRange(Customer customer, string couponCode, PromotionCoupon coupon, out string msg) => throw new NotSupportedException();
            public bool UseCoupon(long consumeBatchUid, IEnumerable<PromotionCoupon> coupons, out string msg) => throw new NotSupportedException();
            public IEnumerable<TicketPayment> GetPayments(PaymentEntrance paymentEntrance, PaymentCaculateContext context, out decimal unpaidAmount) => throw new NotSupportedException();
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-couponscan-" + Guid.NewGuid().ToString("N"));
        private readonly CouponService service = new CouponService();
        private readonly Owner accountBefore = SecurityContext.Account;

        public CouponProductScanTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            DBConnectionFactory.UseBaseDirectory(dir);
            Directory.CreateDirectory(Path.GetDirectoryName(DBConnectionFactory.CreateConnectionStringByDir(Databases.PosDb, dir)));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                PosDbSchema.Ensure(connection);
            }
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(901, 'Latte', 20, 5, 100, 1)");
            InstanceFactory.Current.MapDelegateIfExitReplace<IPeltaLinCouponFastConsume>(() => service);
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner()); // the signed-in store the checkout reads
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IPeltaLinCouponFastConsume>(null);
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private PromotionCoupon AddCoupon(string code, params long[] productUids)
        {
            var coupon = new PromotionCoupon { Uid = 5, Code = code, Name = "Latte coupon" };
            var scope = new PromotionProductScope();
            scope.IncludeProductUids.AddRange(productUids);
            service.Coupons[code] = new PeltaLinCouponPlaceOrderInfo(new PeltaLinCouponInfo { PromotionCoupon = coupon }) { PromotionProductScope = scope };
            return coupon;
        }

        private static RetailShoppingcartInstance NewCart(out IFastCouponScan scan)
        {
            var cart = new RetailShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
            scan = InstanceFactory.Current.GetInstance<IFastCouponScan>("pospalcoupon", true);
            Assert.Same(cart.GetFastCouponScan("pospalcoupon"), scan);
            return cart;
        }

        /// <summary>
        /// A refused BeforeScan ends the scan (its callers go on to OnScan only after a true). OnScan builds an
        /// AddProductModel and an AddPromotionComboGroupModel, which hold UIKit's BaseWindowOwner (with a WPF Window
        /// that Mono cannot load, so Mono cannot compile OnScan): its product branch runs here as written from the
        /// product lookup on, the model taken without that initializer, then AddProduct with ShoppingcartCheckoutMode.Exist.
        /// </summary>
        [Fact]
        public void A_product_coupon_scanned_adds_its_product_with_the_coupon_and_an_unknown_code_adds_nothing()
        {
            var coupon = AddCoupon("C-1", 901);
            var cart = NewCart(out var scan);

            Assert.False(scan.BeforeScan("X-9", out _, out _, out var msg));
            Assert.Equal("券码不存在", msg);
            Assert.Empty(cart.Shoppingcart.Items);

            Assert.True(scan.BeforeScan("C-1", out var couponName, out var quantity, out msg), msg);
            Assert.Equal("Latte coupon", couponName);
            Assert.Equal(1, quantity);
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(service.Coupons["C-1"].PromotionProductScope.IncludeProductUids.First());
            addItem.Quantity = quantity;
            addItem.PeltaLinCoupons = new List<PromotionCoupon> { coupon };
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
            AddCoupon("R-1", 901, 902);
            var used = AddCoupon("U-1", 901);
            var custom = AddCoupon("K-1", 901);
            custom.enableCustomCode = 1;
            custom.customCode = "K-1";
            var cart = NewCart(out var scan);
            cart.Shoppingcart.Coupons.AddRange(new[] { used, custom });
            cart.Shoppingcart.UsedCoupons.AddRange(new[] { used, custom });

            Assert.False(scan.BeforeScan("R-1", out _, out _, out var msg));
            Assert.Equal("券活动商品存在多个，请自行添加商品，再到支付界面核销！", msg);
            Assert.False(scan.BeforeScan("U-1", out _, out _, out msg));
            Assert.Equal("券已添加，请勿重复操作！", msg);
            Assert.True(scan.BeforeScan("K-1", out _, out var quantity, out msg), msg);
            Assert.Equal(1, quantity);
        }
    }
}
