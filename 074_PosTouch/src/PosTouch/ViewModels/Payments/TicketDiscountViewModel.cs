/*
 * Holds the state of the whole-order discount panel on the payment page, where the rate is a
 * percentage (100 means no discount) and DiscountAmount is the order total after the discount. The
 * rate and the discounted total are kept in step through their setters. Only the part of
 * OrderAmount above TotalAmountByDisableEntireDiscount is scaled by the rate. SelectCommand
 * removes any earlier discounts and opens the panel. ConfirmCommand checks the cashier's limits
 * and the fixed-price floor before it applies the rate through the context and records this entry
 * in the page's discount list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Auth;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public partial class TicketDiscountViewModel : TicketOperateViewModel
    {
        private List<DigitalQuickInputViewModel> discountQuickInputViewModels;
        /// <summary>
        /// Order total that the discount is based on, read from the context each time the panel
        /// opens.
        /// </summary>
        private decimal orderAmount;
        /// <summary>
        /// Total after discount, not the amount taken off; it never drops below the fixed-price
        /// part while the rate is 0 or more.
        /// </summary>
        private decimal discountAmount;
        /// <summary>
        /// Percentage of the discountable part kept, so 90 means 10% off that part.
        /// </summary>
        private decimal discountRate;

        public TicketDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context) : base(pageViewModel, context)
        {
            Caption = LocalizeExtensions.Localize("Key_整单折扣", "Full", "整单折扣");

            InitDiscountDigitalQuickInput();
            // Starts at 100 so a fresh panel shows no discount until a rate or amount is entered.
            discountRate = 100;

            if (context is PaymentCaculateContext)
            {
                // Part of the order that the whole-order discount does not scale; every rate and
                // amount conversion below adds it back unchanged.
                TotalAmountByDisableEntireDiscount = (context as PaymentCaculateContext).GetTotalAmountByDisableEntireDiscount();
            }
        }

        public override void Load()
        {
        }
      

        public List<DigitalQuickInputViewModel> DiscountQuickInputViewModels
        {
            get { return discountQuickInputViewModels; }
            set
            {
                discountQuickInputViewModels = value;
                this.NotifyPropertyChanged(o => o.DiscountQuickInputViewModels);
            }
        }

        public decimal OrderAmount
        {
            get { return orderAmount; }
            set
            {
                orderAmount = value;
                this.NotifyPropertyChanged(o => o.OrderAmount);
            }
        }

        public decimal DiscountAmount
        {
            get { return discountAmount; }
            set
            {
                // Comparing the rounded current value drops a write that only repeats the
                // displayed two-decimal amount, which keeps the rate from being recomputed by the
                // change notification it raised itself.
                if (Math.Round(discountAmount, 2) == value)
                    return;

                discountAmount = value;
				
				//如果消费总额大于固价金额，才需要改变折扣
				if (discountAmount >= TotalAmountByDisableEntireDiscount && OrderAmount != TotalAmountByDisableEntireDiscount)
				{
					// Inverse of the rate formula: with OrderAmount 200, fixed 50 and amount 185,
					// (135 / 150) * 100 = 90. The guard above skips it when the amount is below
					// the fixed part or when the order is entirely fixed, which would divide by
					// zero; the rate then stays as it was.
					discountRate = 
						((discountAmount - TotalAmountByDisableEntireDiscount) /
						(OrderAmount - TotalAmountByDisableEntireDiscount)) * 100;
				}
				
                this.NotifyPropertyChanged(o => o.DiscountAmount);
                this.NotifyPropertyChanged(o => o.DiscountRate);
            }
        }

        public decimal DiscountRate
        {
            get { return discountRate; }
            set
            {
                // Rounds away from zero before comparing so that a bound value written back as
                // displayed does not reset the amount.
                if (Math.Round(discountRate, 2, MidpointRounding.AwayFromZero) == value)
                    return;

                discountRate = value;
                // Writes the field rather than the property so that the DiscountAmount setter does
                // not turn the amount back into a rate. For example, OrderAmount 200, fixed 50 and
                // rate 90 give 150 * 90 / 100 + 50 = 185.
                discountAmount = (OrderAmount - TotalAmountByDisableEntireDiscount) * discountRate / 100 + TotalAmountByDisableEntireDiscount;
                this.NotifyPropertyChanged(o => o.DiscountRate);
                this.NotifyPropertyChanged(o => o.DiscountAmount); 
            }
        }

        public override void RemoveOperate()
        {
            // Applying a rate of 100 through the context clears the discount. On success the page
            // view model itself is shown again instead of this panel.
            DiscountRate = 100;
            string message;
            decimal newFinalPrice;
            if (!context.SetOrderDiscount(100, out newFinalPrice, out message))
            {
                AppMessageBox.Show(message);
            }
            else
                pageViewModel.PaymentOpratePageData = pageViewModel;
        }
        private void SetDiscountInput(decimal rate)
        {
            DiscountRate = rate;
        }

        private void InitDiscountDigitalQuickInput()
        {
            List<DigitalQuickInputViewModel> discountInputs = new List<DigitalQuickInputViewModel>();
            // Eight preset rates, from 98 down to 70; each one sets DiscountRate through
            // SetDiscountInput.
            discountInputs.Add(new DigitalQuickInputViewModel(98, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(95, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(90, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(88, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(85, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(80, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(75, SetDiscountInput));
            discountInputs.Add(new DigitalQuickInputViewModel(70, SetDiscountInput));

            DiscountQuickInputViewModels = discountInputs;
        }

        public override IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (pageViewModel.Discounts == null)
                    {
                        pageViewModel.Discounts = new System.Collections.ObjectModel.ObservableCollection<OrderDiscountOperateViewModel>();
                    }

                    // The panel does not open if the selected payments cannot be cleared.
                    if (!pageViewModel.ClearSelectedPayments())
                    {
                        return;
                    }

                    //清除折扣
                    if (pageViewModel.Discounts != null)
                    {
                        // Runs each remove command over a copied array, so the loop keeps working
                        // if those commands change the Discounts collection.
                        object[] arr = pageViewModel.Discounts.ToArray();
                        foreach (TicketOperateViewModel item in arr)
                        {
                            ViewCommandExecutor.RunCommand(item.RemoveCommand);
                        }
                    }
                    pageViewModel.RefreshOrderDiscountAndPayments();
                    // Reloads the base amount after the refresh. The discounted total is then
                    // rebuilt from the rate already held, so a rate entered earlier is kept.
                    OrderAmount = context.GetOrderDiscountBaseOnAmount();
                    discountAmount = (OrderAmount - TotalAmountByDisableEntireDiscount) * discountRate / 100 + TotalAmountByDisableEntireDiscount;
                    this.NotifyPropertyChanged(o => o.DiscountRate);
                    this.NotifyPropertyChanged(o => o.DiscountAmount);
                    pageViewModel.PaymentOpratePageData = this;
                });
            }
        }

        public override IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (!CheckDiscount())
                    {
                        return;
                    }

                    // Both the permission check and the fixed-price check must pass before the
                    // context is asked to apply the rate.
                    if (!CheckDisableEntireDiscount())
                        return;

                    string message;
                    decimal newFinalPrice;
                    if (!context.SetOrderDiscount(DiscountRate, out newFinalPrice, out message))
                    {
                        AppMessageBox.Show(message);
                    }
                    else
                    {
                        // The context returns the new final price, which becomes this entry's
                        // amount. The rate is shown with up to two decimals, for example 88.5 as
                        // "88.5%" and 90 as "90%".
                        Amount = newFinalPrice;
                        DetailContent = string.Format("{0:0.##}%", DiscountRate);
                        if (pageViewModel.Discounts == null)
                        {
                            pageViewModel.Discounts = new System.Collections.ObjectModel.ObservableCollection<OrderDiscountOperateViewModel>();
                        }
                        // Keeps this entry in the page's discount list only while the rate is not
                        // 100, and it is added at most once.
                        if (!pageViewModel.Discounts.Contains(this) && DiscountRate != 100)
                            pageViewModel.Discounts.Add(this);

                        if (DiscountRate == 100)
                            pageViewModel.Discounts.Remove(this);

                        pageViewModel.RefreshOrderDiscountAndPayments();
                        pageViewModel.PaymentOpratePageData = pageViewModel;
                    }
                });
            }
        }

        /// <summary>
        /// 检查是否有折扣权限
        /// </summary>
        /// <returns></returns>
        private bool CheckDiscount()
        {
            // Asks the current cashier for the discount permission without forcing a prompt. It
            // then reads the cashier's lowest allowed rate and the largest allowed reduction,
            // either of which can be null.
            bool result = Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.Discount, false, 1));
            CashierExt cashier = PosTouch.DAL.CashierService.GetCashierExt(SecurityContext.Cashier.UId);
            var lowestDiscount = cashier?.LowestDiscount;
            var lowestDiscountPrice = cashier?.LowestDiscountPrice;
            // Amount taken off the order: 200 - 185 = 15.
            decimal discountAfterdiscountPrice = OrderAmount - DiscountAmount;
            //没有折扣权限，或当前折扣低于收银员最低折扣，或优惠金额超过收银员最低限价
            //则弹窗让管理员授权
            if (!result
                    || (lowestDiscount.HasValue && DiscountRate < lowestDiscount)
                    || (lowestDiscountPrice.HasValue && discountAfterdiscountPrice > lowestDiscountPrice))
            {
                bool authorized = false;
                int? authLowestDiscount = null;
                decimal? authLowestDiscountPrice = null;
                // Asks for another person's approval and gets that person's own limits back
                // through the ref arguments. Approval counts only if the requested rate and
                // reduction fall within those limits, or if the limits are null.
                if (Authenticator.ShowCashierAuthDialog(DiscountRate, discountAfterdiscountPrice, ref authLowestDiscount, ref authLowestDiscountPrice, new CashierAuthVerify(CashierAuthKey.Discount, false, 1)))
                {
                    lowestDiscount = authLowestDiscount;
                    lowestDiscountPrice = authLowestDiscountPrice;
                    authorized = (!lowestDiscount.HasValue || DiscountRate >= lowestDiscount)
                        && (!lowestDiscountPrice.HasValue || discountAfterdiscountPrice <= lowestDiscountPrice);
                }
                if (!authorized)
                    return false;
            }
            return true;
        }

        public decimal TotalAmountByDisableEntireDiscount { get; set; }

        /// <summary>
        /// 检查是否低于固价
        /// </summary>
        /// <returns></returns>
        private bool CheckDisableEntireDiscount()
        {
            bool ret = true;

            // Applies only when there is a fixed-price part: a discounted total below it is
            // refused and a message shows the fixed amount.
            if (TotalAmountByDisableEntireDiscount > 0 && DiscountAmount < TotalAmountByDisableEntireDiscount)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("消费总额不能小于固价金额：") + AppConvert.ToMoney(TotalAmountByDisableEntireDiscount));
                ret = false;
            }

            return ret;
        }
    }
}
