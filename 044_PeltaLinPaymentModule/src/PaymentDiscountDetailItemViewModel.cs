/*
 * Row view model for one discount line in the payment discount detail list. One constructor builds
 * a row from a DiscountDisplayItem: it negates the amount for display, wires a disable command
 * back to the parent list, and adds an edit command that opens the point selector for point
 * discounts. The other constructor builds a fixed row from a name, an amount and a description,
 * with no-op commands and disabling turned off. The setters are private and raise change
 * notifications, so only the constructors set the values.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    public class PaymentDiscountDetailItemViewModel : Bindable
    {
        private string _name;
        private string _description = string.Empty;
        private decimal _discountAmount;
        private PaymentDiscountDetailViewModel _paymentDiscountDetailViewModel;

        public PaymentDiscountDetailItemViewModel(PaymentDiscountDetailViewModel paymentDiscountDetailViewModel, DiscountDisplayItem discountDisplayItem)
        {
            DiscountDisplayItem = discountDisplayItem;
            Description = string.Empty;
            _paymentDiscountDetailViewModel = paymentDiscountDetailViewModel;
            Name = DiscountDisplayItem.DisplayName ?? string.Empty;
            // The sign is flipped for display, so a DiscountMoney of 5 shows as -5.
            DiscountAmount = -DiscountDisplayItem.DiscountMoney;
            DisableDiscountCommand = new ActionCommand(() => { _paymentDiscountDetailViewModel.DisableDiscount(DiscountDisplayItem); });
            ShowEditDialogCommand = new ActionCommand(() =>
            {
                // Only discounts that use points respond to the edit command; for any other row it
                // does nothing.
                if (DiscountDisplayItem.UsePoint > decimal.Zero)
                {
                    _paymentDiscountDetailViewModel.PaymentPageViewModel.TicketPointViewModel.Select();
                }
            });
            // Disabling is offered only when the item is marked Operable.
            IsSupportDisableDiscount = DiscountDisplayItem.Operable;

            if (DiscountDisplayItem.UsePoint > decimal.Zero)
            {
                // Shows the localized points text with the UsePoint value filled in.
                Description = string.Format("使用{0}积分".Localize("PeltaLin.PaymentModule"), discountDisplayItem.UsePoint);
            }

            // For an order discount, this replaces any points text with the page's discount rate
            // followed by "%", so a rate of 88 gives "88%". A null TicketDiscountViewModel gives
            // just "%".
            if (DiscountDisplayItem.DisplayType == (int)DiscountType.OrderDiscount)
            {
                Description = $"{_paymentDiscountDetailViewModel.PaymentPageViewModel.TicketDiscountViewModel?.DiscountRate}%";
                return;
            }
        }

        public PaymentDiscountDetailItemViewModel(PaymentDiscountDetailViewModel paymentDiscountDetailViewModel, string name, decimal discountAmount, string description)
        {
            _paymentDiscountDetailViewModel = paymentDiscountDetailViewModel;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            // Negated in the same way as the item-based constructor.
            DiscountAmount = -discountAmount;
            IsSupportDisableDiscount = false;
            DisableDiscountCommand = new ActionCommand(() => { });
            ShowEditDialogCommand = new ActionCommand(() => { });
        }

        /// <summary>
        /// Null for rows built from a name and an amount; their commands never read it.
        /// </summary>
        private DiscountDisplayItem DiscountDisplayItem
        {
            get;
        }
        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                RaiseNotifyPropertyChanged();
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            private set
            {
                _description = value;
                RaiseNotifyPropertyChanged();
            }
        }
        public decimal DiscountAmount
        {
            get { return _discountAmount; }
            private set
            {
                _discountAmount = value;
                RaiseNotifyPropertyChanged();
            }
        }
        public ICommand DisableDiscountCommand
        {
            get;
        }
        public ICommand ShowEditDialogCommand
        {
            get;
        }
        public bool IsSupportDisableDiscount
        {
            get;
        }
    }
}
