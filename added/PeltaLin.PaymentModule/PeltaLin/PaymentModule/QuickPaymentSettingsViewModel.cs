/*
 * Builds the quick payment items once, in the constructor, from the service. Kept entries come
 * first, in their kept order and ticked, and every remaining pay method follows unticked. An
 * item's Key is in the same string form that Create parses, so the entries Save writes back can be
 * rebuilt by the next construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Choosing the quick payment buttons (held in no part; written from its callers
    /// QuickPaymentSettingsPage and QuickPaymentPanelView): every pay method and chosen custom coupon as
    /// an item the cashier ticks; SaveCommand keeps the ticked ones in their order.
    /// </summary>
    public class QuickPaymentSettingsViewModel : Bindable
    {
        private readonly QuickPaymentService _service;

        public QuickPaymentSettingsViewModel() : this(new QuickPaymentService())
        {
        }

        public QuickPaymentSettingsViewModel(QuickPaymentService service)
        {
            _service = service;
            // Materialized once because it is enumerated twice: once for coupon codes and once for
            // items.
            var selected = _service.GetSelectedFastOperateItems().ToList();
            var payments = _service.GetAllPayments();
            // Only coupons that were already chosen are fetched, so a custom coupon that was never
            // kept does not appear here to be ticked.
            var couponCodes = selected.Where(o => o.StartsWith(QuickPaymentService.CustomCouponInfoPrefix)).Select(o => o.Substring(QuickPaymentService.CustomCouponInfoPrefix.Length)).ToArray();
            var coupons = _service.GetSelectedCoupons(couponCodes);
            var items = new List<FastOperateItem>();
            // Example: entries "3", prefix+"A1" and "99", with pay methods 3 and 5. This gives pay
            // method 3 ticked, then coupon A1 ticked if it is found; "99" is dropped as unknown,
            // and pay method 5 is appended unticked.
            foreach (var entry in selected)
            {
                var item = FastOperateItem.Create(entry, payments, coupons);
                if (item != null)
                {
                    item.IsSelected = true;
                    items.Add(item);
                }
            }
            foreach (var payment in payments)
            {
                // Pay methods already added from kept entries are matched by code and skipped, so
                // none is appended twice.
                if (!items.OfType<PayMethodInfo>().Any(o => o.Code == payment.GetPaymentCode()))
                {
                    items.Add(new PayMethodInfo(payment.GetPaymentCode(), payment.PaymentName));
                }
            }
            Items = new ObservableCollection<FastOperateItem>(items);
            SaveCommand = new ActionCommand(() => Save());
        }

        public ObservableCollection<FastOperateItem> Items { get; }

        public ICommand SaveCommand { get; }

        public bool Save()
        {
            // Keys are saved in the current list order, so reordering Items changes the saved
            // order. The service's result is returned here, but SaveCommand ignores it.
            return _service.SaveSelectedFastOperateItems(Items.Where(o => o.IsSelected).Select(o => o.Key));
        }

        /// <summary>One quick button: a pay method or a custom coupon.</summary>
        public abstract class FastOperateItem : Bindable
        {
            private bool _isSelected;

            public string Name { get; protected set; }

            /// <summary>The hotkey of the button (by its place in the chosen list).</summary>
            public HotKeyActionType ActionType { get; set; }

            public bool IsSelected
            {
                get { return _isSelected; }
                set { _isSelected = value; RaiseNotifyPropertyChanged(nameof(IsSelected)); }
            }

            /// <summary>The entry kept in the setting.</summary>
            public abstract string Key { get; }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>The item of a kept entry; null when its pay method or coupon is no longer there.</summary>
            public static FastOperateItem Create(string entry, IEnumerable<IPayment> payments, IEnumerable<PromotionCoupon> customCoupons)
            {
                if (string.IsNullOrEmpty(entry))
                {
                    return null;
                }
                if (entry.StartsWith(QuickPaymentService.CustomCouponInfoPrefix))
                {
                    var code = entry.Substring(QuickPaymentService.CustomCouponInfoPrefix.Length);
                    // The coupon lookup matches customCode exactly. Null lists give a null item
                    // instead of throwing.
                    var coupon = customCoupons?.FirstOrDefault(o => o.customCode == code);
                    return coupon == null ? null : new CustomCouponInfo(code, coupon.Name);
                }
                int payCode;
                // Any entry without the prefix must be an integer pay code; "03" parses to 3 and
                // is saved back as "3".
                if (!int.TryParse(entry, out payCode))
                {
                    return null;
                }
                var payment = payments?.FirstOrDefault(o => o.GetPaymentCode() == payCode);
                return payment == null ? null : new PayMethodInfo(payCode, payment.PaymentName);
            }
        }

        public class PayMethodInfo : FastOperateItem
        {
            public PayMethodInfo(int code, string name)
            {
                Code = code;
                Name = name;
            }

            public int Code { get; }

            /// <summary>
            /// Plain code digits, the form Create parses back.
            /// </summary>
            public override string Key => Code.ToString();
        }

        public class CustomCouponInfo : FastOperateItem
        {
            public CustomCouponInfo(string code, string name)
            {
                Code = code;
                Name = name;
            }

            public string Code { get; }

            /// <summary>
            /// The prefix plus the code, matching the prefix check in Create.
            /// </summary>
            public override string Key => QuickPaymentService.CustomCouponInfoPrefix + Code;
        }
    }
}
