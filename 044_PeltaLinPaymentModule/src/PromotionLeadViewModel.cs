/*
 * Lets the user switch optional promotion rules on and off during payment. Each
 * PromotionOptionItemViewModel wraps one rule wrapper and shows its name, discount, enabled state
 * and selection. PromotionOptionsViewModel sends the wrappers to the context's
 * SetEffectDiscountRules and rebuilds the whole item list from the rules the context returns, so
 * item instances are replaced after every successful apply. A toggle or a page close applies with
 * changed set to false; OnConfirm applies with changed set to true. OnClosePage restores each
 * rule's original selection.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    public class PromotionOptionItemViewModel : Bindable
    {
        private string _name;
        private decimal _discountAmount;
        private bool _isSelected;
        private bool _isEnabled;
        private PromotionExpectedItemWrapper _currentPromotionExpectedItem;


        /// <summary>
        /// Copies the display values once. Later changes to the wrapper are not reflected unless
        /// the owner rebuilds the items.
        /// </summary>
        internal PromotionOptionItemViewModel(PromotionOptionsViewModel promotionLeadViewModel, PromotionExpectedItemWrapper ruleItem)
        {
            PromotionOptionsViewModel = promotionLeadViewModel;
            Name = ruleItem.Name;
            IsSelected = ruleItem.Selected;
            IsEnabled = ruleItem.Enable;
            DiscountAmount = ruleItem.DiscountAmount;
            _currentPromotionExpectedItem = ruleItem;
        }

        public PromotionOptionsViewModel PromotionOptionsViewModel { get; }

        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                RaiseNotifyPropertyChanged(nameof(Name));
            }
        }


        public decimal DiscountAmount
        {
            get { return _discountAmount; }
            private set
            {
                _discountAmount = value;
                RaiseNotifyPropertyChanged(nameof(DiscountAmount));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Each read returns a new command. Executing it collects the wrappers of all options with
        /// their current selection and applies them with changed set to false; on success the owner
        /// rebuilds its items, so this item is replaced by a new one.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // There is nothing to apply without an owner or its option list.
                    if (PromotionOptionsViewModel == null || PromotionOptionsViewModel.PromotionOptions == null)
                        return;

                    var newPromotionExpectedItemWrappers = PromotionOptionsViewModel.PromotionOptions.Select(o => o.GetPromotionExpectedItemWrapper()).ToList();
                    _currentPromotionExpectedItem.Selected = IsSelected;
                    PromotionOptionsViewModel.SetEffectDiscountRules(newPromotionExpectedItemWrappers, false);
                });
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            private set
            {
                _isEnabled = value;
                RaiseNotifyPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Changes the shared wrapper in place and returns that same instance, not a copy. With
        /// reset set, the selection goes back to OriginalSelected; otherwise it takes the item's
        /// current IsSelected.
        /// </summary>
        internal PromotionExpectedItemWrapper GetPromotionExpectedItemWrapper(bool reset = false)
        {
            if (reset)
            {
                _currentPromotionExpectedItem.Selected = _currentPromotionExpectedItem.OriginalSelected;
            }
            else
            {
                _currentPromotionExpectedItem.Selected = IsSelected;
            }

            return _currentPromotionExpectedItem;
        }
    }

    public class PromotionOptionsViewModel : OrderOperateViewModel
    {
        private ObservableCollection<PromotionOptionItemViewModel> _promotionOptions;
        private string _discountDetailDescription;

        public PromotionOptionsViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
             : base(paymentPageViewModel, context)
        {
            Caption = LocalizeExtensions.Localize("促销可选");
            _promotionOptions = new ObservableCollection<PromotionOptionItemViewModel>();
            PromotionOptions = new ReadOnlyObservableCollection<PromotionOptionItemViewModel>(_promotionOptions);
        }

        public ReadOnlyObservableCollection<PromotionOptionItemViewModel> PromotionOptions { get; }


        public string DiscountDetailDescription
        {
            get { return _discountDetailDescription; }
            private set
            {
                _discountDetailDescription = value;
                RaiseNotifyPropertyChanged(nameof(DiscountDetailDescription));
            }
        }

        /// <summary>
        /// Loads the context's current rules and lets the operation open only when at least one
        /// option exists.
        /// </summary>
        protected override bool OnSelect()
        {
            LoadPromotionOptions(Context.GetEffectDiscountRules());

            var result = PromotionOptions != null && PromotionOptions.Any();
            if (result)
                return true;

            return false;
        }

        protected override bool OnConfirm()
        {
            // While the optimal coupon combination is in use, it shows a message and returns true
            // without applying any selections.
            if (Context.IsUseOptimalCombineCoupon())
            {
                Controller.ShowMessage(LocalizeExtensions.Localize("优惠券最佳优惠组合已生效，无法使用[整单折扣]-[促销]相关操作,请取消[优惠券]-[一键使用]再重试！"));
                return true;
            }

            // changed is true only on this confirm path.
            var newPromotionExpectedItemWrappers = _promotionOptions.Select(o => o.GetPromotionExpectedItemWrapper()).ToList();
            if (!SetEffectDiscountRules(newPromotionExpectedItemWrappers, true))
                return false;

            return true;
        }

        /// <summary>
        /// Resets every wrapper to its original selection and applies that state. The result of the
        /// apply is ignored, and closing always succeeds.
        /// </summary>
        protected override bool OnClosePage()
        {
            var newPromotionExpectedItemWrappers = PromotionOptions.Select(o => o.GetPromotionExpectedItemWrapper(reset: true)).ToList();
            SetEffectDiscountRules(newPromotionExpectedItemWrappers, false);
            return true;
        }

        /// <summary>
        /// On success, replaces the items with the rules the context returned; a null result clears
        /// the list. On failure, it shows the error and leaves the current items unchanged.
        /// </summary>
        internal bool SetEffectDiscountRules(IEnumerable<PromotionExpectedItemWrapper> discounts, bool changed)
        {
            string errorMessage;
            IEnumerable<PromotionExpectedItemWrapper> newDiscounts;
            if (Context.SetEffectDiscountRules(discounts, changed, out newDiscounts, out errorMessage))
            {
                var newRules = newDiscounts?.ToList();
                if (newRules == null)
                    newRules = new List<PromotionExpectedItemWrapper>();

                LoadPromotionOptions(newRules);

                return true;
            }
            else
            {
                Controller.ShowMessage(errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the items from scratch. It totals the discounts of the selected items,
        /// subtracts the coupon discount already used, and sets the result to 0 if it is negative.
        /// For example, selected discounts of 30 and 20 with 60 of coupon discount give 50 − 60 =
        /// −10, so 0 is shown.
        /// </summary>
        private void LoadPromotionOptions(IEnumerable<PromotionExpectedItemWrapper> promotionExpectedItemWrappers)
        {
            // A null input is treated as no rules, which empties the list.
            if (promotionExpectedItemWrappers == null)
                promotionExpectedItemWrappers = new PromotionExpectedItemWrapper[0];

            _promotionOptions.Clear();
            int selectedCount = 0;
            decimal discountAmount = 0;
            foreach (var promotionExpectedItemWrapper in promotionExpectedItemWrappers)
            {
                var itemViewModel= new PromotionOptionItemViewModel(this, promotionExpectedItemWrapper);
                _promotionOptions.Add(itemViewModel);
                if (itemViewModel.IsSelected)
                {
                    discountAmount += itemViewModel.DiscountAmount;
                    selectedCount++;
                }
            }

            var discountReal = discountAmount - Context.UsedCouponDiscountMoney;
            if (discountReal < 0)
                discountReal = 0;
            if (selectedCount > 0)
            {
                // When coupons are in use, the wording states that the amount excludes card and
                // coupon discounts.
                if (Context.UseCouponCount > 0)
                    DiscountDetailDescription = string.Format(LocalizeExtensions.Localize("共{0}项(金额排除卡券优惠)"), selectedCount);
                else
                    DiscountDetailDescription = string.Format(LocalizeExtensions.Localize("共{0}项促销"), selectedCount);
                // The localized format begins with a line break, so the total appears on a second
                // line.
                DiscountDetailDescription += string.Format(LocalizeExtensions.Localize("\n共折扣 {0}"), discountReal);
            }
            else
                DiscountDetailDescription = "";
        }

        /// <summary>
        /// Reloads from the context without applying anything, for use after the context changes
        /// elsewhere.
        /// </summary>
        public void Refresh()
        {
            LoadPromotionOptions(Context.GetEffectDiscountRules());
        }
    }
}
