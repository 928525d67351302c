/*
 * Backs the privilege card refund window. The amount starts at the price paid and is checked
 * against it in `Confirm`, which sends one refund line over the card's first payment method. On
 * success `Confirm` sets `DialogResult` to true and closes through the navigation service;
 * `CloseCommand` closes without setting a result.
 */
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.ViewModels
{
    /// <summary>
    /// Refunds a member's privilege card (held in no part; written from the card row, which opens it with the card, its name
    /// and the member, and PrivilegeCardRefundWindow, where index 0 of the refund kinds locks the amount to the price paid):
    /// the refund goes back over the card's first payment method through ICustomerServices.RefundPrivilegeCard.
    /// </summary>
    public class PrivilegeCardRefundViewModel : Bindable
    {
        private readonly CustomerPrivilegeCard _card;
        private string _name;
        private int _selectedIndex;
        private decimal _refundAmount;
        private string _remark;

        public PrivilegeCardRefundViewModel(CustomerPrivilegeCard card)
        {
            _card = card;
            // `_card` must be assigned first, because `BuyPrice` reads it.
            _refundAmount = BuyPrice;
            // Index 0 is the full refund and index 1 the partial one; `SelectedIndex` starts at 0.
            RefundTypes = new List<string> { "全额退款".Localize(), "部分退款".Localize() };
            // The command drops the `bool` that `Confirm` returns.
            ConfirmCommand = new ActionCommand(() => Confirm());
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        public INavigationWindowService navigationWindowService { get; set; }

        public Customer CurrentCustomer { get; set; }

        public string Name
        {
            get { return _name; }
            set { RaiseNotifyPropertyChanged(ref _name, value, "Name"); }
        }

        /// <summary>
        /// 0 when there is no card, so no amount can then pass the check in `Confirm`.
        /// </summary>
        public decimal BuyPrice => _card?.buyPrice ?? 0m;

        public List<string> RefundTypes { get; private set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { RaiseNotifyPropertyChanged(ref _selectedIndex, value, "SelectedIndex"); }
        }

        public decimal RefundAmount
        {
            get { return _refundAmount; }
            set { RaiseNotifyPropertyChanged(ref _refundAmount, value, "RefundAmount"); }
        }

        public string Remark
        {
            get { return _remark; }
            set { RaiseNotifyPropertyChanged(ref _remark, value, "Remark"); }
        }

        public IViewCommand ConfirmCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }

        /// <summary>
        /// Refunds the amount (more than 0, at most the price paid); the page ends with DialogResult true.
        /// </summary>
        public bool Confirm()
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            // Example: with a price of 50, 50 and 0.01 pass, while 0 and 50.01 are refused.
            if (_card == null || RefundAmount <= 0 || RefundAmount > BuyPrice)
            {
                messageController?.Alert("退款金额不正确".Localize());
                return false;
            }
            // Null when the card has no payments, which then sends a null pay method code.
            var payment = _card.payments != null && _card.payments.Count > 0 ? _card.payments[0] : null;
            var request = new RefundPrPrivilegeCardRequestModel
            {
                refundCardDto = new RefundCardDto
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = SecurityContext.Cashier?.UId ?? 0,
                    privilegeCardUid = _card.uid,
                    refundAmount = RefundAmount,
                    remark = Remark,
                    payments = new List<CustomerPrivilegeCardPayment>
                    {
                        new CustomerPrivilegeCardPayment { payMethodCode = payment?.payMethodCode, amount = RefundAmount }
                    },
                }
            };
            // On failure the message is shown and the window stays open.
            if (!ObjectsContainer.GetObject<ICustomerServices>().RefundPrivilegeCard(request, out string msg))
            {
                messageController?.Alert(msg);
                return false;
            }
            var window = navigationWindowService?.CurrentWindow;
            if (window != null)
            {
                // Set before `CloseWindow`, so the caller can read the result once the window
                // closes.
                window.DialogResult = true;
            }
            navigationWindowService?.CloseWindow();
            return true;
        }
    }
}
