/*
 * Base view model for one payment-page operation (a "ticket") that is also an entry in the page's
 * order discount list. Its commands switch the page's operation area. SelectCommand shows this
 * instance there, BackCommand hands the area back to the page itself, and RemoveCommand drops the
 * instance from the discount list and has the page recompute totals. Subclasses hook in through
 * the virtual Load, RemoveOperate and RefreshCustomerInfo, and may replace any command. By default
 * the confirm and keyboard commands all end in BackCommand.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Systems;
using System.Collections.Generic;
using System.Windows.Forms;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public partial class TicketOperateViewModel : OrderDiscountOperateViewModel
    {
        /// <summary>
        /// Shared calculation state for the payment; subclasses read and update it, and it outlives
        /// this view model's visit to the operation area.
        /// </summary>
        protected PaymentCaculateContext context;
        protected PaymentPageViewModel pageViewModel;

        private string caption;
        private string detailContent;
        private decimal amount;
        private bool isOprating;

        public TicketOperateViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
            this.pageViewModel = pageViewModel;
            this.context = context;
        }

        public virtual void Load()
        {
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                // No change notification is raised, so a later change does not reach a bound view;
                // subclasses set it in their constructor.
                caption = value;
            }
        }
        public string DetailContent
        {
            get
            {
                return detailContent;
            }
            set
            {
                detailContent = value;
                NotifyPropertyChanged(o => o.DetailContent);
            }
        }
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                NotifyPropertyChanged(o => o.Amount);
            }
        }
        public bool IsOprating
        {
            get
            {
                return isOprating;
            }
            set
            {
                isOprating = value;
                NotifyPropertyChanged(o => o.IsOprating);
            }
        }
        /// <summary>
        /// Always reports success; nothing is checked.
        /// </summary>
        internal protected bool DoComplete()
        {
            return true;
        }

        public virtual PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                // Each read builds a new command; executing it makes this instance the content of
                // the page's operation area.
                return new PeltaLin.Core.ActionCommand(obj => pageViewModel.PaymentOpratePageData = this);
            }
        }

        public virtual PeltaLin.Core.IViewCommand ConfirmCommand
        {
            get
            {
                return BackCommand;
            }
        }

        public virtual PeltaLin.Core.IViewCommand KeyboardConfirmCommand
        {
            get
            {
                return ConfirmCommand;
            }
        }

        public virtual PeltaLin.Core.IViewCommand KeyboardCancelCommand
        {
            get
            {
                return BackCommand;
            }
        }

        public virtual PeltaLin.Core.IViewCommand BackCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand(obj =>
                {
                    // Releases the keyboard hook before handing the operation area back to the
                    // page itself.
                    WindowsWindowsHookHelper.UnRegisterKeyBoardHookToDisableNextCall();
                    pageViewModel.PaymentOpratePageData = pageViewModel;
                });
            }
        }

        public virtual PeltaLin.Core.IViewCommand RemoveCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand(obj =>
                {
                    // Creating an empty list first keeps the Remove call below from dereferencing
                    // null; removing from an empty list does nothing.
                    if (pageViewModel.Discounts == null)
                    {
                        pageViewModel.Discounts = new System.Collections.ObjectModel.ObservableCollection<OrderDiscountOperateViewModel>();
                    }

                    // The subclass undoes its effect on the context first; then this instance
                    // leaves the list and the page recomputes discounts and payments from what
                    // remains.
                    RemoveOperate();

                    pageViewModel.Discounts.Remove(this);
                    pageViewModel.RefreshOrderDiscountAndPayments();
                });
            }
        }

        /// <summary>
        /// Empty by default; overrides undo whatever the operation applied to the payment context.
        /// </summary>
        public virtual void RemoveOperate()
        {
        }

        public virtual void RefreshCustomerInfo()
        {
        }
    }
}
