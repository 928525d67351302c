/*
 * Handles the last confirmation step of a payment page. The confirm command sets whether a ticket
 * is printed, based on the kind of calculation context, asks for the member's password when
 * needed, and then runs Completed. Completed rechecks the member balance and asks the context and
 * any ticket discount view models to confirm. It then runs every selected payment inside a modal
 * mask form and refunds paid entries when a later step fails. Finally it completes the order,
 * either in line or on a background task, tells the customer display and goes back one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using System.Windows.Forms;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.CustomerPwd;
using PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking;
using PosTouch.ViewModels.Payments.PaymentCaculateContexts;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class CompletedTransactionViewModel : BaseWPFViewModel<CompletedTransactionViewModel>
    {
        private PaymentPageViewModel pageViewModel;
        private PaymentCaculateContext context;

        /// <summary>
        /// Backing field for IsPrint. The constructor resets it to false, and ConfirmCommand reads
        /// it only when IsClickHotKey is true.
        /// </summary>
        private bool isPrint;
        /// <summary>
        /// Re-entry guard for ConfirmCommand, tested and set under syncState so a second confirm
        /// returns at once while one is still running.
        /// </summary>
        private bool running = false;
        private object syncState = new object();
        /// <summary>
        /// True when at least one selected payment has the pass payment code. A null
        /// SelectedPayments list gives false.
        /// </summary>
        public  bool HasPassProductCost
        {
            get
            {
                return context.SelectedPayments?.Any(o => o.GetPaymentCode() == (int)PaymentCode.通票方式) ?? false;
            }
        }

        /// <summary>
        /// Example: payable 100, pass product amount 30 and third-party coupon amount 10 give 100 -
        /// 30 - 10 = 70.
        /// </summary>
        public decimal PayableAmountWithoutPassProductCost
        {
            get
            {                
                return context.PayableAmount- context.GetPassProductAmount()- context.GetPeltaLinThridCouponPayAmount();
            }
        }
        public decimal PayableAmount
        {
            get
            {
             
                return context.PayableAmount;
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                // Each read of the property builds a new command, but every instance shares the
                // same running flag and lock object.
                return new ActionCommand((obj) =>
                {
                    // The flag is checked and set as one locked step. The finally block clears it
                    // again after an early return, such as a failed password check, or after an
                    // exception.
                    lock (syncState)
                    {
                        if (running)
                            return;
                        running = true;
                    }
                    try
                    {
                        if (context is TicketPaymentCaculateContext)
                        {
                            if (!CheckCustomerPwd())
                                return;
                            // A hot-key confirm takes the print choice from IsPrint. A normal
                            // confirm takes it from the SavePrintType setting.
                            if (IsClickHotKey)
                                (context as TicketPaymentCaculateContext).SetIsPrintTicket(IsPrint);
                            else
                            {
                                var sysRep = ObjectsContainer.GetObject<ISystemSettingRepository>();
                                string printBill = sysRep.GetValue(SystemSettingKey.SavePrintType);
                                // Values "1" and "2" turn printing on. Any other value, including
                                // null, turns it off.
                                if (printBill == "1" || printBill == "2")
                                {
                                    (context as TicketPaymentCaculateContext).SetIsPrintTicket(true);
                                }
                                else
                                    (context as TicketPaymentCaculateContext).SetIsPrintTicket(false);
                            }
                        }
                        else if (context is PaymentCaculateContexts.Appointment.Baking.SocketOrderPaymentCaculateContext)
                        {
                            var sysRep = ObjectsContainer.GetObject<ISystemSettingRepository>();
                            string printBill = sysRep.GetValue(SystemSettingKey.SavePrintType);
                            if (printBill == "1" || printBill == "2")
                            {
                                (context as PaymentCaculateContexts.Appointment.Baking.SocketOrderPaymentCaculateContext).SetIsPrintTicket(true);
                            }
                            else
                                (context as PaymentCaculateContexts.Appointment.Baking.SocketOrderPaymentCaculateContext).SetIsPrintTicket(false);
                        }
                        else if (context is PaymentCaculateContexts.Appointment.Baking.BalancePaymentCaculateContext)
                        {
                            var sysRep = ObjectsContainer.GetObject<ISystemSettingRepository>();
                            string printBill = sysRep.GetValue(SystemSettingKey.SavePrintType);
                            if (printBill == "1" || printBill == "2")
                            {
                                (context as PaymentCaculateContexts.Appointment.Baking.BalancePaymentCaculateContext).SetIsPrintTicket(true);
                            }
                            else
                                (context as PaymentCaculateContexts.Appointment.Baking.BalancePaymentCaculateContext).SetIsPrintTicket(false);
                        }

                        // A context of any other type reaches Completed with no print choice set
                        // here.
                        Completed();
                    }
                    finally
                    {
                        running = false;
                    }
                    
                });
            }
        }

        /// <summary>
        /// Returns true without any dialog when no check is needed. Otherwise it returns true only
        /// when the password page closes with OK, and the form is disposed either way.
        /// </summary>
        private bool CheckCustomerPwd()
        {
            if (IsNeedCheckCustomerPwd())
            {
                var model = new CheckCustomerPwdViewModel(context.Customer.Password);
                using (var frm = ViewLocatorFactory.GetViewLocator().GoWithForm(new PosTouch.Views.Pages.CheckCustomerPwdPage(model)))
                {
                    if (frm.ShowDialogEx() == DialogResult.OK)
                        return true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A check needs a ticket context whose customer has UId &gt; 0 and a non-empty password.
        /// If a selected payment uses the stored-value card, pass or points code, the user config
        /// key must equal "1". Otherwise the user option's CustomerPayAuth must be 1, and a null
        /// option gives false.
        /// </summary>
        private bool IsNeedCheckCustomerPwd()
        {
            var ticket = context as TicketPaymentCaculateContext;
            if (ticket == null || ticket.Customer == null || ticket.Customer.UId <= 0 || string.IsNullOrEmpty(ticket.Customer.Password))
                return false;

            var cfgRepo = ObjectsContainer.GetObject<IUserConfigRepository>();
            var optRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
            return ticket.SelectedPayments.Find(T => T.GetPaymentCode() == (int)PaymentCode.储值卡) != null ||
                ticket.SelectedPayments.Find(T => T.GetPaymentCode() == (int)PaymentCode.通票方式) != null ||
                ticket.SelectedPayments.Find(T => T.GetPaymentCode() == (int)PaymentCode.积分支付) != null ? cfgRepo.EqualsValue(UserConfigKeys.Application_CustomerPayAuth,"1") : optRepo.Get()?.CustomerPayAuth == 1;
        }

        /// <summary>
        /// SavePrintType "1" picks the first label key. Every other value picks the plain one.
        /// </summary>
        public string ConfirmTextInfo
        {
            get
            {
                var sysRep = ObjectsContainer.GetObject<ISystemSettingRepository>();
                if (sysRep.GetValue(SystemSettingKey.SavePrintType) == "1")
                {
                    return "Key_确认收款并打印小票".Localize("Full", "确认收款并打印小票");
                }
                return "Key_确认收款".Localize("Full", "确认收款");
            }
        }

        /// <summary>
        /// The print checkbox is shown only when SavePrintType is "2", the same value that makes
        /// the print choice matter.
        /// </summary>
        public bool IsShowPrintCheck
        {
            get
            {
                var sysRep = ObjectsContainer.GetObject<ISystemSettingRepository>();
                return sysRep.GetValue(SystemSettingKey.SavePrintType) == "2";
            }
        }

        public bool IsPrint
        {
            get
            {
                return isPrint;
            }
            set
            {
                isPrint = value;
                NotifyPropertyChanged(T => T.IsPrint);
            }
        }

        /// <summary>
        /// Not set in this class. When true, ConfirmCommand copies IsPrint into a ticket context
        /// instead of reading the setting.
        /// </summary>
        public bool IsClickHotKey { set; get; }

        public CompletedTransactionViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
        {
            this.pageViewModel = pageViewModel;
            this.context = context;
            IsPrint = false;
            // Sends the payable amount to the customer display as soon as the view model is built.
            CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(EventOperateType.Kitchen, EventAction.Pay, null, null, context.PayableAmount));
        }

        /// <summary>
        /// Builds a fixed-width summary: each label is padded right to 8 characters and each amount
        /// padded left to 16. A discount follows a payment only when it is above zero, change only
        /// when above zero, and the queue number and delivery value only when non-empty.
        /// </summary>
        private string getPayInfo(decimal totalAmount, List<IPayment> payments,decimal giveChange, string deliverValue, string lineUp)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(StringHelper.PadRight($"{"总额：".Localize()}", 8, " "));
            builder.AppendLine(AppConvert.ToMoney(totalAmount).PadLeft(16));
            builder.AppendLine();
            foreach (IPayment payment in payments)
            {
                builder.Append(StringHelper.PadRight($"{PayMehodToText.Get(payment.PaymentName)}：", 8, " "));
                builder.Append(AppConvert.ToMoney(payment.BookAmount).PadLeft(16));
                if (payment.PaymentDiscountAmount > 0m)
                {
                    builder.Append("，优惠：".Localize());
                    builder.AppendLine(AppConvert.ToMoney(payment.PaymentDiscountAmount));
                }
                builder.AppendLine();
            }
            if (giveChange > 0m)
            {
                builder.Append(StringHelper.PadRight($"{"找零：".Localize()}", 8, " "));
                builder.AppendLine(AppConvert.ToMoney(giveChange).PadLeft(16));
            }
         
            builder.AppendLine();
            if (!string.IsNullOrEmpty(lineUp))
            {
                builder.Append(StringHelper.PadRight($"{"牌号：".Localize()}", 8, " "));
                builder.AppendLine(lineUp.PadLeft(16));
            }
            if (!string.IsNullOrEmpty(deliverValue))
            {
                builder.Append(StringHelper.PadRight($"{"点送：".Localize()}", 8, " "));
                builder.AppendLine(deliverValue.PadLeft(16));
            }

            return builder.ToString();
        }

        private void Completed()
        {
            string msg;
            // Reloads the member to catch a balance that changed after the payments were chosen.
            if (context.Customer != null && context.Customer.UId > 0)
            {
                Customer dbCustomer;
                if (CustomerManager.QueryCustomerByUid(SecurityContext.Account, context.Customer.UId, out dbCustomer))
                {
                    // Only Money is compared, but Point is copied along with it so both come from
                    // the same reload.
                    if (dbCustomer.Money != context.Customer.Money)
                    {
                        context.Customer.Money = dbCustomer.Money;
                        context.Customer.Point = dbCustomer.Point;

                        // With a stored-value payment selected, that payment is removed and
                        // selected again so its amount is entered anew, and completion stops.
                        // Without one, completion goes on with the refreshed balance.
                        if (pageViewModel?.SelectedPayments?.FirstOrDefault(o => o.PaymentCode == (int)PaymentCode.储值卡) is PaymentViewModel memberPayment)
                        {
                            ViewCommandExecutor.RunCommand(memberPayment.RemovePaymentCommand);
                            ViewCommandExecutor.RunCommand(memberPayment.SelectCommand);
                            AppMessageBox.Show(string.Format("检测到会员金额发生变化,当前会员余额{0:N2}，请重新确认储值卡支付金额！".Localize(), dbCustomer.Money));
                            return;
                        }
                    }
                }
            }
            // If the context rejects the order, the message is shown before any payment has been
            // run.
            if (!context.OrderConfirmation(out msg))
            {
                AppMessageBox.Show(msg);
                return;
            }
            // Each TicketOperateViewModel discount must complete. The first one that returns false
            // stops completion without a message from this method.
            if (pageViewModel.Discounts != null)
            {
                foreach (var o in pageViewModel.Discounts)
                {
                    if (o is TicketOperateViewModel)
                    {
                        if (!(o as TicketOperateViewModel).DoComplete())
                        {
                            return;
                        }
                    }
                }
            }
            // The mask form runs the payments in its Action, and its dialog result tells whether
            // all of them went through.
            using (var frmML = new frmMaskLayer())
            {
                frmML.Action += new Action(() =>
                    {
                        var payments = pageViewModel.SelectedPayments.ToList();  //拷贝出来重新排序，不影响原有收款方式顺序。
                        if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
                        {
                            // The comparison puts DQCardPaymentViewModel entries ahead of the
                            // rest, and only for that edition string.
                            payments.Sort((x, y) => {
                                if (x is DQCardPaymentViewModel) {
                                        return (-1);
                                }
                                else if (y is DQCardPaymentViewModel) {
                                        return 1;
                                }
                                else
                                    return 0;
                            });
                        }
                        foreach (var model in payments)
                        {
                            // The first failed payment ends the loop, so later payments are never
                            // tried. Earlier successful ones are refunded only in that edition.
                            if (!model.DoPay())
                            {
                                if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
                                    DoErrorRefund(payments);
                                frmML.DialogResult = DialogResult.No;
                                frmML.Close();
                                return;
                            }
                        }

                        frmML.DialogResult = DialogResult.OK;
                        frmML.Close();
                    });
                // Any result other than OK ends Completed here without a refund from this method.
                if (!(frmML.ShowDialogEx() == DialogResult.OK))
                {
                    return;
                }
            }
            // OnCompletedBefore runs after all payments succeeded. If it fails here, the payments
            // already made are refunded and the method returns.
            if (!context.OnCompletedBefore(out msg))
            {
                AppMessageBox.Show(msg);
                DoErrorRefund(pageViewModel.SelectedPayments);
                return;
            }
           
            // When sync completion is off, OnCompleted runs on a thread-pool task. The PayFinish
            // event and page navigation below then go ahead without waiting, so a failure message
            // can appear after the page has closed.
            if (context.EnableSyncComplete())
            {
                if (!context.OnCompleted(out msg))
                {
                    AppMessageBox.Show(msg);
                }
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    if (!context.OnCompleted(out msg))
                    {
                        AppMessageBox.Show(msg);
                        return;
                    }
                });
            }
            // Tells the customer display that payment finished, then marks the page result true
            // and goes back one page.
            CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(EventOperateType.Kitchen, EventAction.PayFinish));
            CurrentPage.PageDialogResult = true;
            ViewLocator.Back(1);
        }

        /// <summary>
        /// Skips entries whose Payed is false and keeps going after a failed refund. The message
        /// from each refund is overwritten and not shown. One combined warning with the order
        /// serial number appears if any refund failed.
        /// </summary>
        public void DoErrorRefund(IEnumerable<PaymentViewModel> payments)
        {
            string msg = string.Empty;
            bool isError = false;
            foreach (var payment in payments)
            {
                if (!payment.Payed)
                    continue;
                if (!payment.DoRefund(out msg))
                {
                    isError = true;
                }
            }
            if (isError)
                AppMessageBox.Show(string.Format("单据号【{0}】支付失败，部分支付未能正常退款！请保留此单据号，反馈银豹售后技术支持协助确认处理。".Localize(), context.GetOrderSN()));
        }

        /// <summary>
        /// Hands the back action to the payment page's own BackCommand.
        /// </summary>
        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    ViewCommandExecutor.RunCommand(pageViewModel.BackCommand);
                });
            }
        }
    }
}
