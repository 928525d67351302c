using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The ticket item editor of the leisure tills (TicketItenEdtorPageForLeisure, TicketItemEdtorPage): a cart
    /// line's quantity, the amount it is sold for (DiscountedAmount, typed on the header's number pad) and its
    /// guiders (TicketItemGuiderViewModel). SureCommand gives them to the line and closes with OK (an amount other
    /// than the line's own becomes its manual amount); CancelCommand leaves the line as it was.
    /// </summary>
    public class TicketItemEditorViewModel : BaseWinFormViewModel<TicketItemEditorViewModel>
    {
        private decimal quantity;
        private decimal discountedAmount;

        public TicketItemEditorViewModel(V_TicketItem ticketItem)
        {
            TicketItem = ticketItem;
            quantity = ticketItem.Quantity;
            discountedAmount = LineAmount;
            TicketItemGuiderViewModel = new TicketItemGuiderViewModel(ticketItem.ProductUId, ticketItem.GuiderList);
        }

        public V_TicketItem TicketItem { get; private set; }

        public TicketItemGuiderViewModel TicketItemGuiderViewModel { get; private set; }

        public string ProductName
        {
            get { return string.IsNullOrEmpty(TicketItem.Name) ? TicketItem.ProductName : TicketItem.Name; }
        }

        public decimal Price
        {
            get { return TicketItem.Price; }
        }

        /// <summary>The line's product is switched off: its amount is not edited.</summary>
        public bool IsDisableProduct
        {
            get { return TicketItem.BelongProduct != null && TicketItem.BelongProduct.enable == 0; }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged(o => o.Quantity);
            }
        }

        public decimal DiscountedAmount
        {
            get { return discountedAmount; }
            set
            {
                discountedAmount = value;
                NotifyPropertyChanged(o => o.DiscountedAmount);
            }
        }

        /// <summary>What the line comes to now: its manual amount, else its discounted price times its quantity.</summary>
        private decimal LineAmount
        {
            get { return TicketItem.ManualAmount ?? TicketItem.PromotionalPrice * TicketItem.Quantity; }
        }

        /// <summary>
        /// Gives the line the quantity, the amount and the guiders; false (nothing changed) for a quantity of 0 or
        /// less or an amount below 0.
        /// </summary>
        public bool Apply()
        {
            if (Quantity <= 0 || DiscountedAmount < 0) return false;
            var amountBefore = LineAmount;
            TicketItem.Quantity = Quantity;
            if (!IsDisableProduct && DiscountedAmount != amountBefore)
            {
                TicketItem.ManualAmount = DiscountedAmount;
            }
            TicketItem.GuiderList = TicketItemGuiderViewModel.SaleGuiders;
            return true;
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (!Apply())
                    {
                        AppMessageBox.Show("请输入正确的数量和金额".Localize());
                        return;
                    }
                    Close(DialogResult.OK);
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => Close(DialogResult.Cancel)); }
        }

        private void Close(DialogResult result)
        {
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
