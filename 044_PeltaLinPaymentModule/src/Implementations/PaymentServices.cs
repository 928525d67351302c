/*
 * Assembles the ordered list of payment objects offered at a given payment entrance. It pulls
 * default, extension, coupon, custom, customer-point and device-driven pay methods from the
 * payment repository. Each source record becomes a PaymentConfig and goes through one central
 * CreatePayment, where an entrance-specific INewPayCustomable may build the object first;
 * otherwise a concrete class is chosen by method type, Union code or third-pay mode. The combined
 * list may then gain aggregate packages, is narrowed by entrance-specific and Welvebex rules, and
 * is sorted by its sort number. Further helpers work out default aggregate channels, return a
 * coupon package, read enabled device configs and refresh the local device config table from a
 * remote poll.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.PaymentModule.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Its only instance fields are the two repositories resolved at construction, and every list
    /// is rebuilt from repository data on each call.
    /// </summary>
    public class PaymentServices : IPaymentServices, IBaseServices
    {
        /// <summary>
        /// Both repositories are resolved from ObjectsContainer as field initializers, so the
        /// container must be able to supply them before this class is constructed.
        /// </summary>
        IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
        IPaymentRepository paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
        /// <summary>
        /// Maps a pay method code to another code whose user fixed sort record it borrows.
        /// GetPayments then places the mapped method 0.01 after that record's order number. Several
        /// codes may share one target, as the four codes mapped to 3 do. The map is static and
        /// writable, so every instance shares it.
        /// </summary>
        static Dictionary<int, int> mapSortWithPayCode = new Dictionary<int, int>
        {
            { 4, 2 },
            { 15, 11 },
            { 14, 13 },
            { 16, 12 },
            { 34, 3 },
            { 35, 3 },
            { 36, 3 },
            { 23, 3 }
        };
        /// <summary>
        /// Package types built by the full GetPayments when packages are requested: only the
        /// aggregate package.
        /// </summary>
        static readonly PaymentPackageType[] paymentPackageTypes = { PaymentPackageType.Aggregate };
        /// <summary>
        /// Codes removed by the Welvebex filter at every entrance except
        /// DailyCashierSummariesPayment. At GridPadOrder the charge-balance code is taken out of
        /// this list, so that method stays visible there.
        /// </summary>
        static readonly int[] CateringWelvebexHiddenPaymentCodes = { -1363, -1504, -2042, PaymentMethodCodes.ChargeBalancePayMethodCode };
        /// <summary>
        /// Whitelist that replaces the normal result for DailyCashierSummariesPayment when the
        /// Welvebex check passes.
        /// </summary>
        static readonly int[] CateringWelvebexDailyCashierSummariesPaymentCodes = { -2042, -1504 };
        
        public IEnumerable<IPayment> GetPayments(PaymentEntrance entrance, bool includeDisabled = false, bool includePaymentPackage = false)
        {
            // Passes null for the force set, so disabled methods are kept only when
            // includeDisabled is true.
            return GetPayments(entrance, includeDisabled, includePaymentPackage, null);
        }

        /// <summary>
        /// Returns only the methods whose codes are in paymentCodes and lets them through even when
        /// disabled, because the codes are passed on as the force set. Duplicate codes collapse in
        /// the HashSet. Null or empty input gives an empty list without touching the repository,
        /// and packages are never built here.
        /// </summary>
        internal IEnumerable<IPayment> GetCouponIncomePayments(PaymentEntrance entrance, IEnumerable<int> paymentCodes)
        {
            var forceIncludeDisabledCodes = new HashSet<int>(paymentCodes ?? new List<int>());
            if (!forceIncludeDisabledCodes.Any())
            {
                return new List<IPayment>();
            }

            // The full build still runs for every source. The Where then drops each method whose
            // code is not in the requested set.
            return GetPayments(entrance, false, false, forceIncludeDisabledCodes)
                .Where(payment => forceIncludeDisabledCodes.Contains(payment.GetPaymentCode()))
                .ToList();
        }

        /// <summary>
        /// Builds in a fixed order: default and extension methods, common coupons, custom methods,
        /// customer point methods, then device-driven methods not yet listed. One autoIndex counter
        /// hands increasing sort numbers to entries with no stored order, so their relative order
        /// follows this build order. Packaging, filtering and the final sort by ShowSortNumber run
        /// afterwards. Because filtering comes after packaging, a package can itself be removed.
        /// </summary>
        private IEnumerable<IPayment> GetPayments(PaymentEntrance entrance, bool includeDisabled, bool includePaymentPackage, HashSet<int> forceIncludeDisabledCodes)
        {
            List<PayMethodSwitch> payMethods = new List<PayMethodSwitch>();
            // A non-null force set changes the argument given to GetDefaultPayments.
            // defaultPayments is kept because the device section later uses it to skip codes it
            // already covers.
            var defaultPayments = paymentRepository.GetDefaultPayments(forceIncludeDisabledCodes != null);
            payMethods.AddRange(defaultPayments);

            //扩展支付列表
            var extentions = paymentRepository.GetThirdPayments(false, includeDisabled || forceIncludeDisabledCodes != null);
            // Extension methods were requested with disabled ones included whenever
            // includeDisabled or a force set is given. The Enable check at the add step decides
            // which of them stay.
            payMethods.AddRange(extentions);

            // Fixed sort records are read once per call. They supply order numbers, surcharges and
            // per-entrance enablement, and the loop below writes MapCode back into them.
            var fixedPayments = paymentRepository.GetAllUserFixedPaymethod();
            // Because the counter is pre-incremented, entries without a stored order get 1001,
            // 1002 and so on.
            int autoIndex = 1000;

            // Looks for a customizer registered under the entrance name and falls back to the
            // default registration. The result may be null, and every CreatePayment overload
            // handles that.
            INewPayCustomable payCustomable = InstanceFactory.GetObject<INewPayCustomable>(entrance.ToString(), true) ?? InstanceFactory.GetObject<INewPayCustomable>(null, true);
            List<IPayment> payments = new List<IPayment>();
            foreach (var item in payMethods)
            {
                //針對自助點餐添加一項支付方式以實現餐前支付和餐后支付（餐前支付和餐后支付需要一個支付码-id，用于保存单据中支付方式，且支付方式余额算增付款等也需要控制）[2018-06-08]
                switch (entrance)
                {
                    // FullMode and ChangePayment keep every method. At all other entrances code 4
                    // is skipped unless the entrance is DeliverySalePaymentMethodPrePay.
                    case PaymentEntrance.FullMode:
                    case PaymentEntrance.ChangePayment:
                        break;
                    default:
                        if (entrance != PaymentEntrance.DeliverySalePaymentMethodPrePay)
                        {
                            if (item.PayMethodCode == 4)
                            {
                                continue;
                            }
                        }
                        break;
                }

                // sort is the record for the method's own code and governs its enablement and
                // surcharge, while mapSort below only decides its position.
                var sort = fixedPayments.FirstOrDefault(o => o.code == item.PayMethodCode);

                var mapCode = 0;
                // Codes absent from the map use their own code, so mapCode equals PayMethodCode
                // and no offset is added later.
                if (!mapSortWithPayCode.TryGetValue(item.PayMethodCode, out mapCode))
                {
                    mapCode = item.PayMethodCode;
                }
                var mapSort = fixedPayments.FirstOrDefault(o => o.code == mapCode);

                // A third-pay method with no fixed record borrows the position of another method
                // whose PayMethod text contains this method's PayName. The first such match in
                // build order wins.
                if (mapSort == null && item.PayMethodType == PayMethodType.ThirdPay)
                {
                    var mapMethod = payMethods.FirstOrDefault(o => o.PayMethodCode != item.PayMethodCode && o.PayMethod.Contains(item.PayName));
                    if (mapMethod != null)
                    {
                        mapCode = mapMethod.PayMethodCode;
                        mapSort = fixedPayments.FirstOrDefault(o => o.code == mapCode);
                    }
                }

                // Example: code 15 maps to 11. If the record for 11 has orderNum 5, sortNumber
                // becomes 5.01, so code 15 sorts right after code 11. With no record the counter
                // is consumed, say 1003, and since mapCode still differs from 15 the result is
                // 1003.01. The ++autoIndex operand runs only when the left side is null.
                var mapSortIndex = mapSort?.orderNum ?? (++autoIndex);

                float sortNumber = mapSortIndex;
                if (mapCode != item.PayMethodCode)
                {
                    sortNumber += 0.01f;
                }

                if (mapSort != null)
                {
                    // Records the method placed against this record. When several codes map to one
                    // record, the later one in build order overwrites the value.
                    mapSort.MapCode = item.PayMethodCode;
                }
                var pay = CreatePayment(item, payCustomable, sort, entrance, sortNumber);
                if (pay != null)
                {
                    // A method is kept when includeDisabled is set, when it is enabled, or when
                    // its code is in the force set.
                    if (includeDisabled || (!includeDisabled && pay.Enable) || IsForceIncludeDisabledPayment(pay, forceIncludeDisabledCodes))
                    {
                        payments.Add(pay);
                    }
                }
            }

            //券类型
            var commonCoupons = paymentRepository.GetAllCommonCouponPay(includeDisabled);
            if (commonCoupons != null && commonCoupons.Any())
            {
                foreach (var item in commonCoupons)
                {
                    // Coupons with PaySubNumber 2 are never listed. Coupons skip the Enable check,
                    // so their inclusion depends only on what GetAllCommonCouponPay returned for
                    // includeDisabled.
                    if (item.PaySubNumber != 2)
                    {
                        // A stored orderNum is used as is; otherwise the shared counter advances.
                        var pay = CreatePayment(item, payCustomable, entrance, item.orderNum ?? (++autoIndex));
                        if (pay != null)
                        {
                            payments.Add(pay);
                        }
                    }
                }
            }

            // As with extensions, disabled custom methods are fetched whenever includeDisabled or
            // a force set is given.
            var customPays = paymentRepository.GetCustomPayments(includeDisabled || forceIncludeDisabledCodes != null);
            foreach (var customPay in customPays)
            {
                // Unless includeDisabled is set, a custom method must be effective at the current
                // local time. A null entry counts as effective.
                if (includeDisabled || IsEffectiveCustomPayment(customPay))
                {
                    var pay = CreatePayment(customPay, payCustomable, entrance, customPay?.OrderNum ?? (++autoIndex));
                    if (pay != null)
                    {
                        // For a custom method, Enable requires both EnableEx and entrance
                        // permission (see the CustomPaymethod overload). Otherwise the method
                        // stays only if its code is in the force set.
                        if (pay.Enable || IsForceIncludeDisabledPayment(pay, forceIncludeDisabledCodes))
                        {
                            payments.Add(pay);
                        }
                    }
                }
            }

            var customerPointPaySwitchs = paymentRepository.GetCustomerPointPayments();
            foreach (var item in customerPointPaySwitchs)
            {
                //余额和积分现在只能在快餐模式下用，后续有需求在扩展
                if (entrance == PaymentEntrance.FullMode || entrance == PaymentEntrance.ChangePayment)
                {
                    // Point payments are built with Enable true, so no Enable check follows. They
                    // always take a counter sort number.
                    var pay = CreatePayment(item, payCustomable, entrance, ++autoIndex);
                    if (pay != null)
                    {
                        payments.Add(pay);
                    }
                } 
            }
            #region 追加未打通接口配置的支付通道

            // Only device configs whose Enable is 1 come back from GetPOSDeviceConfigs.
            var dos = GetPOSDeviceConfigs();

            // The third argument asks for a different set of third payments. A device config is
            // added only if its code appears in that set.
            var newPays = paymentRepository.GetThirdPayments(false, includeDisabled || forceIncludeDisabledCodes != null, true);
            foreach (var config in dos)
            {
                // Skips codes already in the list or among the default methods, so a device config
                // never duplicates a method built earlier.
                if (!payments.Any(o => o.GetPaymentCode() == config.payMethodCode) && !defaultPayments.Any(o => o.PayMethodCode == config.payMethodCode) && newPays.FirstOrDefault(o => o.PayMethodCode == config.payMethodCode) != null)
                {
                    var mapSort = fixedPayments.FirstOrDefault(o => o.code == config.payMethodCode);
                    var mapSortIndex = mapSort?.orderNum ?? (++autoIndex);

                    // Device configs become UnionPay-type payments routed through CreateUnionPay.
                    // An unrecognized code yields null and is dropped.
                    var pay = CreatePayment(config, payCustomable, mapSort, entrance, mapSortIndex);
                    if (pay != null)
                    {
                        if (pay.Enable || IsForceIncludeDisabledPayment(pay, forceIncludeDisabledCodes))
                        {
                            payments.Add(pay);
                        }
                    }
                }
            }

            #endregion

            if (includePaymentPackage)
            {
                // Packages are built only when requested, and never for the seven listed
                // entrances.
                if (entrance != PaymentEntrance.TableIndex &&
                    entrance != PaymentEntrance.GridIndex &&
                    entrance != PaymentEntrance.InfoIndex &&
                    entrance != PaymentEntrance.DeliverySaleIndex &&
                    entrance != PaymentEntrance.SAASWechatOrder &&
                    entrance != PaymentEntrance.SAASSDImmediatePayment &&
                    entrance != PaymentEntrance.SAASAppOrder)
                {
                    // Only the aggregate package type is requested. The customizer is cast to the
                    // package interface. If it does not implement that interface, null is passed,
                    // and the entrance is then not needed.
                    payments = BuildPaymentPackage(payments, paymentPackageTypes, payCustomable as INewPayPackageCustomable, entrance) as List<IPayment>;
                }
            }

            FilterPayment(entrance, payCustomable, ref payments);

            // LINQ OrderBy is stable, so entries with equal ShowSortNumber keep their build order.
            payments = payments.OrderBy(o => o.ShowSortNumber).ToList();
            return payments;
        }

        /// <summary>
        /// True only when a force set exists and contains the payment's code. A null payment or a
        /// null set gives false.
        /// </summary>
        bool IsForceIncludeDisabledPayment(IPayment payment, HashSet<int> forceIncludeDisabledCodes)
        {
            return payment != null && forceIncludeDisabledCodes != null && forceIncludeDisabledCodes.Contains(payment.GetPaymentCode());
        }

        bool IsEffectiveCustomPayment(CustomPaymethod customPayment)
        {
            // Checks effectiveness against DateTime.Now, so the result depends on the local clock.
            return customPayment == null || customPayment.IsEffective(DateTime.Now);
        }

        /// <summary>
        /// Applies filters in sequence, each replacing the list through ref: the customizer's
        /// filter, cross-entrance code rules, one entrance-specific rule set, then the Welvebex
        /// rules. Every step only removes entries.
        /// </summary>
        private void FilterPayment(PaymentEntrance entrance, INewPayCustomable newPayCustomable, ref List<IPayment> payments)
        {
            // Without a customizer every payment passes this step.
            payments = payments.Where(o => newPayCustomable?.FilterPayment(entrance, o) ?? true).ToList();
            if (entrance != PaymentEntrance.FullMode && entrance != PaymentEntrance.Refund)
            {
                // Credit is kept only at FullMode and Refund; ChangePayment loses it here.
                payments = payments.Where(o => o.GetPaymentCode() != PaymentMethodCodes.CreditPayMethodCode).ToList();
            }
            // ObbeVan and MeiTuan survive only at FullMode, Refund and ChangePayment.
            if (entrance != PaymentEntrance.FullMode && entrance != PaymentEntrance.Refund && entrance != PaymentEntrance.ChangePayment)
            {
                payments = payments.Where(o => o.GetPaymentCode() != PaymentMethodCodes.ObbeVanPayMethodCode).ToList();
                payments = payments.Where(o => o.GetPaymentCode() != PaymentMethodCodes.MeiTuanPayMethodCode).ToList();
            }

            // ChargeBalance survives only at GridPadOrder. The Welvebex filter keeps it visible
            // there as well.
            if (entrance != PaymentEntrance.GridPadOrder)
            {
                payments = payments.Where(o => o.GetPaymentCode() != PaymentMethodCodes.ChargeBalancePayMethodCode).ToList();
            }

            List<int> ignorePaymentMethodCodes = new List<int>();
            // ignorePaymentMethodCodes is reassigned before each lambda that reads it, so each
            // case filters with its own list. Entrances not listed get no extra filtering in this
            // switch.
            switch (entrance)
            {
                case PaymentEntrance.TableIndex:
                    ignorePaymentMethodCodes = new List<int>
                    {
                        PaymentMethodCodes.CreditPayMethodCode
                    };

                    // TableIndex drops customer-scan third pays, credit and common coupons.
                    payments = payments.Where(o => o.PaymentConfig?.ThirdPayMode != ThirdPayMode.CustomerScanCode)
                        .Where(o => !ignorePaymentMethodCodes.Contains(o.GetPaymentCode()))
                        .Where(o => o.PayMethodType != PayMethodType.CommonCoupon).ToList();
                    break;
                case PaymentEntrance.SupplierOrder:
                    payments = payments.Where(T => T.GetPaymentCode() != PaymentMethodCodes.FenmeRixCoupon).ToList();
                    break;
                case PaymentEntrance.CustomerDisplayOrder:
                    // Code 19 and the FenmeRix coupon are removed for the customer display.
                    payments = payments.Where(T => T.GetPaymentCode() != 19 && T.GetPaymentCode() != PaymentMethodCodes.FenmeRixCoupon).ToList();
                    break;
                case PaymentEntrance.GridPadOrder:
                    {
                        // GridPadOrder drops these fixed codes and all common coupons, while
                        // charge balance is left in place at this entrance.
                        int[] ingorePayCodes = { 2, 19, 4, 48, PaymentMethodCodes.CreditPayMethodCode };
                        payments = payments.Where(T => !ingorePayCodes.Contains(T.GetPaymentCode()) && T.PayMethodType != PayMethodType.CommonCoupon).ToList();
                        break;
                    }
                case PaymentEntrance.OrderSalesActive:
                    {
                        ignorePaymentMethodCodes = new List<int>
                        {
                            PaymentMethodCodes.ChargeBalancePayMethodCode,
                            PaymentMethodCodes.CreditPayMethodCode,
                            2,
                            48
                        };
                        // Removes common coupons, charge balance, credit and codes 2 and 48.
                        payments = payments.Where(o => !(o.PayMethodType == PayMethodType.CommonCoupon))
                            .Where(o => !ignorePaymentMethodCodes.Contains(o.GetPaymentCode()))
                            .ToList();
                        break;
                    }
                case PaymentEntrance.DailyCashierSummariesPayment:
                    // Keeps only third pays on the Wxpay or Alipay channel, then drops common
                    // coupons. Entries without a PaymentConfig are dropped.
                    payments = payments.Where(T => T.PaymentConfig != null && (T.PaymentConfig.PayMethodType == PayMethodType.ThirdPay && (T.PaymentConfig.ThirdPayChannel == PayChannel.Wxpay || T.PaymentConfig.ThirdPayChannel == PayChannel.Alipay))).Where(T => T.PayMethodType != PayMethodType.CommonCoupon).ToList();
                    break;
                case PaymentEntrance.DeliverySaleIndex:
                case PaymentEntrance.SAASWechatOrder:
                    {
                        ignorePaymentMethodCodes = new List<int>
                        {
                            2,
                            19,
                            4,
                            48,
                            PaymentMethodCodes.CreditPayMethodCode
                        };
                        // Same rules as the grid entrances, plus code 2.
                        payments = payments.Where(o => o.PaymentConfig?.ThirdPayMode != ThirdPayMode.CustomerScanCode)
                            .Where(T => !ignorePaymentMethodCodes.Contains(T.GetPaymentCode()))
                            .Where(o => o.PayMethodType != PayMethodType.CommonCoupon).ToList();
                        break;
                    }
                case PaymentEntrance.AliPaywayIndex:
                    {
                        // Unlike the neighbouring cases, customer-scan third pays are not removed
                        // here. Credit was already removed above, since this entrance is neither
                        // FullMode nor Refund.
                        IEnumerable<int> ingorePays = new[] { 2, 19, 4, 48 };
                        payments = payments.Where(T => !ingorePays.Contains(T.GetPaymentCode())).Where(T => T.PayMethodType != PayMethodType.CommonCoupon).ToList();
                        break;
                    }
                case PaymentEntrance.GridIndex:
                case PaymentEntrance.InfoIndex:
                case PaymentEntrance.SAASSDImmediatePayment:
                    {
                        ignorePaymentMethodCodes = new List<int>
                        {
                            19,
                            4,
                            48,
                            PaymentMethodCodes.CreditPayMethodCode
                        };
                        // Grid, info and immediate-payment entrances remove customer-scan methods,
                        // these codes and coupons, but keep code 2.
                        payments = payments.Where(o => o.PaymentConfig?.ThirdPayMode != ThirdPayMode.CustomerScanCode)
                            .Where(T => !ignorePaymentMethodCodes.Contains(T.GetPaymentCode()))
                            .Where(o => o.PayMethodType != PayMethodType.CommonCoupon).ToList();
                        break;
                    }
                case PaymentEntrance.FoodOrder:
                    {
                        payments = payments.Where(o => o.PayMethodType != PayMethodType.CommonCoupon).ToList();
                        break;
                    }
                case PaymentEntrance.SAASAppOrder:
                    {
                        // App orders only lose customer-scan methods here.
                        payments = payments.Where(o => o.PaymentConfig?.ThirdPayMode != ThirdPayMode.CustomerScanCode).ToList();
                        break;
                    }
            }

            // The Welvebex filter runs last, so its whitelist for DailyCashierSummaries only
            // narrows the list that is already filtered.
            FilterCateringWelvebexPayment(entrance, ref payments);
        }

        private void FilterCateringWelvebexPayment(PaymentEntrance entrance, ref List<IPayment> payments)
        {
            // This applies only to restaurant industry versions with Welvebex enabled.
            if (!IsCateringWelvebexPackage())
            {
                return;
            }

            if (entrance == PaymentEntrance.DailyCashierSummariesPayment)
            {
                // Anything outside the two codes is dropped. Combined with the earlier
                // Wxpay/Alipay rule, only methods passing both survive.
                payments = payments.Where(o => CateringWelvebexDailyCashierSummariesPaymentCodes.Contains(o.GetPaymentCode())).ToList();
                return;
            }

            var hiddenPaymentCodes = CateringWelvebexHiddenPaymentCodes;
            if (entrance == PaymentEntrance.GridPadOrder)
            {
                // A filtered copy is made, so the shared static array is left unchanged.
                hiddenPaymentCodes = hiddenPaymentCodes
                    .Where(o => o != PaymentMethodCodes.ChargeBalancePayMethodCode)
                    .ToArray();
            }

            payments = payments.Where(o => !hiddenPaymentCodes.Contains(o.GetPaymentCode())).ToList();
        }

        private static bool IsCateringWelvebexPackage()
        {
            // Reads static client context on every call, so a change to the industry version or
            // the Welvebex switch affects the next build.
            return (PosClientContext.IndustryVersion == IndustryVersion.Restaurant ||
                    PosClientContext.IndustryVersion == IndustryVersion.AdvancedRestaurant)
                && PosClientContextWelvebex.Enabled;
        }

        /// <summary>
        /// Builds supplier payments without a customizer or fixed sort records, so Enable comes
        /// straight from each switch's EnableEx. Sort numbers are 0, 1, 2 in input order, and
        /// disabled methods are dropped. No entrance filtering, packaging or sorting is applied.
        /// </summary>
        internal IEnumerable<IPayment> GetPayments(PaymentEntrance entrance, IEnumerable<SupplierPayMethodSwitch> supplierPayMethodSwitch)
        {
            if (supplierPayMethodSwitch == null)
            {
                supplierPayMethodSwitch = new List<SupplierPayMethodSwitch>();
            }

            // The conversion is lazy; the foreach below enumerates it once.
            IEnumerable<PayMethodSwitch> payMethods = supplierPayMethodSwitch.Select(o => o.ToPayMethodSwitch());

            List<IPayment> payments = new List<IPayment>();
            int autoIndex = 0;
            foreach (var item in payMethods)
            {
                var pay = CreatePayment(item, null, null, entrance, autoIndex++);
                if (pay != null && pay.Enable)
                {
                    payments.Add(pay);
                }
            }
            return payments;
        }

        /// <summary>
        /// Device configs are always created as UnionPay type with no third-pay channel, and the
        /// device config is kept for CreateUnionPay. Enable needs enable equal to 1 and, when a
        /// fixed sort record exists, that record's permission for this entrance.
        /// </summary>
        private IPayment CreatePayment(POSDeviceConfig posDeviceConfig, INewPayCustomable payCustomable, UserFixedPaymethod sort, PaymentEntrance entrance, int sortNumber)
        {
            var config = new PaymentConfig
            {
                Code = posDeviceConfig.payMethodCode,
                PaymentName = posDeviceConfig.clientShowName,
                PaymentStringId = posDeviceConfig.payMethod,
                PayMethodType = PayMethodType.UnionPay,
                ThirdPayMode = ThirdPayMode.None,
                SortNumber = sortNumber,
                ThirdPayChannel = PayChannel.None,
                IsPeltaLinPay = false,
                POSDeviceConfig = posDeviceConfig,
                Enable = posDeviceConfig.enable == 1 && (sort?.IsEntrancePayment(entrance) ?? true)
            };


            return CreatePayment(config, payCustomable, entrance);
        }

        private IPayment CreatePayment(CustomerPointPaySwitch customerPointPaySwitch, INewPayCustomable payCustomable, PaymentEntrance entrance, int sortNumber)
        {
            int code = 0;
            // An unparsable or null code string leaves code at 0 rather than throwing.
            int.TryParse(customerPointPaySwitch.code, out code);
            PaymentConfig config = new PaymentConfig
            {
                Code = code,
                PaymentName = customerPointPaySwitch.showName,
                PaymentStringId = customerPointPaySwitch.payMethod,
                PayMethodType = PayMethodType.CustomerPointsPay,
                ThirdPayMode = ThirdPayMode.None,
                Enable = true,
                SortNumber = sortNumber,
                ThirdPayChannel = PayChannel.None,
                IsPeltaLinPay = false
            };
            return CreatePayment(config, payCustomable, entrance);
        }

        private IPayment CreatePayment(CustomPaymethod customPay, INewPayCustomable payCustomable, PaymentEntrance entrance, int sortNumber)
        {
            PaymentConfig config = new PaymentConfig()
            {
                Code = customPay.Code,
                PaymentName = customPay.Name,
                PaymentStringId = customPay.Name,
                PayMethodType = PayMethodType.CustomPay,
                ThirdPayMode = ThirdPayMode.None
            };
            // Enabled only when EnableEx is true and the custom method allows this entrance.
            config.Enable = customPay.EnableEx ? customPay.IsEntrancePayment(entrance) : false;
            config.SortNumber = sortNumber;
            config.ThirdPayChannel = PayChannel.None;
            config.AdditionalRatePrice = customPay.Surcharge;
            // The promotion rule uid is carried only for discount type 1 and is 0 otherwise. The
            // rule user id is copied for every type.
            config.AdditionalPromotionRuleUid = customPay.SurchargeDiscountType == 1 ? customPay.SurchargePromotionRuleUid : 0;
            config.AdditionalPromotionRuleUserId = customPay.SurchargePromotionRuleUserId;
            config.IsPeltaLinPay = false;
            config.SurchargeDiscountType = customPay.SurchargeDiscountType;
            return CreatePayment(config, payCustomable, entrance);
        }
        
        private IPayment CreatePayment(PayMethodSwitch paymethod, INewPayCustomable payCustomable, UserFixedPaymethod sort, PaymentEntrance entrance, float sortNumber)
        {
            // Enable is false when EnableEx is false; otherwise it follows the fixed record's
            // entrance check, defaulting to true without a record. The surcharge also comes from
            // the record and is null without one.
            PaymentConfig config = new PaymentConfig
            {
                Code = paymethod.PayMethodCode,
                PaymentName = paymethod.PayName,
                PaymentStringId = paymethod.PayMethod,
                PayMethodType = paymethod.PayMethodType,
                ThirdPayMode = paymethod.GetThirdPayMode(),
                IsPeltaLinPay = paymethod.IsPeltaLinPay(),
                Enable = paymethod.EnableEx ? sort?.IsEntrancePayment(entrance) ?? true : false,
                SortNumber = sortNumber,
                ThirdPayChannel = paymethod.PayChannel,
                AdditionalRatePrice = sort?.surcharge
            };
            return CreatePayment(config, payCustomable, entrance);
        }

        private IPayment CreatePayment(CouponPaySwitch paymethod, INewPayCustomable payCustomable, PaymentEntrance entrance, float sortNumber)
        {
            PaymentConfig config = new PaymentConfig()
            {
                Code = paymethod.PaymethodCode,
                PaymentName = paymethod.ShowName,
                PaymentStringId = paymethod.PaymethodCode.ToString(),
                PayMethodType = PayMethodType.CommonCoupon,
                ThirdPayMode = ThirdPayMode.None,
                Enable = paymethod.Enable == 1,
                SortNumber = sortNumber,
                ThirdPayChannel = PayChannel.None,
                PaySubNumber = paymethod.PaySubNumber,
                IsPeltaLinPay = false
            };
            return CreatePayment(config, payCustomable, entrance);
        }

        /// <summary>
        /// Central factory: the customizer gets the first chance. If it is absent or returns null,
        /// a class is chosen by PayMethodType, with UnionPay and ThirdPay delegated further and
        /// unknown types falling to CustomPayment. Whatever was created then receives the config's
        /// enable flag, sort number, type and surcharge values, overriding anything the customizer
        /// or constructor set.
        /// </summary>
        private IPayment CreatePayment(PaymentConfig config, INewPayCustomable payCustomable, PaymentEntrance entrance)
        {
            IPayment pay = null;
            if (payCustomable != null)
            {
                pay = payCustomable.CreateByConfig(config);
            }

            if (pay == null)
            {
                switch (config.PayMethodType)
                {
                    case PayMethodType.CustomerPointsPay:
                        pay = new CustomerPointsPayment(config.Code, config.PaymentName, config.PaymentStringId);
                        break;
                    case PayMethodType.Deposit:
                        pay = new DepositPayment();
                        break;
                    case PayMethodType.Cash:
                        pay = new CashPayment();
                        break;
                    case PayMethodType.UnionPay:
                        pay = CreateUnionPay(config, entrance);
                        break;
                    case PayMethodType.ThirdPay:
                        pay = CreateThirdPay(config, entrance);
                        break;
                    case PayMethodType.StoredValueCard:
                        pay = new StoreValueCardPayment();
                        break;
                    case PayMethodType.PrepaidCard:
                        pay = new PrepaidCardPayment();
                        break;
                    case PayMethodType.ShoppingCard:
                        pay = new ShoppingCardPayment();
                        break;
                    case PayMethodType.CommonCoupon:
                        pay = new CommonCouponPaymentV2(config.Code, config.PaymentName, config.PaymentStringId);
                        break;
                    case PayMethodType.PassProduct:
                        pay = new PassPayment(config.Code, config.PaymentName, config.PaymentStringId);
                        break;
                    default:
                        pay = new CustomPayment(config.Code, config.PaymentName, config.PaymentStringId);
                        break;
                }
            }

            // A null result (for example an unknown Union code or an unmatched ObbeVan-mode code)
            // reaches the callers as null, and they drop it from the list.
            if (pay != null)
            {
                // Only BasePayment instances keep the config and entrance; other implementations
                // get the copied fields alone.
                if (pay is BasePayment basePayment)
                {
                    basePayment.PaymentConfig = config;
                    basePayment.Entrance = entrance;
                }
 
                pay.AdditionalRatePrice = config.AdditionalRatePrice;
                pay.AdditionalPromotionRuleUid = config.AdditionalPromotionRuleUid;
                pay.AdditionalPromotionRuleUserId = config.AdditionalPromotionRuleUserId;
                pay.Enable = config.Enable;
                pay.ShowSortNumber = config.SortNumber;
                pay.PayMethodType = config.PayMethodType;
                pay.SurchargeDiscountType = config.SurchargeDiscountType;
            }

            return pay;
        }

        private IPayment CreateUnionPay(PaymentConfig config, PaymentEntrance entrance)
        {
            IPayment pay = null;

            var p = config.POSDeviceConfig;
            {
                // The device type is compared lower-cased, so its letter case does not matter. A
                // config without a device or a type goes straight to the code switch.
                var jicaiDeviceType = p?.GetDeviceType()?.ToLower();
                if (!string.IsNullOrWhiteSpace(jicaiDeviceType))
                {
                    // Only this one device type gives a device-specific class; any other type
                    // falls through to the code switch.
                    if (jicaiDeviceType == "LD_AxPOS_A8S".ToLower())
                    {
                        pay = new LANDIAxPOSA8SPosPayment(PayDeviceType.LandiAxposA8S, config.POSDeviceConfig);
                    }

                    if (pay != null)
                    {
                        return pay;
                    }
                }
            }

            switch (config.Code)
            {
                case (int)PaymentMethodCodes.UnionPayPayMethodCode:
                    pay = new UnionPay();
                    break;
                case (int)PaymentMethodCodes.UnionPayLocalCard:
                    pay = new LocalDevicePay(PayDeviceType.UnionpayPOSTotalFrecardPOS_Card, config.Code, LocalizeExtensions.Localize("Key_银联总公司预付卡", "PeltaLin.PaymentModule", "银联总公司预付卡"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.UnionPayLocalIndustryCard:
                    pay = new LocalDevicePay(PayDeviceType.UnionPayIndustryMemberCard, config.Code, LocalizeExtensions.Localize("Key_银联行业会员卡", "PeltaLin.PaymentModule", "银联行业会员卡"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.UnionPayLocalIndustryIntegralClub:
                    pay = new LocalDevicePay(PayDeviceType.UnionPayIndustryIntegralClub, config.Code, LocalizeExtensions.Localize("Key_银联行业积分通", "PeltaLin.PaymentModule", "银联行业积分通"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.YiLianPayById:
                    pay = new LocalDevicePay(PayDeviceType.YiLianPay, config.Code, LocalizeExtensions.Localize("Key_通联支付", "PeltaLin.PaymentModule", "通联支付"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.JiaLiScanCodePay:
                    pay = new JiaLiPayment(PayDeviceType.JiaLiScanCodePay, config.Code, LocalizeExtensions.Localize("Key_嘉利扫码支付", "PeltaLin.PaymentModule", "嘉利扫码支付"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.JiaLiUnionCodePay:
                    pay = new JiaLiPayment(PayDeviceType.JiaLiUnionCodePay, config.Code, LocalizeExtensions.Localize("Key_银联二维码", "PeltaLin.PaymentModule", "银联二维码"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.SiSiDaSwipeCardPay:
                    pay = new LocalDevicePay(PayDeviceType.LandiSiSiDaSwipeCardPay, config.Code, LocalizeExtensions.Localize("Key_盛思达刷卡", "PeltaLin.PaymentModule", "盛思达刷卡"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.LiZEKeJiCampusCardPay:
                    pay = new LocalDevicePay(PayDeviceType.LiZeKeJiCampusCardPay, config.Code, LocalizeExtensions.Localize("Key_贵州校园一卡通", "PeltaLin.PaymentModule", "贵州校园一卡通"), config.PaymentStringId);
                    break;
                case (int)PaymentMethodCodes.LianDiHeJiPay:
                    pay = new LDE520PosPayment();
                    break;
                case PaymentMethodCodes.FenmeRixCoupon:
                    pay = new FenmeRixCouponPayment();
                    break;
                case -1325:
                case -1326:
                case -1327:
                case -1328:
                case -1329:
                    // These five codes all use the same device class and pass the config's own
                    // name and string id.
                    pay = new LianDiA8PosPayment(PayDeviceType.LianDiA8POS, config.Code, config.PaymentName, config.PaymentStringId);
                    break;
                case PaymentMethodCodes.OkCashierScanCodePay:
                    pay = new OKCashierScanCodePayment(config.Code, config.PaymentName, config.PaymentStringId);
                    break;
                default:
                    // Unknown codes produce null, which the callers drop.
                    pay = null;
                    break;
            }
            return pay;
        }

        private IPayment CreateThirdPay(PaymentConfig config, PaymentEntrance entrance)
        {
            IPayment pay = null;
            // The third-pay mode picks the class. Java-backed variants are chosen when the user
            // config EnableJavaPayment equals 1.
            if (config.ThirdPayMode == ThirdPayMode.PeltaLinObbeVanQuanCode)
            {
                // In this mode, a code other than ObbeVan or MeiTuan leaves pay null.
                if (config.Code == PaymentMethodCodes.ObbeVanPayMethodCode)
                {
                    pay = new ObbeVanMaiDanPayment(config.Code, config.PaymentName, config.PaymentStringId);
                }
                else if (config.Code == PaymentMethodCodes.MeiTuanPayMethodCode)
                {
                    pay = new MeiTuanMaiDanPayment(config.Code, config.PaymentName, config.PaymentStringId);
                }
            }
            else if (config.ThirdPayMode == ThirdPayMode.CustomerScanCode)
            {
                if (userConfigRepository.EqualsValue(UserConfigKeys.EnableJavaPayment, "1"))
                {
                    pay = new JavaThirdPayCustomerScanCode(config.Code, config.PaymentName, config.PaymentStringId);
                }
                else
                {
                    pay = new ThirdPayCustomerScanCode(config.Code, config.PaymentName, config.PaymentStringId);
                }
            }
            else if (config.ThirdPayMode == ThirdPayMode.PosScanCode)
            {
                // Credit and charge-balance codes get their own classes before the Java check, so
                // the Java setting does not affect them.
                if (config.Code == PaymentMethodCodes.CreditPayMethodCode)
                {
                    pay = new CreditPayment(config.Code, config.PaymentName, config.PaymentStringId);
                }
                else if (config.Code == PaymentMethodCodes.ChargeBalancePayMethodCode)
                {
                    pay = new ChargeBalancePayment(config.Code, config.PaymentName, config.PaymentStringId);
                }
                else if (userConfigRepository.EqualsValue(UserConfigKeys.EnableJavaPayment, "1"))
                {
                    pay = new JavaThirdPayPosScanCode(config.Code, config.PaymentName, config.PaymentStringId);
                }
                else
                {
                    pay = new ThirdPayPosScanCode(config.Code, config.PaymentName, config.PaymentStringId);
                    // ForRecharging is set only on the non-Java pos-scan class and only for these
                    // entrances.
                    switch (entrance)
                    {
                        case PaymentEntrance.TableIndex:
                        case PaymentEntrance.InfoIndex:
                        case PaymentEntrance.GridIndex:
                        case PaymentEntrance.DeliverySaleIndex:
                        case PaymentEntrance.SAASWechatOrder:
                        case PaymentEntrance.SAASSDImmediatePayment:
                            (pay as ThirdPayPosScanCode).ForRecharging = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (config.ThirdPayMode == ThirdPayMode.FacePay)
            {
                pay = new JavaThirdPayFacePay(config.Code, config.PaymentName, config.PaymentStringId);
            }
            else if (config.ThirdPayMode == ThirdPayMode.CardPay)
            {
                pay = new ThirdPayMultipleCardPayment(config.Code, config.PaymentName, config.PaymentStringId);
            }
            else
            {
                // Modes not matched above become a RecordPayment.
                pay = new RecordPayment(config.Code, config.PaymentName, config.PaymentStringId);
                pay.PayMethodType = PayMethodType.UnionPay;
            }
            return pay;
        }

        /// <summary>
        /// 通过第三方支付通道集合获取聚合支付的支付宝，微信，银联默认的通道配置
        /// </summary>
        /// <param name="payments">支付渠道</param>
        /// <param name="alipayChannel">支付宝默认通道</param>
        /// <param name="wechatChannel">微信默认通道</param>
        /// <param name="unionpayChannel">银联默认通道</param>
        private void GetAggregatePaymentChannelDefault(IEnumerable<IPayment> payments, out int alipayChannel, out int wechatChannel, out int unionpayChannel)
        {

            // Only third pays in pos-scan mode with a nonzero channel take part.
            var thridPays = payments.Where(o => o.PayMethodType == PayMethodType.ThirdPay && o.PaymentConfig != null && o.PaymentConfig.ThirdPayMode == ThirdPayMode.PosScanCode && (int)o.PaymentConfig.ThirdPayChannel != 0).ToList();
            int wechatPayCode = 13;
            int alipayPayCode = 11;
            int unionPayCode = 86;

            // Each out value starts at its fixed default code and is replaced only when that code
            // is absent from the candidates.
            wechatChannel = wechatPayCode;
            alipayChannel = alipayPayCode;
            unionpayChannel = unionPayCode;

            // The highest-coded Anypay payment is the fallback for every channel that has no
            // dedicated candidate.
            var all = thridPays.Where(o => o.PaymentConfig.ThirdPayChannel == PayChannel.Anypay).OrderByDescending(o => o.GetPaymentCode()).FirstOrDefault();
            if (!thridPays.Any(o => o.GetPaymentCode() == wechatPayCode))
            {
                // Example: if code 13 is absent and the Wxpay candidates have codes 40 and 55,
                // wechatChannel becomes 55. With no Wxpay candidate but an Anypay one coded 70, it
                // becomes 70. With neither, it stays 13.
                var wechat = thridPays.Where(o => o.PaymentConfig.ThirdPayChannel == PayChannel.Wxpay).OrderByDescending(o => o.GetPaymentCode()).FirstOrDefault();
                if (wechat != null)
                {
                    wechatChannel = wechat.GetPaymentCode();
                }
                else if (all != null)
                {
                    wechatChannel = all.GetPaymentCode();
                }
            }
            if (!thridPays.Any(o => o.GetPaymentCode() == alipayPayCode))
            {
                var ali = thridPays.Where(o => o.PaymentConfig.ThirdPayChannel == PayChannel.Alipay).OrderByDescending(o => o.GetPaymentCode()).FirstOrDefault();
                if (ali != null)
                {
                    alipayChannel = ali.GetPaymentCode();
                }
                else if (all != null)
                {
                    alipayChannel = all.GetPaymentCode();
                }
            }
            if (!thridPays.Any(o => o.GetPaymentCode() == unionPayCode))
            {
                var union = thridPays.Where(o => o.PaymentConfig.ThirdPayChannel == PayChannel.Unpay).OrderByDescending(o => o.GetPaymentCode()).FirstOrDefault();
                if (union != null)
                {
                    unionpayChannel = union.GetPaymentCode();
                }
                else if (all != null)
                {
                    unionpayChannel = all.GetPaymentCode();
                }
            }
        }

        

        public PaymethodMergeSetting GetThirdPaymentMergeSetting(IEnumerable<IPayment> payments, bool withDefault)
        {
            int alipayChannel = 0;
            int wechatChannel = 0;
            int unionpayChannel = 0;
            // With withDefault false, all three channels reach the repository as 0; otherwise they
            // come from GetAggregatePaymentChannelDefault.
            if (withDefault)
            {
                GetAggregatePaymentChannelDefault(payments, out wechatChannel, out alipayChannel, out unionpayChannel);
            }
            return paymentRepository.GetThirdPaymentMergeSetting(alipayChannel, wechatChannel, unionpayChannel);
        }

        public IEnumerable<IPayment> BuildPaymentPackage(IEnumerable<IPayment> payments, IEnumerable<PaymentPackageType> packageTypes)
        {
            // No customizer is given, so no entrance is needed.
            return BuildPaymentPackage(payments, packageTypes, null, null);
        }

        /// <summary>
        /// A customizer may first replace the input list, and it then requires an entrance; a null
        /// entrance throws ArgumentException. The result is a new list holding every input payment
        /// followed by any packages, and the packaged payments stay in the list beside their
        /// package.
        /// </summary>
        public IEnumerable<IPayment> BuildPaymentPackage(IEnumerable<IPayment> payments, IEnumerable<PaymentPackageType> packageTypes, INewPayPackageCustomable packageCustomable, PaymentEntrance? paymentEntrance)
        {
            if (packageCustomable != null)
            {
                if (paymentEntrance == null)
                {
                    throw new ArgumentException();
                }
                payments = packageCustomable.BuildPaymentPackage(paymentEntrance.Value, payments, packageTypes);
            }

            List<IPayment> allPayments = new List<IPayment>(payments);
            foreach (var packageType in packageTypes)
            {
                switch (packageType)
                {
                    case PaymentPackageType.CustomerAmount:
                        {
                            CustomerAmountPaymentPackage package = new CustomerAmountPaymentPackage();

                            // Payments with codes 2 and 19 form the customer-amount package, which
                            // is added even when none of them match.
                            var paymentCodes = new[] { 2, 19 };

                            var packagePayments = allPayments.Where(o => paymentCodes.Any(p => p == o.GetPaymentCode())).ToList();
                            InitPaymentPackage(allPayments, packagePayments, package);
                            break;
                        }
                    case PaymentPackageType.Aggregate:
                        {
                            // Reads the merge setting without default channels.
                            var newThirdPartyChannelPaymethod = this.GetThirdPaymentMergeSetting(payments, false);
                            // Aggregation proceeds unless all three merged codes are equal.
                            if (newThirdPartyChannelPaymethod.unionpayMethodCode != newThirdPartyChannelPaymethod.wxpayMethodCode
                                || newThirdPartyChannelPaymethod.wxpayMethodCode != newThirdPartyChannelPaymethod.alipayPayMethodCode)
                            {
                                IThridPayChannelWapper tpw;
                                var thirdPayService = ThirdPayServicesFactory.Create();
                                List<IThridPayChannelWapper> tpws = new List<IThridPayChannelWapper>();
                                foreach (var pay in allPayments)
                                {
                                    // Each payment is offered to the third-pay service, which
                                    // reports through tpw whether it joins the aggregate and how.
                                    if (thirdPayService.CheckInAggregatePayment(
                                          newThirdPartyChannelPaymethod,
                                           pay,
                                          out tpw))
                                    {
                                        tpws.Add(tpw);
                                    }
                                }
                                // At least two members are needed. They are ordered by the wrapper
                                // type's own comparison before their payments are extracted.
                                if (tpws.Count > 1)
                                {
                                    tpws = tpws.OrderBy(o => o).ToList();
                                    var packagePayments = tpws.Select(o => o.GetPayment()).ToList();
                                    AggregatePaymentPackage package;
                                    // Any face-pay member switches to the package class that
                                    // combines scan-code and face pay.
                                    if (tpws.Any(o => o.IsFaceChannel()))
                                    {
                                        package = new ScanCodeAndFacePayAggregatePaymentPackage(newThirdPartyChannelPaymethod, tpws);
                                    }
                                    else
                                    {
                                        package = new AggregatePaymentPackage(newThirdPartyChannelPaymethod, tpws);
                                    }
                                    InitPaymentPackage(allPayments, packagePayments, package);
                                }
                            }
                            break;
                        }
                }
            }
            return allPayments;
        }

        /// <summary>
        /// Sets the package's members and appends the package at the end of the list; the members
        /// are not removed.
        /// </summary>
        private void InitPaymentPackage(List<IPayment> allPayments, List<IPayment> packagePayments, IPaymentPackage package)
        {
            package.SetCurrentPackagePayment(packagePayments);
            allPayments.Add(package);
        }

        /// <summary>
        /// 获取优惠券支付方式
        /// </summary>
        /// <param name="entrance"></param>
        /// <returns></returns>
        public IPayment GetPeltaLinPayCouponPackage(PaymentEntrance entrance)
        {
            // Uses the same customizer lookup as GetPayments. A config with only
            // IsPeltaLinCouponPay set lets the customizer supply its own coupon package.
            INewPayCustomable payCustomable = InstanceFactory.GetObject<INewPayCustomable>(entrance.ToString(), true) ?? InstanceFactory.GetObject<INewPayCustomable>(null, true);
            if (payCustomable != null)
            {
                var pay = payCustomable.CreateByConfig(new PaymentConfig
                {
                    IsPeltaLinCouponPay = true
                });

                if (pay != null)
                {
                    return pay;
                }
            }

            // Used when there is no customizer or it returns null.
            return new PeltaLinPayCouponPackage();
        }

        public List<POSDeviceConfig> GetPOSDeviceConfigs()
        {
           // A null result from the repository yields an empty list. Only rows with Enable equal
           // to 1 are mapped.
           return paymentRepository.GetNewThirdPartyDrivePayConfigs()?.Where(o => o.Enable == 1).Select(o => new POSDeviceConfig()
            {
                userId = o.UserId,
                deviceId = o.DeviceId,
                nameEn = o.NameEN,
                clientShowName = o.ClientShowName,
                payMethod = o.Paymethod,
                payMethodCode = o.PaymethodCode,
                enable = o.Enable,
                payConfig = o.PayConfig,
                clientType = o.ClientType
            }).ToList() ?? new List<POSDeviceConfig>();
        }

        /// <summary>
        /// 更新本地支付设备数据 通过PayMethodDriveConfigs表
        /// </summary>
        internal void UpdateLocalPOSDeviceConfigs()
        {
            // Resolves a fresh repository here instead of using the paymentRepository field.
            IPaymentRepository dbRepository = ObjectsContainer.GetObject<IPaymentRepository>();

            List<POSDeviceConfig> oriData = new List<POSDeviceConfig>();
            string errMsg = string.Empty;

            Delegate ex = null;
            // Polls the remote device configuration. Only a Success status changes the local
            // table.
            var FP = this.DoNewJavaPaymentRequest<BaseApiModel, ApiResult<List<POSDeviceConfig>>>("/peltalin-pay/device/pollConfig", new BaseApiModel(), 5000, ref ex);
            if (FP?.Status == ResponseStatus.Success)
            {
                oriData = FP?.Result ?? new List<POSDeviceConfig>();

                //重置表数据
                dbRepository.RemoveAllNewThirdPartyDrivePayConfigs();

                // The table was already cleared at this point, so a successful poll with no rows
                // leaves it empty.
                if (oriData.Any())
                {
                    List<POSDeviceConfig> queryResult = new List<POSDeviceConfig>();
                    // Rows are grouped by pay method code, and one row is chosen per code.
                    // Example: for a code with rows for devices A and DEFAULT_DEVICE_NO, device A
                    // gets its own row and any other device gets the default row. A code with
                    // neither is not stored.
                    foreach (var group in oriData.GroupBy(o => o.payMethodCode).ToList())
                    {
                        //设备ID和支付方式ID优先级大于服务器默认下传的配置
                        var m = group.FirstOrDefault(o => o.deviceId == PosClientContext.DeviceId);

                        //设备ID为“DEFAULT_DEVICE_NO”代表该设置默认生效
                        if (m == null)
                        {
                            // The default marker is matched after trimming and without regard to
                            // case.
                            m = group.FirstOrDefault(o => o.deviceId?.Trim()?.ToLower() == "DEFAULT_DEVICE_NO".ToLower());
                        }

                        if (m != null)
                        {
                            queryResult.Add(m);
                        }
                    }

                    if (queryResult.Any())
                    {
                        var result = queryResult.Select(o => new NewThirdPartyDrivePayConfig()
                        {
                            UserId = o.userId,
                            DeviceId = o.deviceId,
                            NameEN = o.nameEn,
                            ClientShowName = o.clientShowName,
                            Paymethod = o.payMethod,
                            PaymethodCode = o.payMethodCode,
                            Enable = o.enable,
                            PayConfig = o.payConfig,
                            ClientType = o.clientType
                        });
                        // Only the chosen rows are written, one per pay method code.
                        dbRepository.AddOrUpdateNewThirdPartyDrivePayConfigs(result);
                    }
                }
            }
            else
            {
                // On failure the message is logged without waiting, and the stored table is left
                // as it was.
                errMsg = FP?.GetMessage() ?? string.Empty;
                LoggerFactory.GetLogger().ErrorAsync(string.Format("获取支付设备配置失败!{0}", errMsg));
                oriData = new List<POSDeviceConfig>();
            }
        }
    }
}
