/*
 * Drives the deposit payment method on the payment page. It finds deposits by customer phone
 * through the deposit service behind a loading dialog and keeps them as item view models. A
 * deposit is chosen by id, by record, or through a selection dialog. Selecting the payment hands
 * the chosen record to the deposit payment and clears the selection if that fails. Unselecting
 * closes the dialog, empties the list and clears the deposit on the payment. The requested pay
 * amount cannot be edited by the user here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using DepositPayment = PeltaLin.PaymentModule.Implementations.DepositPayment;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public class DepositPaymentViewModel : PaymentViewModel
    {
        private DepositItemViewModel _selectedDeposit;
        private readonly DepositPayment _depositPayment;

        /// <summary>
        /// The list is private and mutable; views see it only through the read-only DepositItems
        /// wrapper, which reflects every change made here.
        /// </summary>
        private readonly ObservableCollection<DepositItemViewModel> _depositItems =
            new ObservableCollection<DepositItemViewModel>();

        public DepositPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context,
            IPayment payment) : base(pageViewModel, context, payment)
        {
            this.CanUserSetRequestPayAmount = false;

            // The payment must be a DepositPayment, because the select and unselect paths call
            // SetDeposit on this field.
            this._depositPayment = payment as DepositPayment;
            // The command can run only for non-blank text; SearchDeposit repeats that check for
            // direct calls.
            this.SearchDepositCommand = new ActionCommand<string>(
                o => !string.IsNullOrWhiteSpace(o)
                , SearchDeposit);

            this.DepositItems = new ReadOnlyObservableCollection<DepositItemViewModel>(this._depositItems);
        }

        public ReadOnlyObservableCollection<DepositItemViewModel> DepositItems { get; }

        public DepositItemViewModel SelectedDeposit
        {
            get => _selectedDeposit;
            private set
            {
                _selectedDeposit = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public ICommand SearchDepositCommand { get; }

        /// <summary>
        /// Looks up an already loaded item by its trimmed id. It fails with a message when the id
        /// is empty, not in the list, or has a balance of exactly zero. SelectedDeposit changes
        /// only on success.
        /// </summary>
        public bool UseDeposit(string uid, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrEmpty(uid))
            {
                msg = "找不到订金，请检查！".Localize();
                return false;
            }

            uid = uid?.Trim();
            var deposit =
                this._depositItems.FirstOrDefault(o => o.Uid == uid);
            if (deposit is null)
            {
                msg = "找不到订金，请检查！".Localize();
                return false;
            }

            if (deposit.Balance == 0)
            {
                msg = "订金余额为零，无法使用！".Localize();
                return false;
            }

            SelectedDeposit = deposit;
            return true;
        }

        /// <summary>
        /// Takes a record directly, without needing it to be in the list. Null clears the selection
        /// and counts as success. A uid of 0 or a zero balance fails and leaves the selection
        /// unchanged; otherwise a new item wraps the record.
        /// </summary>
        public bool UseDeposit(DepositDTO deposit, out string msg)
        {
            msg = string.Empty;
            if (deposit is null)
            {
                SelectedDeposit = null;
                return true;
            }

            if (deposit.uid == 0)
            {
                msg = "找不到订金，请检查！".Localize();
                return false;
            }

            if (deposit.balance == 0)
            {
                msg = "订金余额为零，无法使用！".Localize();
                return false;
            }

            SelectedDeposit = new DepositItemViewModel(deposit);
            return true;
        }

        public void SetDepositItems(List<DepositDTO> deposits)
        {
            // Clearing comes first, so a null argument leaves the list empty.
            this._depositItems.Clear();
            if (deposits is null)
                return;

            foreach (var item in deposits)
            {
                this._depositItems.Add(new DepositItemViewModel(item));
            }
        }

        protected override bool OnSelectPayment()
        {
            var result = false;

            // The check below runs after the dialog call, so only a deposit chosen by then counts.
            if (SelectedDeposit is null)
            {
                Controller.OpenSelectDepositDialog(this);
            }

            if (SelectedDeposit != null)
            {
                var msg = "";
                if (!this._depositPayment.SetDeposit(SelectedDeposit.DepositDTO, out msg))
                {
                    Controller.ShowMessage(msg);
                }
                else
                {
                    result = true;
                }
            }

            // Any failure, whether nothing was chosen or the payment rejected the deposit, clears
            // the selection, so the next select opens the dialog again.
            if (!result)
            {
                SelectedDeposit = null;
                return false;
            }

            return base.OnSelectPayment();
        }

        protected override bool OnUnselectPayment()
        {
            Controller.CloseSelectDepositDialog();
            this._depositItems.Clear();
            SelectedDeposit = null;
            var tempMsg = "";
            // Passing null clears the deposit on the payment, and the returned message is ignored.
            this._depositPayment.SetDeposit(null, out tempMsg);
            return base.OnUnselectPayment();
        }

        public override bool ConfirmPayAmount(out string msg)
        {
            var result = base.ConfirmPayAmount(out msg);
            // In single-payment mode, when an amount is still owed after a successful confirm,
            // multi-payment mode is switched on so another method can cover the rest.
            if (result && this.PaymentPageViewModel.UseSinglePaymentMode &&
                this.PaymentPageViewModel.NeedPayAmount > 0)
            {
                this.PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();
            }

            return result;
        }

        public void SearchDeposit(string customerPhone)
        {
            if (string.IsNullOrWhiteSpace(customerPhone))
                return;

            // Input shorter than four characters shows a message and leaves the current list
            // untouched, since clearing happens only after this check.
            if (customerPhone.Length < 4)
            {
                Controller.ShowMessage("请至少输入4位有效数字！".Localize());
                return;
            }

            var msg = string.Empty;
            List<DepositDTO> depositList = null;
            // The list is cleared before the query, so a failed or empty search leaves it empty.
            _depositItems.Clear();
            var loggingChannelWindow = LoadingWindow.GetBuilder()
                .SetDescription("查询中...".Localize())
                .SetTask(() =>
                    ObjectsContainer.GetObject<IDepositServices>(false).QueryDepositList(
                        new DepositQueryRequestModel { phone = customerPhone }, out depositList, out msg)
                ).CreateWindow();
            // Only a true result counts as success, with depositList and msg filled through the
            // task's out parameters; false or null falls through to the error message.
            var result = loggingChannelWindow.ShowDialog();

            if (result == true)
            {
                // A null list counts as empty, and records without a positive balance are dropped.
                // For example, balances 50, 0 and -10 leave only the 50 item.
                depositList = (depositList ?? new List<DepositDTO>()).Where(o => o.balance > 0).ToList();
                if (depositList.Any())
                {
                    depositList.ForEach(o => _depositItems.Add(new DepositItemViewModel(o)));
                    return;
                }

                Controller.ShowMessage("查找不到相关订金！".Localize());
                return;
            }

            // An empty service message is replaced by a generic error text.
            msg = string.IsNullOrEmpty(msg) ? "查询订金出错！".Localize() : msg;
            Controller.ShowMessage(msg);
        }
    }
}
