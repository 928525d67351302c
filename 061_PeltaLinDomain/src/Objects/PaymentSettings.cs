/*
 * Holds payment screen settings as flat properties and offers AreEqual, a value-by-value
 * comparison of two instances. AreEqual handles the reference and null cases first. It then
 * compares the CustomOrderDiscountRates sets as sets. Last, it uses reflection to compare every
 * public instance property whose type is a value type or string. Other reference-typed properties,
 * including the rates set, are skipped by that loop, so the set needs its own comparison. Enums
 * and nullable properties count as value types and are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaLin.Domain.Objects
{
    public class PaymentSettings
    {
        public static bool AreEqual(PaymentSettings oldSettings, PaymentSettings newSettings)
        {
            if (object.ReferenceEquals(oldSettings, newSettings))
            {
                return true;
            }
            else if (oldSettings == null && newSettings == null)
            {
                return true;
            }
            else if (oldSettings == null && newSettings != null)
            {
                return false;
            }
            else if (oldSettings != null && newSettings == null)
            {
                return false;
            }
            else
            {
                // Both arguments are modified here: a null rates set is replaced by an empty
                // HashSet. So null and empty compare equal, and callers find an empty set
                // afterwards.
                oldSettings.CustomOrderDiscountRates = oldSettings.CustomOrderDiscountRates ?? new HashSet<decimal>();
                newSettings.CustomOrderDiscountRates = newSettings.CustomOrderDiscountRates ?? new HashSet<decimal>();

                if (oldSettings.CustomOrderDiscountRates != null)
                {
                    // Sets of different sizes can never match, so this returns early.
                    if (oldSettings.CustomOrderDiscountRates.Count != newSettings.CustomOrderDiscountRates.Count)
                    {
                        return false;
                    }

                    // The element check is skipped when both sets are empty or both settings share
                    // one set instance.
                    if (oldSettings.CustomOrderDiscountRates.Any() && !object.ReferenceEquals(oldSettings.CustomOrderDiscountRates, newSettings.CustomOrderDiscountRates))
                    {
                        // Each side must contain every element of the other, so order does not
                        // matter: {0.9, 0.8} equals {0.8, 0.9}, but {0.9, 0.8} does not equal
                        // {0.9, 0.7}. Decimal equality ignores scale, so 0.9 and 0.90 match.
                        if (!oldSettings.CustomOrderDiscountRates.All(newSettings.CustomOrderDiscountRates.Contains)
                             || !newSettings.CustomOrderDiscountRates.All(oldSettings.CustomOrderDiscountRates.Contains))
                        {
                            return false;
                        }
                    }
                }

                Type type = typeof(PaymentSettings);
                // The static AreEqual method is not a property, so only instance settings are
                // collected.
                var proes = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

                foreach (var pro in proes)
                {
                    // HashSet and other reference types fail this test; nullable types such as
                    // int? and decimal? pass it, because Nullable is a struct.
                    if (pro.PropertyType.IsValueType || pro.PropertyType.Equals(typeof(string)))
                    {
                        object oldValue = pro.GetValue(oldSettings, null);
                        object newValue = pro.GetValue(newSettings, null);

                        // GetValue boxes a nullable with no value as null. Comparing null with 100
                        // for LargestDenominationCurrency takes the else branch, where
                        // 100.Equals(null) is false, so the result is false. Two nulls fall
                        // through as equal.
                        if (oldValue != null)
                        {
                            // Boxed Equals compares by value. For strings it is ordinal and
                            // case-sensitive, so "Brand" and "brand" differ.
                            if (!oldValue.Equals(newValue))
                            {
                                return false;
                            }
                        }
                        else if (newValue != null)
                        {
                            if (!newValue.Equals(oldValue))
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }

        public bool IsDisplayBrandBoxEnabled { get; set; }

        public bool IsDisplayBrandSettingContent { get; set; }

        public bool IsAutoGenerateBrandEnabled { get; set; }

        public string BrandPrefix { get; set; }

        public string BrandMinValue { get; set; }

        public string BrandMaxValue { get; set; }

        public bool ShowDine
        {
            get;
            set;
        }

        public bool ShowTakeOut
        {
            get;
            set;
        }

        public bool ShowDelivery
        {
            get;
            set;
        }

        public bool ShowGroupMeal
        {
            get;
            set;
        }


        public bool ShowCustomerInfo
        {
            get;
            set;
        }

        public bool ShowGuiderInfo
        {
            get;
            set;
        }

        public bool ShowOrderTag
        {
            get;
            set;
        }

        public bool ShowOrderRemark
        {
            get;
            set;
        }

        /// <summary>
        /// Enum-typed, so AreEqual's reflection loop compares it.
        /// </summary>
        public PrintTicketMode CurrentPrintTicketMode { get; set; }

        public ScanCodeMachineTypes CurrentScanCodeMachineType { get; set; }

        public bool IsDisplayFeedbackQRCodeOnTicketEnabled { get; set; }

        public bool IsTicketPrintInvoiceQRCodeEnable { get; set; }

        /// <summary>
        /// Skipped by the reflection loop; AreEqual compares it separately as a set.
        /// </summary>
        public HashSet<decimal> CustomOrderDiscountRates { get; set; }

        public bool IsRemindToSelectGuiderEnabled { get; set; }

        public bool IsNotInputAmountOnCashEnabled { get; set; }

        public bool EnableNotAutoInputAmount { get; set; }

        public bool SyncSubmitCustomerOrderEnable { get; set; }

        public bool IsKeyboardEnabled { get; set; }

        /// <summary>
        /// 目前主要用来表示其是不是以餐台为主的视图
        /// </summary>
        public PaymentUIModes PaymentUIMode { get; set; }

        /// <summary>
        /// 门店积分小票选项不显示积分
        /// </summary>
        public bool IsOptionOfNoPointsForTicketEnabled { get; set; }

        public int? DefaultSelectPaymentMethodCode { get; set; }

        /// <summary>
        /// 是否使用默认选择的支付方式
        /// 如果有默认选择的支付方式，优先使用该支付方式进行支付
        /// </summary>
        public bool UseDefaultSelectPaymentMethodFirst { get; set; }

        public bool IsCaculateServiceFeeWhenPayingEnabled { get; set; }

        /// <summary>
        /// A nullable decimal, so null and any number count as different in AreEqual.
        /// </summary>
        public decimal? LargestDenominationCurrency { get; set; }

        public bool IsFastPayByCashEnabled { get; set; }

        public bool RemindAvailableCouponOnQuickCashier { get; set; }

        public bool ShowCustomerCouponView { get; set; }

        public bool OrderDiscountFreeAll { set; get; }

        public string AlipayTouchDeviceSn { get; set; }

        /// <summary>
        /// 优惠劵详情的窗口样式
        /// </summary>
        public string PaymentDiscountDetailViewType { get; set; }

        public bool IsSetNumberOfDinersEnabled { get; set; }

        public bool ShowWipeZeroButton { get; set; }

        public bool IsTicketPrintMailTheQRCodeEnable { get; set; }
    }
}
