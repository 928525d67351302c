/*
 * A view model for one debt subject's info panel. The constructor copies the subject info, derives
 * the available credit and expired-order text, and stores the window that owns all dialogs and
 * message boxes. Repay needs outstanding debt and cashier permission, then opens a repay check
 * dialog. Recharge needs no debt, asks for an amount, then DoRecharge creates a charge order and
 * raises a payment event. While DoRecharge runs, the application state is switched, and it is
 * reset when it finishes. On success it can print a ticket, then refreshes RepayViewModel.Current.
 * Only AccountBalance raises change notification.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketChargeModule.Models;
using PeltaLin.TicketChargeModule.Printer;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    public class ChargePeopleInfoViewModel : Bindable
    {
        /// <summary> 挂账还款窗口 </summary>
        public WindowEx RepayWindow;
        /// <summary>
        /// The backing field for AccountBalance, the only property here that notifies the view when
        /// it changes.
        /// </summary>
        private decimal accountBalance;

        public ChargePeopleInfoViewModel(PersonDebtSubjectInfo debtSubjectInfo, WindowEx window)
        {
            this.SubjectUid = debtSubjectInfo.uid;
            this.ChargePeopleName = debtSubjectInfo.name;
            this.ChargePeopleTel = debtSubjectInfo.tel;
            this.ChargePeopleJobStatus = debtSubjectInfo.jobStatus;
            this.ChargeLimit = debtSubjectInfo.creditLimit;
            this.UsedAmount = debtSubjectInfo.amountInArrear;
            // For example, a limit of 1000 with arrears of 300 gives 700. The value is not
            // clamped, so arrears above the limit give a negative amount.
            this.AvailableAmount = debtSubjectInfo.creditLimit - debtSubjectInfo.amountInArrear;
            this.AccountBalance = debtSubjectInfo.accountBalance;
            this.ExpiredOrderCount = debtSubjectInfo.expiredOrderCount;
            this.ExpiredOrderMoney = debtSubjectInfo.expiredOrderMoney;
            this.ChargePersonUid = debtSubjectInfo.personUid;

            // "children" maps to 1. Any other value, null included, maps to 0.
            Type = debtSubjectInfo.type == "children" ? 1 : 0;

            // A positive count is formatted with the expired money into localized text. A count of
            // zero or less shows "--".
            if (debtSubjectInfo.expiredOrderCount > 0)
            {
                ExpiredOrderInfo = string.Format("{0}单，共计金额：{1}".Localize(), debtSubjectInfo.expiredOrderCount, debtSubjectInfo.expiredOrderMoney);
            }
            else
            {
                ExpiredOrderInfo = "--";
            }
            RepayWindow = window;
        }

        public long SubjectUid { get; set; }
        public long ChargePersonUid { get; set; }
        /// <summary> 0 客户主体 1 挂账人主体 </summary>
        public int Type { get; set; }
        public string ChargePeopleName { get; set; }
        public string ChargePeopleTel { get; set; }
        public string ChargePeopleJobStatus { get; set; }
        public decimal ChargeLimit { get; set; }
        public decimal UsedAmount { get; set; }
        public decimal AvailableAmount { get; set; }
        public decimal AccountBalance
        {
            get { return accountBalance; }
            set
            {
                accountBalance = value;
                RaiseNotifyPropertyChanged("AccountBalance");
            }
        }
        public int ExpiredOrderCount { get; set; }
        public decimal ExpiredOrderMoney { get; set; }
        public string ExpiredOrderInfo { get; set; }

        public IViewCommand ShowDetailCommand => new ActionCommand(obj =>
        {
            // The detail window receives this view model itself and opens modally, owned by
            // RepayWindow.
            var wnd = new ChargeDetailWindow(this);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.SetOwner(RepayWindow);
            wnd.ShowDialog();
        });

        public IViewCommand RepayCommand => new ActionCommand(obj =>
        {
            // A used amount of zero or less blocks repayment.
            if (UsedAmount <= 0)
            {
                MessageBox.Show(Window.GetWindow(RepayWindow), "该挂账人无挂账欠款，无需还款！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            // Auth: Ticket.ChargeRepay001 挂账还款
            var requestArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Ticket_ChargeRepay001, true),
                EnableUseCashierManagerAuth = true
            };
            // Manager authorization is enabled here. A denied request returns without showing any
            // message.
            new RequestCashierManagerEvent().RaiseEvent(requestArgs);
            if (!requestArgs.IsSuccessed)
            {
                return;
            }
            var wnd = new RepayCheckWindow(new RepayCheckViewModel(this));
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            wnd.SetOwner(RepayWindow);
            bool? dialogResult = wnd.ShowDialog();
            // Only a true result refreshes. A false or null result (the dialog was closed) leaves
            // the data as it is.
            if (dialogResult != null && dialogResult.Value)
            {
                RepayViewModel.Current.Refresh();
            }
        });

        public IViewCommand RechargeCommand => new ActionCommand(obj =>
        {
            // Recharge is allowed only when UsedAmount is zero or less, the reverse of the repay
            // check.
            if (UsedAmount > 0)
            {
                MessageBox.Show(Window.GetWindow(RepayWindow), "挂账人存在待还款金额，无法充值！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            var amountViewModel = new RechargeAmountInputViewModel(this);
            var wnd = new RechargeAmountInputWindow(amountViewModel);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            wnd.SetOwner(RepayWindow);
            // The amount and print flag are read from the amount view model after the dialog
            // closes with true.
            if (wnd.ShowDialog() == true)
            {
                DoRecharge(amountViewModel.RechargeAmount, amountViewModel.IsPrintTicket);
            }
        });

        /// <summary>
        /// Returns true only when the payment event reports success. Exceptions are logged and
        /// return false without a message to the user.
        /// </summary>
        private bool DoRecharge(decimal orderAmount, bool isPrintTicket)
        {
            try
            {
                // The state holds BusinessProcessing while the recharge runs. The finally block
                // sets the fixed value TableChoosing on success, failure or exception, not the
                // earlier state.
                PosClientContext.ApplicationState = ApplicationState.BusinessProcessing;
                // One new uid serves as OrderUid and, as a string, as OrderSN. UsedAmount is 0 and
                // OrderAmount equals OriginalAmount.
                var orderUid = UIdGenerator.CreateNew();
                var paymentContext = new ChargeOrderRechargePaymentContext(new ChargeOrder()
                {
                    SubjectName = ChargePeopleName,
                    SubjectUid = SubjectUid,
                    SubjectPersonUid = ChargePersonUid,
                    UsedAmount = 0,
                    OrderUid = orderUid,
                    OrderSN = orderUid + "",
                    OrderAmount = orderAmount,
                    OriginalAmount = orderAmount,
                    Type = Type
                });

                BaseWindowOwner owner = new BaseWindowOwner(RepayWindow);
                StoreOrderRequestPaymentArgs args = new StoreOrderRequestPaymentArgs(paymentContext, PaymentEntrance.CreditOrderRechargePayment, false);
                var ev = new StoreOrderRequestPaymentEvent();
                // The owner window is copied onto the args before the event is raised.
                owner.SetToOther(args);
                ev.RaiseEvent(args);
                if (args.IsSuccessed)
                {
                    MessageBox.Show(Window.GetWindow(RepayWindow), "挂账充值成功！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);

                    if (isPrintTicket)
                    {
                        // Printing happens after the success message. PrintRechargeTicket catches
                        // its own errors, so a print failure still returns true.
                        PrintRechargeTicket(orderAmount);
                    }

                    RepayViewModel.Current.Refresh();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账充值异常".Localize(), ex);
                return false;
            }
            finally
            {
                PosClientContext.ApplicationState = ApplicationState.TableChoosing;
            }
        }

        private void PrintRechargeTicket(decimal orderAmount)
        {
            try
            {
                // AccountBalance is read here, before RepayViewModel.Current.Refresh() runs.
                RechargeTicketPrinter.Print(RechargeTicketPrinter.BuildFromRecharge(
                    ChargePeopleName,
                    AccountBalance,
                    orderAmount,
                    DateTime.Now,
                    SecurityContext.Cashier.Name,
                    SecurityContext.Cashier.JobNumber));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账充值小票打印异常".Localize(), ex);
                MessageBox.Show(Window.GetWindow(RepayWindow), "挂账充值成功，但小票打印失败，可稍后在余额变动明细中补打。".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
            }
        }
    }
}
