/*
 * Collects a deposit amount, a member, a table and a remark, then takes payment by raising
 * `StoreOrderRequestPaymentEvent` with a `DepositPayment` wrapping a new order. When the payment
 * succeeds, it saves the deposit and its payments through `IDepositServices`, stores the returned
 * uid in `DepositUid` and closes the window. The table and remark are read from the child view
 * models, and `Refresh` re-raises them when those change.
 */
using PeltaLin.Core;
using PeltaLin.DepositModule.Payments;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;

namespace PeltaLin.DepositModule.ViewModels
{
    /// <summary>
    /// The deposit form (held in no part; written from its callers: ModuleMain, DepositTicketWindow,
    /// DoDepositPage, TableSelectViewModel, RemarkEditViewModel). The amount is paid through the
    /// payment module with a DepositPayment, then the deposit is saved with its payments.
    /// </summary>
    public class DoDepositViewModel : Bindable
    {
        private decimal money;
        private Customer customer;

        public DoDepositViewModel()
        {
            // Both child view models are given this form; `Table` and `Remark` read from them.
            TableSelectViewModel = new TableSelectViewModel(this);
            RemarkEditViewModel = new RemarkEditViewModel(this);
        }

        /// <summary>The window hosting the form; payment dialogs open over it.</summary>
        public Window window { get; set; }

        public TableSelectViewModel TableSelectViewModel { get; }

        public RemarkEditViewModel RemarkEditViewModel { get; }

        /// <summary>The table the deposit was started from (0 when none).</summary>
        public long TableUid { get; set; }

        public Customer Customer
        {
            get { return customer; }
            // Raises a change on every set, even when the value is the same.
            set { customer = value; RaiseNotifyPropertyChanged("Customer"); }
        }

        public decimal Money
        {
            get { return money; }
            set { money = value; RaiseNotifyPropertyChanged("Money"); }
        }

        /// <summary>Uid of the saved deposit; null until a deposit is saved.</summary>
        public long? DepositUid { get; private set; }

        /// <summary>
        /// `Remark` and `Table` are computed and do not raise changes on their own, so callers use
        /// `Refresh`.
        /// </summary>
        public string Remark => RemarkEditViewModel.Remark;

        /// <summary>The chosen table, else the table the form was opened for.</summary>
        public TableItemViewModel Table => TableSelectViewModel.CurrentTable
            ?? TableSelectViewModel.Areas?.SelectMany(o => o.Tables).FirstOrDefault(o => o.Uid == TableUid);

        public void Refresh()
        {
            RaiseNotifyPropertyChanged("Table");
            RaiseNotifyPropertyChanged("Remark");
        }

        /// <summary>
        /// A new command is built on every read.
        /// </summary>
        public IViewCommand DepositCommand => new ActionCommand(obj => DoDeposit());

        public bool DoDeposit()
        {
            // Zero or negative amounts stop here, before any payment.
            if (Money <= 0m)
            {
                PeltaLin.UIKit.Controls.MessageBox.Show(window, "请输入订金金额！".Localize(), "提示".Localize());
                return false;
            }

            // One uid serves as both `OrderUid` and, as text, `OrderSN`, which is later sent as
            // the bill number.
            var orderUid = UIdGenerator.CreateNew();
            var order = new DepositOrder { OrderUid = orderUid, OrderSN = orderUid + "", OrderAmount = Money, CreateTime = DateTime.Now, Remark = Remark };
            var payment = new Payments.DepositPayment(order) { paymentEntrance = PaymentEntrance.Deposit };
            var args = new StoreOrderRequestPaymentArgs(payment, PaymentEntrance.Deposit);
            new BaseWindowOwner(window).SetToOther(args);
            // `IsSuccessed` is read right after raising, so the payment must be settled on `args`
            // before `RaiseEvent` returns.
            new StoreOrderRequestPaymentEvent().RaiseEvent(args);
            if (!args.IsSuccessed)
            {
                return false;
            }

            // Read once, so the area and table name come from the same table.
            var table = Table;
            var request = new DepositSaveRequestModel
            {
                tel = Customer?.Tel,
                customerUid = Customer?.UId ?? 0,
                areaName = table?.AreaName,
                tableNumber = table?.Name,
                billNumber = order.OrderSN,
                remark = order.Remark,
                cashierUid = Cashier.Current.UId,
                createDatetime = order.CreateTime,
                items = (order.Paymemts ?? Enumerable.Empty<TicketPayment>()).Select(o => new Domain.Objects.DepositPayment
                {
                    paymentCode = o.PayMethodCode ?? 0,
                    paymentName = o.PayMethodName,
                    localOrderNo = o.localOrderNo,
                    externalOrderNo = o.externalOrderNo,
                    amount = o.Amount
                }).ToList()
            };
            // On failure the message is shown, the window stays open and `DepositUid` stays null.
            if (!ObjectsContainer.GetObject<IDepositServices>().AddDeposit(request, out var msg, out var depositUid))
            {
                PeltaLin.UIKit.Controls.MessageBox.Show(window, msg, "提示".Localize());
                return false;
            }

            // Set before closing, so callers can read it once the window is closed.
            DepositUid = depositUid;
            window?.Close();
            return true;
        }
    }
}
