using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The quick payment buttons of the selling page (held in no part; written from its callers
    /// QuickPaymentPanelView and QuickPaymentSettingsViewModel). The cashier's choice is kept in the
    /// till's user setting QuickPayments as a JSON list of entries: a pay method code, or
    /// "|CustomCouponInfo|" followed by a custom coupon code.
    /// </summary>
    public class QuickPaymentService
    {
        public const string CustomCouponInfoPrefix = "|CustomCouponInfo|";

        private static IUserConfigRepository UserConfig => ObjectsContainer.GetObject<IUserConfigRepository>();

        /// <summary>The chosen entries in their order (empty when none were chosen).</summary>
        public IEnumerable<string> GetSelectedFastOperateItems()
        {
            var value = UserConfig?.GetValue(UserConfigKeys.QuickPayments, string.Empty);
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<string>();
            }
            try
            {
                return JsonConvert.DeserializeObject<List<string>>(value) ?? new List<string>();
            }
            catch (JsonException)
            {
                return new List<string>();
            }
        }

        public bool SaveSelectedFastOperateItems(IEnumerable<string> items)
        {
            return UserConfig?.Save(UserConfigKeys.QuickPayments, JsonConvert.SerializeObject((items ?? Enumerable.Empty<string>()).ToList())) == true;
        }

        /// <summary>The till's pay methods of the selling page.</summary>
        public IEnumerable<IPayment> GetAllPayments()
        {
            return new PaymentServices().GetPayments(PaymentEntrance.Default) ?? Enumerable.Empty<IPayment>();
        }

        /// <summary>The custom code coupons of the given codes (none asked: none looked up).</summary>
        public IEnumerable<PromotionCoupon> GetSelectedCoupons(params string[] customCodes)
        {
            if (customCodes == null || customCodes.Length == 0)
            {
                return new List<PromotionCoupon>();
            }
            return ObjectsContainer.GetObject<ICouponRepository>()?.GetCustomCodeCouponsWithCustomCodes(customCodes) ?? new List<PromotionCoupon>();
        }
    }
}
