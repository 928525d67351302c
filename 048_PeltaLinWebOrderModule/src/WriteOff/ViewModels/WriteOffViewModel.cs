/*
 * Drives the write-off entry screen. Confirmed classifies the typed or scanned Barcode as a
 * group-buy, web or bargain order. That path queries the order behind a wait dialog and builds an
 * OrderDetailViewModel through OrderDataParse.Get. DoWriteOff then opens the detail dialog modally
 * and clears the input once it closes. Every error is reported in a message box owned by
 * WriteOffWindow. The single shared instance from Current keeps Barcode and the window reference
 * between uses.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
    public class WriteOffViewModel : Bindable
    {
        /// <summary>
        /// Set by the view; it is the message-box owner and the window CloseCommand closes.
        /// </summary>
        public WindowEx WriteOffWindow;
        static WriteOffViewModel current;

        IWriteOffService writeOffService = ObjectsContainer.GetObject<IWriteOffService>(false);

        private WriteOffViewModel()
        {
        }

        /// <summary>
        /// Created lazily on first read; the private constructor makes this the only instance.
        /// </summary>
        public static WriteOffViewModel Current
        {
            get
            {
                if (current == null)
                {
                    current = new WriteOffViewModel();
                }

                return current;
            }
        }

        string barcode;
        public string Barcode
        {
            get
            {
                return barcode;
            }
            set
            {
                barcode = value;
                RaiseNotifyPropertyChanged("Barcode");
            }
        }

        /// <summary>
        /// Upper-cases the barcode and removes every "TG" and "PT" before parsing; "tg12345"
        /// becomes 12345, while "TGX1" fails to parse and stops here.
        /// </summary>
        void WriteOff_PT_TG()
        {
            long orderUid = 0;

            if (!long.TryParse(Barcode.ToUpper().Replace("TG", "").Replace("PT", ""), out orderUid))
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "团购单据号异常，请确认！".Localize(), "系统消息".Localize());
                return;
            }

            OrderDetailViewModel orderDetailViewModel = null;
            string msg = "";
            // The lambda returns false only when the group-buy detail query returns null, so msg
            // is empty on that branch and the not-found fallback is shown.
            if (WaitingWorkerThread.LockForWPF("正在查询团购网单信息，请稍等。。。".Localize(), () =>
            {
                GroupPurchaseOrderDetail groupPurchaseOrderInfo = this.writeOffService.QueryGroupPurchaseOrderDetail(orderUid);
                if (groupPurchaseOrderInfo == null)
                {
                    return false;
                }

                //如果有关联订单，查询对应订单信息
                if (string.IsNullOrEmpty(groupPurchaseOrderInfo.productOrderNo))
                {
                    orderDetailViewModel = OrderDataParse.Get(groupPurchaseOrderInfo);
                }
                else
                {
                    SocketOrderInfo socketOrderInfo = null;
                    //服务器有订单信息
                    ObjectsContainer.GetObject<IProductOrderServices>(false).QueryProductOrderInfoForClient(groupPurchaseOrderInfo.productOrderNo, out socketOrderInfo, out msg, "");

                    // When the linked product order comes back incomplete, the model falls back to
                    // the group-buy detail alone.
                    if (socketOrderInfo != null && socketOrderInfo.productOrder != null && socketOrderInfo.productOrderItemList != null)
                    {
                        orderDetailViewModel = OrderDataParse.Get(socketOrderInfo, OrderType.TG_PT, groupPurchaseOrderInfo.uid);
                    }
                    else
                    {
                        orderDetailViewModel = OrderDataParse.Get(groupPurchaseOrderInfo);
                    }
                }

                return true;
            }))
            {
                DoWriteOff(orderDetailViewModel);
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "找不到对应的团购单据，请确认！".Localize();
                }
                MessageBox.Show(Window.GetWindow(WriteOffWindow), msg, "系统消息".Localize());
            }
        }

        /// <summary>
        /// Same flow as the group-buy lookup, with "KJ" stripped and bargain order queries.
        /// </summary>
        void WriteOff_KJ()
        {
            long orderUid = 0;

            if (!long.TryParse(Barcode.ToUpper().Replace("KJ", ""), out orderUid))
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "砍价单据号异常，请确认！".Localize(), "系统消息".Localize());
                return;
            }

            OrderDetailViewModel orderDetailViewModel = null;
            string msg = "";
            if (WaitingWorkerThread.LockForWPF("正在查询砍价网单信息，请稍等。。。".Localize(), () =>
            {
                BargainOrderDetail bargainOrderInfo = this.writeOffService.QueryBargainOrderDetail(orderUid);
                if (bargainOrderInfo == null)
                {
                    return false;
                }

                //如果有关联订单，查询对应订单信息
                if (string.IsNullOrEmpty(bargainOrderInfo.productOrderNo))
                {
                    orderDetailViewModel = OrderDataParse.Get(bargainOrderInfo);
                }
                else
                {
                    SocketOrderInfo socketOrderInfo = null;
                    //服务器有订单信息
                    ObjectsContainer.GetObject<IProductOrderServices>(false).QueryProductOrderInfoForClient(bargainOrderInfo.productOrderNo, out socketOrderInfo, out msg, "");

                    // When the linked product order comes back incomplete, the model falls back to
                    // the bargain detail alone.
                    if (socketOrderInfo != null && socketOrderInfo.productOrder != null && socketOrderInfo.productOrderItemList != null)
                    {
                        orderDetailViewModel = OrderDataParse.Get(socketOrderInfo, OrderType.KJ, bargainOrderInfo.uid);
                    }
                    else
                    {
                        orderDetailViewModel = OrderDataParse.Get(bargainOrderInfo);
                    }
                }

                return true;
            }))
            {
                DoWriteOff(orderDetailViewModel);
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "找不到对应的砍价单据，请确认！".Localize();
                }
                MessageBox.Show(Window.GetWindow(WriteOffWindow), msg, "系统消息".Localize());
            }
        }
        /// <summary>
        /// Sends the whole barcode as the order number, then runs four gates in order: query
        /// success, complete data, prepayment, delivery type. Only then does it build a Normal-type
        /// model keyed by the product order Id.
        /// </summary>
        void WriteOff_WebOrder()
        {
            string msg = "";
            IProductOrderServices productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>(false);
            SocketOrderInfo socketOrderInfo = null;
            if (!WaitingWorkerThread.LockForWPF("正在查询网单信息，请稍等。。。".Localize(), () =>
                 {
                     return productOrderServices.QueryProductOrderInfoForClient(this.Barcode, out socketOrderInfo, out msg, "hexiao");
                 }))
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "找不到对应的网单单据，请确认！".Localize();
                }
                MessageBox.Show(Window.GetWindow(WriteOffWindow), msg, "系统消息".Localize());
                return;
            }

            if (socketOrderInfo == null || socketOrderInfo.productOrder == null || socketOrderInfo.productOrderItemList == null)
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "网单单据数据异常，请确认！".Localize(), "系统消息".Localize());
                return;
            }

            if (!IsPrePayment(socketOrderInfo.productOrder))
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "订单尚未支付，不支持核销，请前往网络订单页面确认！".Localize(), "系统消息".Localize());
                return;
            }

            // Only DeliveryType values 1, 2 and 3 pass; any other value gets the message rejecting
            // delivery orders.
            if (socketOrderInfo.productOrder.DeliveryType != 1
                && socketOrderInfo.productOrder.DeliveryType != 2
                && socketOrderInfo.productOrder.DeliveryType != 3)
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "配送单不支持核销，请前往网络订单页面处理！".Localize(), "系统消息".Localize());
                return;
            }

            DoWriteOff(OrderDataParse.Get(socketOrderInfo, OrderType.Normal, socketOrderInfo.productOrder.Id));
        }

        /// <summary>
        /// An order counts as prepaid only when isOnlinePaymentCompleted is 1. With a non-empty
        /// OrderSource, PayType 2 decides. Otherwise the lower-cased payment method is matched, so
        /// "WxPay" passes, while "cash", null and unknown methods fall back to PayType 2.
        /// </summary>
        bool IsPrePayment(SocketOrder order)
        {
            if (order.isOnlinePaymentCompleted != 1)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(order.OrderSource))
            {
                return order.PayType == 2;
            }

            var paymentMethod = (order.PaymentMethod ?? "").ToLower();
            switch (paymentMethod)
            {
                case "customerbalance":
                case "网店支付宝":
                case "alipay":
                case "wxpay":
                    return true;
                case "cash":
                default:
                    return order.PayType == 2;
            }
        }

        /// <summary>
        /// Needs a model with a ticket and at least one item. ShowDialog blocks until the detail
        /// dialog closes, and only then is the barcode cleared, so a rejected lookup keeps the
        /// input for correction.
        /// </summary>
        void DoWriteOff(OrderDetailViewModel orderDetail)
        {
            if (orderDetail != null && orderDetail.Ticket != null && orderDetail.TicketItems != null && orderDetail.TicketItems.Count > 0)
            {
                Window w = new Views.OrderDetail.OrderDetailWindow(orderDetail);
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.SetOwner(Window.GetWindow(WriteOffWindow));
                w.ShowDialog();
                ClearInput();
            }
            else
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "网单数据异常，请确认！".Localize(), "系统消息".Localize());
            }
        }

        void ClearInput()
        {
            Barcode = string.Empty;
        }

        /// <summary>
        /// Checks run in order: empty, shorter than 3, TG/PT prefix, 20 characters ending in "104",
        /// KJ prefix. So a 20-character "TG…104" goes to the group-buy path, a 20-character
        /// "KJ…104" to the web path, and "TG" alone is rejected for length.
        /// </summary>
        public void Confirmed()
        {
            if (string.IsNullOrEmpty(Barcode))
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "输入内容为空，请确认！".Localize(), "系统消息".Localize());
                return;
            }
            if (Barcode.Length < 3)
            {
                MessageBox.Show(Window.GetWindow(WriteOffWindow), "输入条码格式不正确，请确认！".Localize(), "系统消息".Localize());
                return;
            }

            string orderFlag = Barcode.Substring(0, 2).ToUpper();

            if (orderFlag == "TG" || orderFlag == "PT")
            {
                WriteOff_PT_TG();
                return;
            }

            //网络订单 [订单号+104]
            if (20 == Barcode.Length && Barcode.Substring(Barcode.Length - 3, 3) == "104")
            {
                WriteOff_WebOrder();
                return;
            }

            if (orderFlag == "KJ")
            {
                WriteOff_KJ();
                return;
            }

            MessageBox.Show(Window.GetWindow(WriteOffWindow), "输入条码格式不正确，请确认！".Localize(), "系统消息".Localize());
        }

        /// <summary>
        /// A fresh command is built on each read, and it just calls Confirmed.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Confirmed();
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (WriteOffWindow != null)
                    {
                        WriteOffWindow.Close();
                    }
                });
            }
        }
    }
}
