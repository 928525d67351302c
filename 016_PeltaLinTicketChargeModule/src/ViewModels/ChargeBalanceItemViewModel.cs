/*
 * A row model for one balance-change log entry in a charge balance list. The constructor turns the
 * log into display text: time, a type label, the refund pay method and the account. It keeps the
 * raw log for two commands, recharge refund and ticket reprint, and for the two flags that gate
 * them. The refund runs in order: check the record, ask for cashier permission through an event,
 * apply the cashier's cancel-days limit, reverse a UnionPay device payment when one applies, then
 * refund on the server and refresh the parent list. ParentModel supplies the window that owns
 * every message box, and the charge person's name for reprints.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketChargeModule.Models;
using PeltaLin.TicketChargeModule.Printer;
using PeltaLin.UIKit.Controls;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Domain.Services.Implementations;
using PosTouch;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    public class ChargeBalanceItemViewModel : Bindable
    {
        /// <summary>
        /// When data is null, every display property keeps its default (null strings, zero
        /// amounts), and both capability flags are false.
        /// </summary>
        public ChargeBalanceItemViewModel(ChargeBalanceViewModel parentModel, DebtSubjectBalanceChangeLogBo data)
        {
            ParentModel = parentModel;
            changeLog = data;
            if (data != null)
            {
                ChangeDateTime = data.datetime.ToString("yyyy/MM/dd HH:mm:ss");
                this.OldBalance = data.oldBalance;
                this.ChangeBalance = data.changeBalance;
                this.NewBalance = data.newBalance;

                // This label is the fallback: type 1 and any type not matched below, such as 0 or
                // 7, keep it.
                ChangeType = "挂账还款结余".Localize();
                if (data.type == 2)
                {
                    ChangeType = "挂账还款".Localize();
                }
                else if (data.type == 3)
                {
                    ChangeType = "还款结余反结账".Localize();
                }
                else if (data.type == 4)
                {
                    ChangeType = "还款撤销".Localize();
                }
                else if (data.type == 5)
                {
                    ChangeType = "充值".Localize();
                    // A rechargeRefundStatus of 1 marks a recharge that has already been refunded.
                    // The same value turns off CanRechargeRefund and CanReprintRechargeTicket.
                    if (data.rechargeRefundStatus == 1)
                    {
                        ChangeType += "（已撤销）".Localize();
                    }
                }
                else if (data.type == 6)
                {
                    ChangeType = "充值撤销".Localize();
                }

                // Only types 1 and 5 show a pay method, with a localized "unknown" label when it
                // is empty. Every other type shows "--".
                if (data.type == 1 || data.type == 5)
                {
                    if (string.IsNullOrEmpty(data.refundPayMethod))
                    {
                        RefundPayMethod = "未知支付方式".Localize();
                    }
                    else
                    {
                        RefundPayMethod = data.refundPayMethod;
                    }
                }
                else
                {
                    RefundPayMethod = "--";
                }

                this.StoreName = data.account;
            }
        }

        public ChargeBalanceViewModel ParentModel
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the raw log that the commands read: type, status, datetime, changeBalance,
        /// refundPayMethodCode, payDeviceResult and relateUid.
        /// </summary>
        DebtSubjectBalanceChangeLogBo changeLog { get; set; }
        public string ChangeDateTime { get; set; }
        public decimal OldBalance { get; set; }
        public decimal ChangeBalance { get; set; }
        public decimal NewBalance { get; set; }
        public string ChangeType { get; set; }
        public string RefundPayMethod { get; set; }
        public string StoreName { get; set; }

        /// <summary>
        /// This is the same condition as ChargeRechargeActionRule.CanReprint, so the refund and
        /// reprint flags always agree for a given record.
        /// </summary>
        public bool CanRechargeRefund => changeLog != null && changeLog.type == 5 && changeLog.rechargeRefundStatus != 1;

        public bool CanReprintRechargeTicket => changeLog != null && ChargeRechargeActionRule.CanReprint(changeLog.type, changeLog.rechargeRefundStatus);

        /// <summary>
        /// Each get builds a new command. The body repeats its own checks, so it does not rely on
        /// the bound button being disabled.
        /// </summary>
        public IViewCommand RechargeRefundCommand => new ActionCommand(obj =>
        {
            if (changeLog == null)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "余额变动数据异常！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            if (changeLog.type != 5)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "非充值操作无法撤销！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            if (changeLog.rechargeRefundStatus == 1)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "该充值操作已撤销，请确认！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            // Auth: ChargeManage.Cancel001 挂账记录还款充值记录撤销
            var requestArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.ChargeManage_Cancel001, false),
                EnableUseCashierManagerAuth = false
            };
            // RaiseEvent fills IsSuccessed on the same args instance. Manager authorization is
            // switched off in these args.
            new RequestCashierManagerEvent().RaiseEvent(requestArgs);
            if (!requestArgs.IsSuccessed)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "【您无权限执行此操作】".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            // A limit that is null, zero or negative means no limit. For example, with a limit of
            // 7, a record 8.5 days old is blocked. One exactly 7.0 days old passes, because the
            // comparison is strict.
            var ticketRange = PosTouch.DAL.CashierService.GetCashierExt(SecurityContext.Cashier.UId);
            if (ticketRange != null
                && ticketRange.CancelTicketDaysLimit != null
                && ticketRange.CancelTicketDaysLimit > 0
                && (DateTime.Now - changeLog.datetime).TotalDays > ticketRange.CancelTicketDaysLimit)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow),
                    string.Format("此单据已超过{0}天，无法执行此操作！".Localize(), ticketRange.CancelTicketDaysLimit.Value),
                    "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            // Looks up the payment whose code matches the stored refundPayMethodCode among
            // recharge-entrance payments. If nothing matches, the device step is skipped and the
            // server refund runs directly.
            IPayment paymentSelected = ObjectsContainer.GetObject<IPaymentServices>()
                .GetPayments(PaymentEntrance.CreditOrderRechargePayment, false, true).FirstOrDefault(T => T.GetPaymentCode() == changeLog.refundPayMethodCode);

            // For UnionPay, the device transaction is reversed before the server refund. If
            // payDeviceResult does not deserialize, that step is skipped silently. A failed
            // reversal stops here and makes no server call.
            if (paymentSelected != null && paymentSelected.PayMethodType == PayMethodType.UnionPay)
            {
                var payResult = JsonHelper.ToObject<PayDeviceResult>(changeLog.payDeviceResult, null);
                if (payResult != null)
                {
                    // The payment is initialized with the log's changeBalance as its amount before
                    // the cancel call.
                    paymentSelected.InitWithTicketPayment(new TicketPayment(paymentSelected.GetPaymentCode().ToString(), changeLog.changeBalance));
                    LocalDevicePay localDevicePay = paymentSelected as LocalDevicePay;
                    string errMsg = "";
                    if (!localDevicePay.Cannel(payResult, ref errMsg))
                    {
                        if (string.IsNullOrEmpty(errMsg))
                        {
                            errMsg = "银联退款失败，请确认！".Localize();
                        }
                        MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), errMsg, "系统消息".Localize(), MessageBoxButton.OK);
                        return;
                    }
                }
            }

            var chargeOrderService = ObjectsContainer.GetObject<IChargeOrderServices>();

            // LockForWPF shows the wait text while the delegate runs, then returns the delegate's
            // bool. The service message in msg is dropped, and the refund is keyed by relateUid.
            if (WaitingWorkerThread.LockForWPF("正在进行挂账充值撤销，请稍等。。。".Localize(), () =>
             {
                 string msg = "";
                 return chargeOrderService.DebtRechargeRefund(new DebtRechargeRefundRequestModel() { uid = changeLog.relateUid }, out msg);
             }))
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "挂账充值撤销成功！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                // The parent reloads its list, so this row is replaced by one that shows the
                // refunded status.
                ParentModel.Refresh();
            }
            else
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "挂账充值撤销失败！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
            }

        });

        /// <summary>
        /// Reprint builds the ticket from this log, the parent's charge person name and the
        /// logged-in cashier. Print exceptions are logged and reported, not rethrown.
        /// </summary>
        public IViewCommand ReprintRechargeTicketCommand => new ActionCommand(obj =>
        {
            if (!CanReprintRechargeTicket)
            {
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "当前记录不支持补打充值小票！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return;
            }

            try
            {
                RechargeTicketPrinter.Print(RechargeTicketPrinter.BuildFromBalanceLog(
                    ParentModel.ChargePeopleInfo.ChargePeopleName,
                    changeLog,
                    SecurityContext.Cashier.Name,
                    SecurityContext.Cashier.JobNumber));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账充值小票补打异常".Localize(), ex);
                MessageBox.Show(Window.GetWindow(ParentModel.ChargeBalanceWindow), "充值小票补打失败，请检查打印机后重试！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
            }
        });
    }
}
