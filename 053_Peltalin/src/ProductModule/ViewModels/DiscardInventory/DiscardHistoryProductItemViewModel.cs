/*
 * Represents one product line of a discard record, holding the committed quantity, price, subtotal
 * and reason beside editable copies of quantity and reason. The constructor picks the line price
 * (sell price for products in the given price-type list, buy price otherwise) and uses the
 * ShowBuyPrice authorization to decide whether prices show or become "*". The owning
 * DiscardHistoryItemViewModel sets TotalReverseQuantity and Parent, then calls
 * InitializeEditState; edits update the edit subtotal and notify the parent's totals, and
 * CommitEditState moves the edit values into the committed ones.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;

namespace PeltaLin.ProductModule.ViewModels.DiscardInventory
{
    public class DiscardHistoryProductItemViewModel : Bindable
    {
        List<DiscardReason> availableReasons;
        /// <summary>
        /// Sum of quantities of earlier corrections against this line; added to Quantity to get the
        /// current effective amount.
        /// </summary>
        decimal totalReverseQuantity = 0;

        /// <summary>
        /// Set by the owning row in its InitializeEditState; UpdateEditSubtotal and CommitEditState
        /// read Parent.DiscardPriceTypes, so they need it assigned first.
        /// </summary>
        internal DiscardHistoryItemViewModel Parent { get; set; }

        // Edit state fields
        private decimal editQuantity;
        private decimal sellPrice;
        private decimal editSubtotal;
        private long reasonUid;
        private long editReasonUid;
        private string reason;

        /// <summary>
        /// With a null product nothing is set, leaving every field at its default.
        /// </summary>
        public DiscardHistoryProductItemViewModel(PeltaLin.Domain.Objects.DiscardInventoryItem discardInventoryItem, Product product, Category category, ProductUnit productUnit, int index, List<long> discardPriceTypes)
        {
            if (product != null)
            {
                var isShow = ModuleMainCommon.CashierAuthentication(false,new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false));
                this.DiscardInventoryItem = discardInventoryItem;
                this.Index = index;
                this.ProductName = product?.name;
                this.Barcode = product?.barcode;
                this.CategoryName = category?.name;
                this.UnitName = productUnit?.Name;
                BuyPrice = AppConvert.ToDecimal(discardInventoryItem?.buyPrice ?? decimal.Zero);
                this.BelongProduct = product;
                availableReasons =  DiscardReasonProvider.GetReasons();
                // Example: a product not in discardPriceTypes with quantity 3 and buyPrice 2.5
                // gets price 2.5 and Subtotal 7.5; a product in the list uses the item's sellPrice
                // instead.
                this.sellPrice = discardPriceTypes.Contains(product.uId) ? AppConvert.ToDecimal(discardInventoryItem?.sellPrice ?? decimal.Zero) : AppConvert.ToDecimal(discardInventoryItem?.buyPrice ?? decimal.Zero);
                // Hidden only when the cashier lacks the ShowBuyPrice right and the product is
                // priced by buy price; the parent row checks for this "*" to mask its total.
                this.ShowSellPrice = (!isShow && !discardPriceTypes.Contains(product.uId)) ? "*" : SellPrice.ToString();
                this.Quantity = AppConvert.ToDecimal(discardInventoryItem?.quantity ?? decimal.Zero);
                this.Subtotal = AppConvert.ToDecimal(this.Quantity * sellPrice);
                this.ShowSubtotal = (!isShow && !discardPriceTypes.Contains(product.uId)) ? "*" : Subtotal.ToString();
                editQuantity = this.Quantity;
                editSubtotal = AppConvert.ToDecimal(editQuantity * sellPrice);
                this.ShowEditSubtotal = (!isShow && !discardPriceTypes.Contains(product.uId)) ? "*" : editSubtotal.ToString();
                this.reasonUid = discardInventoryItem?.reasonUid ?? 0;
                // A reason uid not found in the list, or 0, shows as an empty reason, which also
                // hides ReasonInfo.
                this.Reason = availableReasons?.FirstOrDefault(T => T.Uid == reasonUid)?.Detail ?? "";
                editReasonUid = reasonUid;
            }
        }

        public PeltaLin.Domain.Objects.DiscardInventoryItem DiscardInventoryItem { get; set; }
        public Product BelongProduct { get; set; }

        public int Index { get; set; }

        public string  Barcode { get; set; }

        public string ProductName { get; set; }

        public string CategoryName { get; set; }

        /// <summary>
        /// 原始报损单的商品数量
        /// </summary>
        public decimal Quantity { get; set; }

        public string UnitName { get; set; }

        public decimal Subtotal { get; set; }

        /// <summary>
        /// 修改后的报损量
        /// </summary>
        public decimal EditQuantity
        {
            get => editQuantity;
            set
            {
                if (editQuantity != value)
                {
                    editQuantity = value;
                    RaiseNotifyPropertyChanged(nameof(EditQuantity));
                    RaiseNotifyPropertyChanged(nameof(IsQuantityModified));
                    UpdateEditSubtotal();
                    Parent?.NotifyEditTotalsChanged();
                }
            }
        }

        /// <summary>
        /// True when the edit differs from the corrected quantity; for example Quantity 5,
        /// TotalReverseQuantity -2 and EditQuantity 3 gives false.
        /// </summary>
        public bool IsQuantityModified => (this.Quantity + this.TotalReverseQuantity) != editQuantity;

        public string ShowSellPrice { get; set; }
        public decimal SellPrice
        {
            get => sellPrice;
            private set
            {
                sellPrice = value;
            }
        }
        
        public decimal BuyPrice { get;set;}

        /// <summary>
        /// 编辑量 * 售价（用于已审核报损单的编辑模式）
        /// </summary>
        public decimal EditSubtotal
        {
            get => editSubtotal;
            private set
            {
                if (editSubtotal != value)
                {
                    editSubtotal = value;
                    RaiseNotifyPropertyChanged(nameof(EditSubtotal));
                }
            }
        }

        /// <summary>
        /// 非编辑模式下显示的小计（或权限控制下的"*"）
        /// </summary>
        public string ShowSubtotal { get; set; }

        /// <summary>
        /// 编辑模式下显示的小计（或权限控制下的"*"）
        /// </summary>
        public string ShowEditSubtotal { get; set; }

        /// <summary>
        /// 原始报损项设置的原因
        /// </summary>
        public long ReasonUid
        {
            get => reasonUid;
            set
            {
                reasonUid = value;
                RaiseNotifyPropertyChanged(nameof(ReasonUid));
            }
        }

        /// <summary>
        /// 被修改后的原因
        /// </summary>
        public long EditReasonUid
        {
            get => editReasonUid;
            set
            {
                if (editReasonUid != value)
                {
                    editReasonUid = value;
                    RaiseNotifyPropertyChanged(nameof(EditReasonUid));
                    RaiseNotifyPropertyChanged(nameof(IsReasonModified));
                }
            }
        }

        public bool IsReasonModified => ReasonUid != EditReasonUid;

        /// <summary>
        /// 原始报损项的原因的显示
        /// </summary>
        public string Reason
        {
            get => reason;
            set
            {
                reason = value;
                RaiseNotifyPropertyChanged(nameof(Reason));
            }
        }

        public List<DiscardReason> AvailableReasons => availableReasons;

        /// <summary>
        /// 总冲销数量
        /// </summary>
        public decimal TotalReverseQuantity
        {
            get
            {
                return this.totalReverseQuantity;
            }
            // Raises no change notification; views see a new value only after InitializeEditState
            // or a quantity change raises IsQuantityModified.
            set
            {
                totalReverseQuantity = value;
            }
        }

        private void UpdateEditSubtotal()
        {
            EditSubtotal = AppConvert.ToDecimal(EditQuantity * SellPrice);
            var isShow = ModuleMainCommon.CashierAuthentication(false,new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false));
            // Re-checks the authorization on each call instead of reusing the constructor's
            // result, with the same show rule.
            ShowEditSubtotal = (isShow || Parent.DiscardPriceTypes.Contains(BelongProduct?.uId ?? 0L)) ? EditSubtotal.ToString() : "*";
            RaiseNotifyPropertyChanged(nameof(ShowEditSubtotal));
        }

        public void InitializeEditState()
        {
            // Writes the field directly so the setter's subtotal update and parent notification do
            // not run; the events raised here and UpdateEditSubtotal below cover them once.
            editQuantity = Quantity + TotalReverseQuantity;

            RaiseNotifyPropertyChanged(nameof(EditQuantity));
            RaiseNotifyPropertyChanged(nameof(IsQuantityModified));

            editReasonUid = ReasonUid;
            RaiseNotifyPropertyChanged(nameof(EditReasonUid));
            RaiseNotifyPropertyChanged(nameof(IsReasonModified));
            UpdateEditSubtotal();
        }

        public void CommitEditState()
        {
            // After commit, Quantity holds the edited value, which already includes the previous
            // corrections, so TotalReverseQuantity is cleared.
            Quantity = EditQuantity;
            TotalReverseQuantity = 0;
            RaiseNotifyPropertyChanged(nameof(Quantity));
            RaiseNotifyPropertyChanged(nameof(IsQuantityModified));


            ReasonUid = EditReasonUid;
            // Looks the text up by the newly committed uid; an unknown uid leaves the reason
            // empty.
            Reason = availableReasons?.FirstOrDefault(T => T.Uid == reasonUid)?.Detail ?? "";
            RaiseNotifyPropertyChanged(nameof(Reason));

            Subtotal = AppConvert.ToDecimal(Quantity * SellPrice);
            var isShow = ModuleMainCommon.CashierAuthentication(false,new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false));
            ShowSubtotal = (isShow || Parent.DiscardPriceTypes.Contains(BelongProduct?.uId ?? 0L)) ? Subtotal.ToString() : "*";
            RaiseNotifyPropertyChanged(nameof(ShowSubtotal));

        }
        public bool IsShowReason => !string.IsNullOrEmpty(Reason);

        public string ReasonInfo
        {
            get
            {
                if (!IsShowReason)
                {
                    return "";
                }
                return LocalizeExtensions.Localize("报损原因：") + Reason;
            }
        }
    }
}
