/*
 * Backs the detail dialog for one looked-up web, group-buy or bargain order. It holds the ticket,
 * its items and the socket order data, and exposes display strings built from them.
 * WriteOffCommand sends the order down the write-off path chosen by OrderType. Each path calls
 * IWriteOffService and reports the outcome in a message box tied to OrderDetailWindow. Depending
 * on the path, it then prints when the AutoPrintOnlineOrder setting is on or raises
 * WebOrderWriteOffModuleEvent for other listeners. After any path the command closes the dialog,
 * so OrderDetailWindow needs to be set before the command runs.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using PeltaLin.Domain.Events;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
    public class OrderDetailViewModel : Bindable
    {
        /// <summary>
        /// Message boxes use this window as their owner, and Close() shuts it; Close() does nothing
        /// while it is null.
        /// </summary>
        public WindowEx OrderDetailWindow { get; set; }

        /// <summary>
        /// Both services are resolved from ObjectsContainer by field initializers, which run before
        /// either constructor body, once per instance.
        /// </summary>
        ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        IWriteOffService writeOffService = ObjectsContainer.GetObject<IWriteOffService>(false);

        #region Constructors
        public OrderDetailViewModel()
        {
        }

        /// <summary>
        /// Stores the given ticket and item list by reference; OrderNo, OrderUid, OrderType and the
        /// state fields must still be set by the builder.
        /// </summary>
        public OrderDetailViewModel(Ticket ticket, List<TicketItem> ticketItems)
        {
            Ticket = ticket;
            TicketItems = ticketItems;
        }
        #endregion

        #region Property
        public Ticket Ticket { get; set; }
        public List<TicketItem> TicketItems { get; set; }

        public SocketOrderInfo SocketOrderInfo { get; set; }

        /// <summary>
        /// OrderNo is what the normal write-off sends, while the group-buy and bargain paths send
        /// OrderUid converted to a string.
        /// </summary>
        public string OrderNo { get; set; }
        public long OrderUid { get; set; }
        public OrderType OrderType { get; set; }

        /// <summary>
        /// Prefers the day sequence ("# 12" for daySeq "12"), otherwise customer name and phone,
        /// otherwise an empty string; the written-off suffix is then appended, so an order with
        /// neither still shows just the suffix. Ticket must be non-null here.
        /// </summary>
        public string LineUp
        {
            get
            {
                string lineUp = "";
                if (!string.IsNullOrEmpty(Ticket.daySeq))
                {
                    lineUp = string.Format("# {0}", Ticket.daySeq);
                }
                else if(!string.IsNullOrEmpty(Ticket.Customer))
                {
                    lineUp = string.Format("{0} {1}", Ticket.Customer, Ticket.CustomerTel);
                }

                if (HasWriteOff)
                {
                    lineUp += " 已核销".Localize();
                }

                return lineUp;
            }
        }

        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// Year/month/day with a 24-hour clock, so five past three in the afternoon renders as
        /// 15:05.
        /// </summary>
        public string CreateDateTimeInfo
        {
            get
            {
                return CreateDateTime.ToString("yyyy/MM/dd HH:mm");
            }
        }

        /// <summary>
        /// HasWriteOff stops the normal path with a warning. State and KdsState are only read by
        /// DoWriteOff to choose between writing off here and handing off by event.
        /// </summary>
        public bool HasWriteOff { get; set; }
        public int State { get; set; }
        public int KdsState { get; set; }

        /// <summary>
        /// Returns an empty string instead of failing when no ticket is attached yet.
        /// </summary>
        public string TotalAmountInfo
        {
            get
            {
                if (Ticket == null)
                {
                    return string.Empty;
                }

                return PosTouch.AppConvert.ToMoney(Ticket.TotalAmount, false);
            }
        }

        ObservableCollection<ProductItemViewModel> products;
        public ObservableCollection<ProductItemViewModel> Products
        {
            get
            {
                return products;
            }
            set
            {
                products = value;
                RaiseNotifyPropertyChanged("Products");
            }
        }
        #endregion
        #region command
        /// <summary>
        /// A fresh command is built on each read. An OrderType not listed in the switch performs no
        /// write-off, yet the window still closes.
        /// </summary>
        public IViewCommand WriteOffCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    switch (OrderType)
                    {
                        case OrderType.Normal:
                            DoWriteOff();
                            break;

                        case OrderType.TG_PT:
                            DoWriteOff_TG_PT();
                            break;
                        case OrderType.KJ:
                            DoWriteOff_KJ();
                            break;
                    }
                    Close();
                });
            }
        }

        /// <summary>
        /// Normal-order path with three outcomes: already written off (warning only), written off
        /// directly here, or handed to event listeners.
        /// </summary>
        private void DoWriteOff()
        {
            if (HasWriteOff)
            {
                MessageBox.Show(Window.GetWindow(OrderDetailWindow), "网单已核销，请确认！".Localize(), "系统消息".Localize());
            }
            else
            {
                // Only the combination State 4 with KdsState 0 is written off through the service
                // here; every other combination goes to the event branch below.
                if (State == 4 && KdsState == 0)
                {
                    string msg = "";
                    if (!writeOffService.WriteOffOrder(OrderNo, out msg))
                    {
                        // The service may return false without a message, so a generic failure
                        // text fills the gap.
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = "修改网单核销状态失败！".Localize();
                        }
                        MessageBox.Show(Window.GetWindow(OrderDetailWindow), msg, "系统消息".Localize());
                    }
                    else
                    {
                        // When the setting is unset, the default is "1" for the catering industry
                        // version and "0" otherwise. On this path printing is requested through
                        // the Print event and happens only when SocketOrderInfo exists.
                        var isPrint = settingRepository.GetValue(SystemSettingKey.AutoPrintOnlineOrder, PosClientContext.IndustryVersion == IndustryVersion.Catering ? "1" : "0") == "1";
                        if (SocketOrderInfo != null)
                        {
                            if (isPrint)
                            {
                                var eventArgs = new WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction.Print) { SocketOrderInfo = SocketOrderInfo };
                                new WebOrderWriteOffModuleEvent().RaiseEvent(eventArgs);
                            }
                        }

                        // The success message is shown whether or not printing was requested.
                        MessageBox.Show(Window.GetWindow(OrderDetailWindow), "核销成功".Localize(), "系统消息".Localize());
                    }
                }
                else
                {
                    // No message is shown in this branch, and with no socket order data nothing at
                    // all happens before the dialog closes.
                    if (SocketOrderInfo != null)
                    {
                        var eventArgs = new WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction.WriteOff) { SocketOrderInfo = SocketOrderInfo };
                        new WebOrderWriteOffModuleEvent().RaiseEvent(eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Group-buy path: the service call runs inside WaitingWorkerThread.LockForWPF with a wait
        /// message, and msg is filled by the lambda's out argument and read afterwards.
        /// </summary>
        private void DoWriteOff_TG_PT()
        {
            string msg = "";
            if (WaitingWorkerThread.LockForWPF("正在核销团购网单，请稍等。。。".Localize(), () =>
            {
                return this.writeOffService.WriteOffGroupPurchaseOrder(this.OrderUid.ToString(), out msg);
            }))
            {
                // On success the service's own message is replaced by the fixed success text.
                msg = "核销成功！".Localize();
                MessageBox.Show(Window.GetWindow(OrderDetailWindow), msg, "系统消息".Localize());
                // Only a group-buy order built from a linked product order has a socket order, and so
                // a day sequence; one built from the group-buy detail alone has none (and nothing for
                // PrintManager to print), and goes on to the requery.
                if (SocketOrderInfo != null)
                {
                    var orderInfo = SocketOrderInfo.productOrder;
                    // The day-sequence fill-in is bracketed by GetProductOrderSeq before and
                    // UsedProductOrderSeq after, both keyed by the product order number; keep that
                    // order when changing it.
                    TicketSNBuilder.GetProductOrderSeq(orderInfo.OrderNO);
                    if (string.IsNullOrEmpty(orderInfo.daySeq))
                    {
                        IBrandService brandService = BrandNumberGeneratorFactory.Create();
                        // A brand number is generated only when the UseBrandNumber user setting
                        // equals "1"; otherwise daySeq stays empty. The value is written into the
                        // product order that is printed and sent in the event below.
                        if (ObjectsContainer.GetObject<IUserConfigRepository>(false).EqualsValue(UserConfigKeys.UseBrandNumber, "1"))
                        {
                            string sn = TicketSNBuilder.GetProductOrderSn(orderInfo.OrderNO);
                            orderInfo.daySeq = brandService.GenerateBrandNumber(sn);
                        }
                    }
                    TicketSNBuilder.UsedProductOrderSeq(orderInfo.OrderNO);
                }
                if (settingRepository.GetValue(SystemSettingKey.AutoPrintOnlineOrder, PosClientContext.IndustryVersion == IndustryVersion.Catering ? "1" : "0") == "1")
                {
                    PeltaLin.WebOrderWriteOffModule.WriteOff.PrintManager.Print(SocketOrderInfo);
                }

                // QueryAllWebOrder is raised after every successful group-buy write-off, whether
                // or not printing happened.
                var eventArgs = new WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction.QueryAllWebOrder) { SocketOrderInfo = SocketOrderInfo };
                new WebOrderWriteOffModuleEvent().RaiseEvent(eventArgs);
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "核销失败！".Localize();
                }
                MessageBox.Show(Window.GetWindow(OrderDetailWindow), msg, "系统消息".Localize());
            }
        }

        /// <summary>
        /// Bargain path: like the group-buy one, but with no day-sequence handling and no event
        /// afterwards, only the message and the optional print.
        /// </summary>
        private void DoWriteOff_KJ()
        {
            string msg = "";
            if (WaitingWorkerThread.LockForWPF("正在核销砍价网单，请稍等。。。".Localize(), () =>
            {
                return this.writeOffService.WriteOffBargainOrder(this.OrderUid.ToString(), out msg);
            }))
            {
                msg = "砍价核销成功".Localize();
                MessageBox.Show(Window.GetWindow(OrderDetailWindow), msg, "系统消息".Localize());
                if (settingRepository.GetValue(SystemSettingKey.AutoPrintOnlineOrder, PosClientContext.IndustryVersion == IndustryVersion.Catering ? "1" : "0") == "1")
                {
                    PeltaLin.WebOrderWriteOffModule.WriteOff.PrintManager.Print(SocketOrderInfo);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "核销失败！".Localize();
                }
                MessageBox.Show(Window.GetWindow(OrderDetailWindow), msg, "系统消息".Localize());
            }
        }
        #endregion

        #region close
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// Shared by both commands.
        /// </summary>
        void Close()
        {
            if (OrderDetailWindow != null)
            {
                OrderDetailWindow.Close();
            }
        }
        #endregion
    }
}
