using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The quantity of a dish of a table's order to take back (the one-dish editor; several dishes use
    /// PendingOrderItemQuantityEditViewModelV2): it starts at the ordered quantity and may be lowered to any
    /// amount above zero, never above what was ordered.
    /// </summary>
    public class PendingOrderItemQuantityEditViewModel : BaseWinFormViewModel<PendingOrderItemQuantityEditViewModel>
    {
        private decimal? quantity;
        private bool isKitchenPrint = true;
        private string showTip;

        public PendingOrderItemQuantityEditViewModel(PendingOrderItem item)
        {
            CurrentItem = item;
            ProductName = item?.ProductName;
            OldQuantity = item?.Quantity ?? 0;
            Quantity = OldQuantity;
        }

        /// <summary>
        /// The dish whose quantity is edited.
        /// </summary>
        public PendingOrderItem CurrentItem { get; private set; }

        public string ProductName { get; private set; }

        /// <summary>
        /// The quantity ordered.
        /// </summary>
        public decimal OldQuantity { get; private set; }

        public decimal? Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                ShowTip = string.Format("共退菜 {0} 件".Localize(), quantity ?? 0);
                NotifyPropertyChanged(o => o.Quantity);
            }
        }

        /// <summary>
        /// The kitchen gets a ticket of the dishes taken back.
        /// </summary>
        public bool IsKitchenPrint
        {
            get { return isKitchenPrint; }
            set
            {
                isKitchenPrint = value;
                NotifyPropertyChanged(o => o.IsKitchenPrint);
            }
        }

        public string ShowTip
        {
            get { return showTip; }
            private set
            {
                showTip = value;
                NotifyPropertyChanged(o => o.ShowTip);
            }
        }

        /// <summary>
        /// The quantity was confirmed (the caller takes Quantity back from the order).
        /// </summary>
        public bool IsConfirmed { get; private set; }

        /// <summary>
        /// Why the quantity cannot be taken back (empty when it can).
        /// </summary>
        public string Validate()
        {
            if (CurrentItem == null)
            {
                return "请选择菜品".Localize();
            }
            if (!Quantity.HasValue || Quantity.Value <= 0)
            {
                return "退菜数量必须大于0".Localize();
            }
            if (Quantity.Value > OldQuantity)
            {
                return string.Format("退菜数量不能大于点菜数量{0}".Localize(), OldQuantity);
            }
            return string.Empty;
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var message = Validate();
                    if (!string.IsNullOrEmpty(message))
                    {
                        AppMessageBox.Show(message);
                        return;
                    }
                    IsConfirmed = true;
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    IsConfirmed = false;
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                });
            }
        }
    }
}
