/*
 * Sends a scanned aggregate coupon code to the scan handler for its origin mode, then hands
 * scanning over to that handler. BeforeScan asks the third-coupon service for the code's origin
 * and picks a handler key: "pospalcoupon" for POSP and EXTERN_POSP, "thirdCoupon" for THIRD_PARTY.
 * It resolves the handler through an injected provider or the global container, copies the
 * fast-consume and recovery switches onto it and keeps it in a field. OnScan forwards to that
 * stored handler, so a BeforeScan call must come first. Init supplies the payment-method switches
 * that the third-party branch looks up.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Services;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    public class AggregateConsumptionFastCouponScan : IFastCouponScan,
        IFastCouponRecoveryScan
    {
        /// <summary>
        /// 快速消费开关
        /// </summary>
        public bool UseFastConsume { get; set; }
        public bool EnableCouponRecovery { get; set; }
        /// <summary>
        /// Filled only by Init and read only in the THIRD_PARTY branch.
        /// </summary>
        private IEnumerable<CouponPaySwitch> couponPaySwitches;
        /// <summary>
        /// Handler chosen by the latest BeforeScan; OnScan uses it.
        /// </summary>
        private IFastCouponScan fastCouponScan;
        private IFastCouponScanProvider fastCouponScanProvider;

        public AggregateConsumptionFastCouponScan()
        {

        }

        /// <summary>
        /// The provider given here is replaced by a later Init call.
        /// </summary>
        public AggregateConsumptionFastCouponScan(IFastCouponScanProvider fastCouponScanProvider)
        {
            this.fastCouponScanProvider = fastCouponScanProvider;
        }

        public bool BeforeScan(string code, out string couponName, out int quantity, out string msg)
        {
            CouponOriginTypeRespDTO couponOriginType;
            // A failed service call returns at once, keeping the service's msg and empty outputs.
            if (!InstanceFactory.Current.GetInstance<IThirdCouponServices>().GetCouponOriginType(code, out couponOriginType, out msg))
            {
                couponName = string.Empty;
                quantity = 0;
                return false;
            }
            // A successful call with no origin is treated as an unknown code.
            if (couponOriginType == null)
            {
                couponName = string.Empty;
                quantity = 0;
                msg = "券码不存在".Localize("PeltaLin.PaymentModule");
                return false;
            }

            // Logs the resolved mode and which resolver is used, with a fixed label when no
            // provider is set.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoFormat(
                "[券扫码隔离] 聚合券识别完成，券号:{0}，券来源模式:{1}，Provider:{2}",
                code,
                couponOriginType.couponMode,
                fastCouponScanProvider?.GetType().FullName ?? "全局容器");

            if (couponOriginType.couponMode == CouponModeEnum.POSP)
            {
                this.fastCouponScan = GetFastCouponScan("pospalcoupon");
                LogResolvedHandler(code, "pospalcoupon", this.fastCouponScan);
                if (this.fastCouponScan == null)
                {
                    msg = "未找到处理器实现！".Localize("PeltaLin.PaymentModule");
                    quantity = 0;
                    couponName = string.Empty;
                    return false;
                }
                // Both switches are copied onto the handler before its BeforeScan runs, so it sees
                // this object's current settings.
                this.fastCouponScan.UseFastConsume = UseFastConsume;
                this.fastCouponScan.SetCouponRecoveryEnabled(EnableCouponRecovery);
                return this.fastCouponScan.BeforeScan(code, out couponName, out quantity, out msg);
            }
            else if (couponOriginType.couponMode == CouponModeEnum.EXTERN_POSP)
            {
                // EXTERN_POSP follows exactly the same route as POSP.
                this.fastCouponScan = GetFastCouponScan("pospalcoupon");
                LogResolvedHandler(code, "pospalcoupon", this.fastCouponScan);
                if (this.fastCouponScan == null)
                {
                    msg = "未找到处理器实现！".Localize("PeltaLin.PaymentModule");
                    quantity = 0;
                    couponName = string.Empty;
                    return false;
                }
                this.fastCouponScan.UseFastConsume = UseFastConsume;
                this.fastCouponScan.SetCouponRecoveryEnabled(EnableCouponRecovery);
                return this.fastCouponScan.BeforeScan(code, out couponName, out quantity, out msg);
            }
            else if (couponOriginType.couponMode == CouponModeEnum.THIRD_PARTY)
            {
                this.fastCouponScan = GetFastCouponScan("thirdCoupon");
                LogResolvedHandler(code, "thirdCoupon", this.fastCouponScan);
                if (this.fastCouponScan == null)
                {
                    quantity = 0;
                    couponName = string.Empty;
                    msg = "未找到处理器实现！".Localize("PeltaLin.PaymentModule");
                    return false;
                }

                this.fastCouponScan.UseFastConsume = UseFastConsume;
                this.fastCouponScan.SetCouponRecoveryEnabled(EnableCouponRecovery);
                if (this.fastCouponScan is IFastThirdCouponScan fastThirdCouponScan)
                {
                    // Init must have supplied couponPaySwitches before a THIRD_PARTY code gets
                    // here; with a null list FirstOrDefault throws ArgumentNullException. The
                    // switch is matched by the origin's pay method code.
                    var couponPaySwitch = couponPaySwitches.FirstOrDefault(o => o.PaymethodCode == couponOriginType.couponPayMethodCode);
                    if (couponPaySwitch == null)
                    {
                        quantity = 0;
                        couponName = string.Empty;
                        msg = "未找到券支付方式".Localize("PeltaLin.PaymentModule");
                        return false;
                    }
                    // The payment object gets the pay method code, the switch's display name and
                    // the same code as a string.
                    ICouponUserFastConsume couponUserFastConsume = new CommonCouponPaymentV2(
                        couponOriginType.couponPayMethodCode, couponPaySwitch.ShowName, couponOriginType.couponPayMethodCode.ToString());
                    fastThirdCouponScan.Init(couponPaySwitch, couponUserFastConsume);
                }
                // A handler that is not an IFastThirdCouponScan skips Init and goes straight to
                // its own BeforeScan.
                return this.fastCouponScan.BeforeScan(code, out couponName, out quantity, out msg);
            }

            // Any other origin mode is rejected.
            couponName = string.Empty;
            quantity = 0;
            msg = "券码不支持聚合核销".Localize("PeltaLin.PaymentModule");
            return false;
        }

        public bool OnScan(PeltaLin.UIKit.Controls.BaseWindowOwner owner, string code, int quantity, out string msg)
        {
            // fastCouponScan is null until a BeforeScan resolves a handler, and calling this
            // earlier throws NullReferenceException. Otherwise the handler stored by the latest
            // BeforeScan is used, even if that call later returned false.
            return fastCouponScan.OnScan(owner, code, quantity, out msg);
        }

        /// <summary>
        /// Passing no provider resets it to null, so later lookups fall back to the global
        /// container.
        /// </summary>
        internal void Init(IEnumerable<CouponPaySwitch> couponPaySwitches, IFastCouponScanProvider fastCouponScanProvider = null)
        {
            this.couponPaySwitches = couponPaySwitches;
            this.fastCouponScanProvider = fastCouponScanProvider;
        }

        /// <summary>
        /// A provider, when set, takes priority over the container; protected virtual lets derived
        /// classes change how handlers are resolved.
        /// </summary>
        protected virtual IFastCouponScan GetFastCouponScan(string key)
        {
            if (fastCouponScanProvider != null)
                return fastCouponScanProvider.GetFastCouponScan(key);
            return InstanceFactory.Current.GetInstance<IFastCouponScan>(key, true);
        }

        private void LogResolvedHandler(string code, string key, IFastCouponScan handler)
        {
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoFormat(
                "[券扫码隔离] 聚合券处理器路由，券号:{0}，处理器Key:{1}，处理器类型:{2}，Provider:{3}",
                code,
                key,
                handler?.GetType().FullName ?? "null",
                fastCouponScanProvider?.GetType().FullName ?? "全局容器");
        }
    }
}
