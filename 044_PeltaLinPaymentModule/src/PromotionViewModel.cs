/*
 * Builds the discount panel's list of promotion rules that the payment context reports as
 * effective, and submits the user's choices back to that context. Each rule with a nonzero
 * discount is wrapped in a PromotionItemViewModel. Toggling an item writes straight into the
 * wrapped rule and triggers a recount of the selected count, total, deduction and description
 * text. Confirm sends the toggled rules, unselect clears every flag, and closing the page restores
 * each rule's OriginalSelected. After the context accepts a change, the list is rebuilt from the
 * rules it returns. Whenever at least one item is loaded, the panel adds itself once to
 * PaymentPageViewModel.Discounts.
 */
using JetBrains.Annotations;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class PromotionViewModel : OrderDiscountOperateViewModel
    {


        /// <summary>
        /// Backing list that only LoadingPromotionInfos clears and refills; bindings see it through
        /// the read-only PromotionItems wrapper.
        /// </summary>
        private readonly ObservableCollection<PromotionItemViewModel> _promotionItems = new ObservableCollection<PromotionItemViewModel>();

        /// <summary>
        /// Sum of DiscountAmount over selected items, recomputed by RefreshPromotionSummaryInfo
        /// rather than kept up by increments.
        /// </summary>
        private decimal totalDiscountAmount = 0;

        /// <summary>
        /// 活动优惠金额
        /// </summary>
        public decimal TotalDiscountAmount
        {
            get => totalDiscountAmount;
            set => RaiseNotifyPropertyChanged(ref totalDiscountAmount, value);
        }

        /// <summary>
        /// 促销活动列表
        /// </summary>
        public ReadOnlyObservableCollection<PromotionItemViewModel> PromotionItems { get; }

        private string selectedPromotionCountDescription;

        /// <summary>
        /// 已选促销活动数量描述
        /// </summary>
        public string SelectedPromotionCountDescription
        {
            get => selectedPromotionCountDescription;
            private set
            {
                selectedPromotionCountDescription = value;
                RaiseNotifyPropertyChanged(nameof(SelectedPromotionCountDescription));
            }
        }

        private int selectedPromotionCount = 0;

        /// <summary>
        /// 已选促销活动数量
        /// </summary>
        public int SelectedPromotionCount
        {
            get => selectedPromotionCount;
            set
            {
                selectedPromotionCount = value;
                RaiseNotifyPropertyChanged(nameof(SelectedPromotionCount));
            }
        }

        public PromotionViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            // The wrapper shares the backing collection, so later Clear and Add calls reach
            // bindings without replacing this property; the list stays empty until InitData or
            // OnSelect loads it.
            PromotionItems = new ReadOnlyObservableCollection<PromotionItemViewModel>(_promotionItems);

            Caption = "Key_选择促销活动".Localize();
        }

        internal override void InitData()
        {
            // Runs the base select flow without a dialog, so the list and the Discounts
            // registration exist before the user opens the panel.
            Select(showDialog: false);
        }

        /// <summary>
        /// Reloads from the context on every select and returns false when no rule with a nonzero
        /// discount remains; the Contains check keeps the panel from being added to Discounts
        /// twice.
        /// </summary>
        protected override bool OnSelect()
        {
            LoadingPromotionInfos(Context.GetEffectDiscountRules());
            if (PromotionItems.Any())
            {
                if (!PaymentPageViewModel.Discounts.Contains(this))
                {
                    PaymentPageViewModel.Discounts.Add(this);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears Selected on every wrapped rule and submits them as changed; with no items it
        /// returns true without calling the context.
        /// </summary>
        protected override bool OnUnselectOperate()
        {
            if (PromotionItems != null && PromotionItems.Any())
            {
                var discounts = PromotionItems.Select(item =>
                {
                    item.CurrentRuleItem.Selected = false;
                    return item.CurrentRuleItem;
                }).ToList();

                return SetEffectDiscountRules(discounts, true);
            }

            return true;
        }

        /// <summary>
        /// Puts each rule back to its OriginalSelected value and submits with changed false, so
        /// toggles made since the dialog opened are dropped.
        /// </summary>
        protected override bool OnClosePage()
        {
            if (PromotionItems != null && PromotionItems.Any())
            {
                var discounts = PromotionItems.Select(item =>
                {
                    item.CurrentRuleItem.Selected = item.CurrentRuleItem.OriginalSelected;
                    return item.CurrentRuleItem;
                }).ToList();

                return SetEffectDiscountRules(discounts, changed: false);
            }

            return true;
        }

        /// <summary>
        /// Same reload and registration as OnSelect; when the reload leaves no items, the panel is
        /// not removed from Discounts.
        /// </summary>
        public override void RefreshDiscount()
        {
            LoadingPromotionInfos(Context.GetEffectDiscountRules());
            if (PromotionItems.Any() && !PaymentPageViewModel.Discounts.Contains(this))
            {
                PaymentPageViewModel.Discounts.Add(this);
            }
        }

        /// <summary>
        /// The IsSelected setter has already copied each toggle into CurrentRuleItem, so the rules
        /// are submitted as they stand; an empty list is still sent because only null is checked.
        /// </summary>
        protected override bool OnConfirmOperate()
        {
            if (PromotionItems != null)
            {
                var discounts = PromotionItems.Select(item => item.CurrentRuleItem).ToList();

                return SetEffectDiscountRules(discounts, true);
            }

            return true;
        }

        /// <summary>
        /// 设置促销活动－应用／取消
        /// </summary>
        /// <param name="discounts"></param>
        /// <param name="changed"></param>
        /// <returns></returns>
        private bool SetEffectDiscountRules(IEnumerable<PromotionExpectedItemWrapper> discounts, bool changed)
        {
            // On failure the message is shown and the list keeps its items and toggled flags; on
            // success the returned rules are used, or the context's current effective rules when
            // it returns null.
            if (Context.SetEffectDiscountRules(discounts, changed,
                out var finalDisocuntRules, out var errMsg))
            {
                LoadingPromotionInfos(finalDisocuntRules ?? Context.GetEffectDiscountRules());
            }
            else
            {
                Controller.ShowMessage(errMsg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 初始化促销活动列表数据
        /// </summary>
        /// <param name="itemWrappers"></param>
        private void LoadingPromotionInfos([CanBeNull] IEnumerable<PromotionExpectedItemWrapper> itemWrappers)
        {
            // A null input is treated as an empty sequence, so the list is simply cleared.
            if (itemWrappers == null) itemWrappers = new PromotionExpectedItemWrapper[0];

            _promotionItems.Clear();

            foreach (var rule in itemWrappers)
            {
                //  过滤优惠金额为零的促销活动
                if (rule.DiscountAmount == 0) continue;


                // New item view models are built on every reload, so references held to earlier
                // items no longer belong to the list.
                var item = new PromotionItemViewModel(rule);
                //  选中项改变后更新选中数量和金额
                item.OnPromotionSelectedChanged = target =>
                {
                    RefreshPromotionSummaryInfo();
                };
                _promotionItems.Add(item);
            }

            RefreshPromotionSummaryInfo();
        }

        /// <summary>
        /// 更新促销活动数据摘要信息
        /// </summary>
        private void RefreshPromotionSummaryInfo()
        {
            var promotionCount = 0;
            decimal promotionDiscountAmount = 0;
            foreach (var promotion in PromotionItems)
            {
                if (promotion.IsSelected)
                {
                    promotionDiscountAmount += promotion.DiscountAmount;
                    promotionCount++;
                }
            }

            SelectedPromotionCount = promotionCount;
            TotalDiscountAmount = promotionDiscountAmount;
            // Deduction counts the selected promotions minus coupon money already used, with a
            // floor of zero. For example, selected promotions of 30 and 20 with 15 in coupons give 35.
            DeductionAmount = System.Math.Max(promotionDiscountAmount - Context.UsedCouponDiscountMoney, 0m);

            // With a coupon in use, the description notes that the amount excludes coupon
            // discounts; with nothing selected, a fixed zero text is used.
            if (promotionCount > 0)
            {
                if (Context.UseCouponCount > 0)
                {

                    SelectedPromotionCountDescription = string.Format("共{0}项(金额排除卡券优惠)".Localize(), promotionCount);
                }
                else
                {
                    SelectedPromotionCountDescription = string.Format("共{0}项促销".Localize(), promotionCount);
                }
                
            }
            else
            {
                SelectedPromotionCountDescription = "共0项促销".Localize();
            }
        }
    }


    /// <summary>
    /// Copies the rule's name, amount, flags and type for binding at construction; only IsSelected
    /// can change afterwards, and it writes through to the rule.
    /// </summary>
    public class PromotionItemViewModel : Bindable
    {
        public PromotionItemViewModel(PromotionExpectedItemWrapper ruleItem)
        {
            CurrentRuleItem = ruleItem;
            Name = ruleItem.Name;
            IsSelected = ruleItem.Selected;
            IsEnable = ruleItem.Enable;
            DiscountAmount = ruleItem.DiscountAmount;
            DiscountType = ruleItem.DiscountType;
        }

        /// <summary>
        /// The same wrapper object the parent collects and submits to the context, so changes made
        /// here are what gets sent.
        /// </summary>
        public PromotionExpectedItemWrapper CurrentRuleItem { get; }

        public cn.dalrerio.peltalin.checkout.vo.DiscountModelType DiscountType { get; }

        private string name;

        /// <summary>
        /// 促销名称
        /// </summary>
        public string Name
        {
            get => name;
            private set => RaiseNotifyPropertyChanged(ref name, value);
        }

        private decimal discountAmount;

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountAmount
        {
            get => discountAmount;
            private set => RaiseNotifyPropertyChanged(ref discountAmount, value);
        }
        private bool isSelected;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Returning on an unchanged value skips the write-through, the summary recount and
                // the property notification.
                if (isSelected == value) return;

                isSelected = value;

                // Keeps the rule's flag equal to the view's, which OnConfirmOperate relies on when
                // it submits CurrentRuleItem values.
                CurrentRuleItem.Selected = value;

                // The parent's summary is recalculated before IsSelected change notification is
                // raised.
                OnPromotionSelectedChanged?.Invoke(this);
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        public System.Action<PromotionItemViewModel> OnPromotionSelectedChanged { get; set; }

        private bool isEnable;

        /// <summary>
        /// 是否可选中
        /// </summary>
        public bool IsEnable
        {
            // Copied once from the rule; the IsSelected setter does not consult it.
            get => isEnable;
            private set => RaiseNotifyPropertyChanged(ref isEnable, value);
        }
    }
}
