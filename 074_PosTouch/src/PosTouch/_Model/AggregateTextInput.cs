/*
 * Routes a scanned string to the first handler that claims it, in a fixed order: invalid input,
 * customer pass product, self-service order, a "+price" entry for a product with no barcode, a
 * code that raises a TV event, and then a customer or payment code. Anything left over is treated
 * as a product barcode, after an optional coupon check. Each Check method returns true once it has
 * handled or rejected the scan, which ends OnScan. Several paths depend on system settings that
 * are read on every scan. NoneBarcodeProductInput turns a "+price" string into an ad hoc product
 * added to the cart.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Auth;
using PosTouch.Views.Pages;
using System;
using System.Text.RegularExpressions;
using static PeltaLin.LocalizeExtensions;
namespace PosTouch._Model
{

    /// <summary>
    /// 聚合扫码输入
    /// </summary>
    public class AggregateTextInput1
    {
        /// <summary>
        /// 付款扫码聚合
        /// </summary>
        public void OnScan(ShoppingcartInstance instance, IntPtr owner, string scanCode)
        {
            // The order matters because earlier checks consume the scan; for example, "+12.5"
            // reaches the no-barcode check only after the pass-product and self-service handlers
            // decline it.
            if (CheckInvalidInput(owner, scanCode))
            {
                return;
            }
            else if (CheckCustomerPassProduct(instance, owner, scanCode))
            {
                return;
            }
            else if (CheckSelfServiceOrder(instance, owner, scanCode))
            {
                return;
            }
            else if (CheckNoneBarcodeProductInput(instance, owner, scanCode))
            {
                return;
            }
            else if (CheckKdsCode(scanCode))
            {
                return;
            }
            else if (CheckPayChannel(instance, owner, scanCode))
            {
                return;
            }
            else
            {
                var textSearchProductHandler = new TextSearchProductHandler(instance);
                var repo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                // The coupon lookup runs only for strings that are not recognized product codes
                // and only when both settings match; barcodeInfo from IsProductCode is reused when
                // the barcode is appended below.
                if (!textSearchProductHandler.IsProductCode(scanCode, out BarcodeInfo barcodeInfo) &&
                    repo.EqualsValue(SystemSettingKey.MergeScanCoupon, "1", "1") &&
                    repo.EqualsValue(SystemSettingKey.ScanCouponMergeProduct, "1", ""))
                {
                    var msg = InstanceFactory.Current.GetInstance<IMessageController>();
                    // The coupon check runs inside a loading window; a true result consumes the
                    // scan, and otherwise flow continues to the product lookup.
                    var result = msg.LoadingWindow("正在确认输入信息是否为优惠券....", () =>
                    {
                        return CheckCoupon(owner, scanCode);
                    });
                    if (result == true) return;
                }
                // Unless this setting matches, an unrecognized scan is dropped without adding
                // anything or showing a message.
                if (!repo.EqualsValue(SystemSettingKey.ScanCodeProductShowScreen, "1", "1"))
                    return;
                textSearchProductHandler.AppendBarcodeInfo(owner, scanCode, barcodeInfo);
            }
        }
        /// <summary>
        /// 检查非法输入
        /// </summary>
        private bool CheckInvalidInput(IntPtr owner, string scanCode)
        {
            // Null or empty input is consumed silently, so no later handler sees it.
            if (string.IsNullOrEmpty(scanCode))
                return true;
            // URLs are rejected unless they contain obbevan.com, which then fall through to the
            // later handlers.
            if (scanCode.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                if (!scanCode.Contains("obbevan.com"))
                {
                    var msg = InstanceFactory.Current.GetInstance<IMessageController>();
                    msg.SetOwner(owner);
                    msg.Alert(Localize("非法条码，请扫正确的条码！"));
                    // Returning true stops OnScan, so a rejected URL reaches no other handler.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否无码商品输入
        /// </summary>
        private bool CheckNoneBarcodeProductInput(ShoppingcartInstance instance, IntPtr owner, string scanCode)
        {
            // A new handler is built for every scan; IsChannel decides whether the scan is
            // claimed, and the result of OnScan is ignored, so a rejected price still counts as
            // handled.
            var noneBarcodeProductInput = new NoneBarcodeProductInput(instance);
            if (!noneBarcodeProductInput.IsChannel(scanCode))
            {
                return false;
            }
            noneBarcodeProductInput.OnScan(owner, scanCode);
            return true;
        }

        /// <summary>
        /// 检查是否顾客自助点单
        /// </summary>
        private bool CheckSelfServiceOrder(ShoppingcartInstance instance, IntPtr owner, string scanCode)
        {
            var selfServiceOrderInput = new SelfServiceOrderInput(instance);
            if (!selfServiceOrderInput.IsChannel(scanCode))
            {
                return false;
            }
            selfServiceOrderInput.OnScan(owner, scanCode);
            return true;
        }

        /// <summary>
        /// 检查是否顾客次卡商品输入
        /// </summary>
        private bool CheckCustomerPassProduct(ShoppingcartInstance instance, IntPtr owner, string scanCode)
        {
            // The same claim pattern applies here: once IsChannel is true, the scan is consumed
            // whatever OnScan does.
            ScanCodeToCustomerPassproductInput customerPassProductInput = new(instance);
            if (!customerPassProductInput.IsChannel(scanCode))
            {
                return false;
            }
            customerPassProductInput.OnScan(owner, scanCode);
            return true;
        }

        private bool CheckPayChannel(ShoppingcartInstance instance, IntPtr owner, string scanCode)
        {
            var repo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // Customer and payment codes are recognized only when this setting matches.
            if (!repo.EqualsValue(SystemSettingKey.MergeScanCoupon, "1", "1")) return false;
            var baseWindowOwner = new BaseWindowOwner(owner);
            // A customer code takes precedence over a payment code; when it sets a current
            // customer, the cart page refreshes its customer display.
            if (instance.TryOnlyCustomerByScanCode(scanCode, new BaseWindowOwner(owner)))
            {
                if (Customer.Current.UId > 0)
                {
                    ShoppingcartPage.frm.refreshCustomer(true, false, true);
                    ShoppingcartPage.frm.RefreshCustomerDetect(true, false);
                }
                return true;
            }
            else if (instance.TryPayChannelByScanCode(scanCode, new BaseWindowOwner(owner), out string message))
            {
                // A recognized payment code places the order at once with the scan code;
                // PlaceOrder overwrites message, so the alert below shows its message, not the one
                // from the pay-channel lookup.
                if (instance.PlaceOrder(baseWindowOwner, scanCode, out _, out message))
                {
                    //下单成功后，每次自动清空当前购物车
                    instance.SystemClear(Localize("单据已收银!"));
                }
                if (!string.IsNullOrEmpty(message))
                {
                    var msg = InstanceFactory.Current.GetInstance<IMessageController>();
                    msg.SetOwner(ShoppingcartPage.frm.Handle);
                    msg.Alert(message);
                }
                // Returns true even when placing the order fails, so a payment code never falls
                // through to the product search.
                return true;
            }
            return false;
        }

        private bool CheckCoupon(IntPtr owner, string scanCode)
        {
            var fastAggregateConsumptionCoupon = InstanceFactory.Current.GetInstance<IFastAggregateConsumptionCoupon>();
            if (!fastAggregateConsumptionCoupon.CheckIsCoupon(scanCode))
            {
                return false;
            }
            fastAggregateConsumptionCoupon.OnScan(owner, scanCode);
            return true;
        }

        private bool CheckKdsCode(string scanCode)
        {
            var repo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            if (!repo.EqualsValue(SystemSettingKey.MergeScanCoupon, "1", "1")) return false;
            if (!repo.EqualsValue(SystemSettingKey.ScanKdsCodeCallNumber, "1", "")) return false;
            // Both settings must match and the code must contain this scheme; the whole scan code
            // is sent as the number name.
            if (!scanCode.Contains("kds://huacai"))
            {
                return false;
            }
            new PeltaLin.Domain.Events.SendTVEvent().RaiseEvent(new PeltaLin.Domain.Events.SendTVArgs { NumberName = scanCode, TVOperateType = TVOperateType.B });
            return true;
        }
    }
    /// <summary>
    /// 无码商品输入
    /// </summary>
    public class NoneBarcodeProductInput : IChannelByScanCode
    {
        ShoppingcartInstance _shoppingcartInstance;
        /// <summary>
        /// 包含“+”，后面跟一个正数。
        /// </summary>
        const string pattern = @"\+\d+(\.\d+)?";

        public NoneBarcodeProductInput(ShoppingcartInstance shoppingcartInstance)
        {
            _shoppingcartInstance = shoppingcartInstance;
        }

        public string ChannelName()
        {
            return "无码商品输入";
        }

        public bool IsChannel(string scanCode)
        {
            // Checks run in order: the config switch, then the pattern, and then the cashier
            // permission, so the permission check is reached only for strings that match. The
            // pattern is not anchored, so "ab+12" also matches.
            var cuserConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            //是否启用无码商品快速收银
            if (cuserConfigRepository.EqualsValue(UserConfigKeys.EnableFastCollectUNScanCodeProduct, "0")) return false;
            //是否正则匹配
            if (!Regex.IsMatch(scanCode, pattern))
                return false;
            //是否有权限
            if (!Authenticator.CashierAuthentication(true,
                new PeltaLin.Domain.Objects.CashierAuthVerify(PeltaLin.Domain.Objects.CashierAuthKey.CUSTOM, true, 0)))
            {
                return false;
            }
            return true;
        }

        public bool OnScan(IntPtr owner, string scanCode)
        {
            // Substring(1) assumes the "+" comes first: "+12.5" gives 12.5, while "ab+12" gives
            // "b+12", which fails TryParse and returns false with no message.
            if (scanCode.Length < 2) return false;
            decimal price = decimal.Zero;
            string strPrice = scanCode.Substring(1);
            if (!decimal.TryParse(strPrice, out price)) return false;
            // Only prices above 0 and below 100000 are accepted; "+0" or "+100000" shows an alert
            // and adds nothing.
            if (price <= decimal.Zero || price >= 100000)
            {
                var msg = InstanceFactory.Current.GetInstance<IMessageController>();
                msg.SetOwner(owner);
                msg.Alert(Localize("无码商品输入的价格不合法！"));
                return false;
            }

            // The created product is added with the default quantity, and the cart's result is
            // returned.
            AddProductModel addProductModel = new(Product.CreateNoneBarcodeProduct(price));
            return _shoppingcartInstance.AddProductWithDefaultQuantity(addProductModel);
        }
    }
}
