/*
 * Defines the bindable base for rows in the fast-consume coupon list: selection, caption, amount,
 * consume date, cashier and code, each raising a change notification when set. Subclasses write
 * the protected fields directly in their constructors, which raises no notification, and override
 * Cancel. The base Cancel reports success with an empty message, so a subclass that does not
 * override it is counted as cancelled without any service call.
 */
using PeltaLin.Core;
using System;
using PeltaLin.PaymentModule;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    public abstract class FastConsumeItemViewModel : Bindable
    {
        protected bool isSelected;
        /// <summary>
        /// Set by the UI; the list view model cancels and checks only rows where this is true.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        protected string caption;
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
                RaiseNotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Built on each read from Caption and Code and never notified, so bindings update only
        /// when the value is read again. For example, Caption "A" and Code "123" fill the localized
        /// format's two placeholders in that order.
        /// </summary>
        public string CaptionInfo
        {
            get
            {
                return string.Format("{0}（券号：{1}）".Localize("PeltaLin.PaymentModule"), Caption, Code);
            }
        }

        /// <summary>
        /// Nullable, so a row can have no amount.
        /// </summary>
        protected decimal? couponAmount;
        public decimal? CouponAmount
        {
            get
            {
                return couponAmount;
            }
            set
            {
                couponAmount = value;
                RaiseNotifyPropertyChanged("CouponAmount");
            }

        }

        protected DateTime consumeDate;
        public DateTime ConsumeDate
        {
            get
            {
                return consumeDate;
            }
            set
            {
                consumeDate = value;
                RaiseNotifyPropertyChanged("ConsumeDate");
            }
        }

        protected string cashierNo;
        public string CashierNo
        {
            get
            {
                return cashierNo;
            }
            set
            {
                cashierNo = value;
                RaiseNotifyPropertyChanged("CashierNo");
            }
        }

        protected string cashierName;
        public string CashierName
        {
            get
            {
                return cashierName;
            }
            set
            {
                cashierName = value;
                RaiseNotifyPropertyChanged("CashierName");
            }
        }

        string code;
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
                RaiseNotifyPropertyChanged("Code");
            }
        }

        public virtual bool Cancel(out string msg)
        {
            msg = "";
            return true;
        }

        /// <summary>
        /// Set by the list view model for promotion rows; a plain property that raises no
        /// notification.
        /// </summary>
        public long OrderUid { get; set; }
    }
}
