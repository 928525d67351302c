using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;
using PosTouch.Views.Pages;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The refund-by-product screen (RefundProductPage): the sold lines of a ticket, each with the quantity the
    /// cashier gives back (RefundProductItemViewModel). ConfirmCommand closes the page with OK once at least one
    /// line has a refund quantity; the caller reads the chosen lines from RefundItems.
    /// </summary>
    public class RefundProductViewModel : BaseWinFormViewModel<RefundProductViewModel>
    {
        private bool isOpenKeyBoard;

        public RefundProductViewModel(string ticketSn, IEnumerable<V_TicketItem> soldItems)
        {
            TicketSn = ticketSn;
            RefundProductItems = (soldItems ?? Enumerable.Empty<V_TicketItem>())
                .Where(o => o != null && o.Quantity > 0)
                .Select(o => new RefundProductItemViewModel(this, o))
                .ToList();
        }

        public string TicketSn { get; private set; }

        public string Title
        {
            get { return "单据号:".Localize() + TicketSn; }
        }

        public List<RefundProductItemViewModel> RefundProductItems { get; private set; }

        /// <summary>
        /// A line of the ticket carries a serial number (the list then shows its column).
        /// </summary>
        public bool IsVisible
        {
            get { return RefundProductItems.Any(o => !string.IsNullOrEmpty(o.TicketItem.SN)); }
        }

        /// <summary>
        /// The cashier's switch of the number pad beside the refund quantities.
        /// </summary>
        public bool IsOpenKeyBoard
        {
            get { return isOpenKeyBoard; }
            set
            {
                isOpenKeyBoard = value;
                NotifyPropertyChanged(o => o.IsOpenKeyBoard);
            }
        }

        /// <summary>
        /// The line whose refund quantity the cashier last clicked.
        /// </summary>
        public RefundProductItemViewModel CurrentItem { get; internal set; }

        /// <summary>
        /// The lines given back and how many of each (after a confirmed screen).
        /// </summary>
        public List<RefundProductItemViewModel> RefundItems
        {
            get { return RefundProductItems.Where(o => o.RefundQuantityValue > 0).ToList(); }
        }

        /// <summary>
        /// False (msg says why) when no line has a refund quantity.
        /// </summary>
        public bool Confirm(out string msg)
        {
            msg = null;
            if (RefundItems.Count == 0)
            {
                msg = "请输入退货数量".Localize();
                return false;
            }
            return true;
        }

        public IViewCommand KeyboardCommand
        {
            get { return new ActionCommand(o => IsOpenKeyBoard = !IsOpenKeyBoard); }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    string msg;
                    if (!Confirm(out msg))
                    {
                        AppMessageBox.Show(msg);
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

    /// <summary>
    /// One sold line of the refund-by-product screen: what was sold (name, colour and size, prices, quantity, its
    /// trace codes or serial numbers, the batches it came from) and the quantity given back (RefundQuantity as the
    /// cashier types it; RefundQuantityValue, at most the sold quantity). A line sold from batches takes its
    /// refund quantity from the batch picker (BatchCommand), a line of several trace codes from the code picker
    /// (TraceCodeCommand).
    /// </summary>
    public class RefundProductItemViewModel : BaseWinFormViewModel<RefundProductItemViewModel>
    {
        private readonly RefundProductViewModel parent;
        private string refundQuantity;

        public RefundProductItemViewModel(RefundProductViewModel parent, V_TicketItem ticketItem)
        {
            this.parent = parent;
            TicketItem = ticketItem;
            TraceCodes = ticketItem.traceabilityCodes != null && ticketItem.traceabilityCodes.Count > 0
                ? ticketItem.traceabilityCodes.ToList()
                : (string.IsNullOrEmpty(ticketItem.SN) ? new List<string>() : ticketItem.SN.Split(',').Where(o => !string.IsNullOrWhiteSpace(o)).ToList());
            RefundBatches = new List<RefundProductBatchItemViewModel>();
            RefundTraceCodes = new List<string>();
        }

        public V_TicketItem TicketItem { get; private set; }

        public long ProductUId { get { return TicketItem.ProductUId; } }

        public string Name { get { return string.IsNullOrEmpty(TicketItem.Name) ? TicketItem.ProductName : TicketItem.Name; } }

        /// <summary>Colour and size: the product's first and second attributes ("y"/"n" flags read as none).</summary>
        public string Color { get { return AttributeText(TicketItem.BelongProduct?.attribute1); } }

        public string Size { get { return AttributeText(TicketItem.BelongProduct?.attribute2); } }

        public decimal SellPrice { get { return TicketItem.Price; } }

        public decimal PromotionPrice { get { return TicketItem.PromotionalPrice; } }

        public decimal Quantity { get { return TicketItem.Quantity; } }

        public List<string> TraceCodes { get; private set; }

        public string TraceCodeString
        {
            get { return TraceCodes.Count == 0 ? "-" : string.Join(",", RefundTraceCodes.Count > 0 ? RefundTraceCodes : TraceCodes); }
        }

        /// <summary>The line was sold from batches (its refund quantity comes from the batch picker).</summary>
        public bool IsBatch
        {
            get { return TicketItem.batchCosts != null && TicketItem.batchCosts.Count > 0; }
        }

        public string RefundQuantity
        {
            get { return refundQuantity; }
            set
            {
                refundQuantity = value;
                NotifyPropertyChanged(o => o.RefundQuantity);
            }
        }

        /// <summary>The refund quantity as a number: 0 when not a number or below 0, at most the sold quantity.</summary>
        public decimal RefundQuantityValue
        {
            get
            {
                decimal value;
                if (!decimal.TryParse(RefundQuantity, out value) || value < 0) return 0;
                return value > Quantity ? Quantity : value;
            }
        }

        /// <summary>The batches given back (from the batch picker).</summary>
        public List<RefundProductBatchItemViewModel> RefundBatches { get; internal set; }

        /// <summary>The trace codes given back (from the code picker).</summary>
        public List<string> RefundTraceCodes { get; internal set; }

        public IViewCommand BatchCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (!IsBatch) return;
                    var batchViewModel = new RefundProductBatchViewModel(this);
                    using (var form = ViewLocatorFactory.GetViewLocator().GoWithForm(new RefundProductBatchPage(batchViewModel)))
                    {
                        if (form.ShowDialogEx() == DialogResult.OK)
                        {
                            batchViewModel.ApplyTo(this);
                        }
                    }
                });
            }
        }

        public IViewCommand TraceCodeCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (TraceCodes.Count < 2) return;
                    var codes = new RefundSNProductItemViewModel(Name, TraceCodes, RefundTraceCodes);
                    if (Views.ChildViews.Ticket.SalesTicket.RefundSNProductItemView.ShowDialog(codes) == true)
                    {
                        codes.ApplyTo(this);
                    }
                });
            }
        }

        public IViewCommand RefundQuantityClickCommand
        {
            get { return new ActionCommand(o => parent.CurrentItem = this); }
        }

        internal void SetRefundTraceCodes(List<string> codes)
        {
            RefundTraceCodes = codes ?? new List<string>();
            RefundQuantity = RefundTraceCodes.Count.ToString();
            NotifyPropertyChanged(o => o.TraceCodeString);
        }

        private static string AttributeText(string value)
        {
            return value == "y" || value == "n" ? string.Empty : value;
        }
    }
}
