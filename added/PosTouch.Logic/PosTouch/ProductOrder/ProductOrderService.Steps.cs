using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ProductOrder
{
    /// <summary>
    /// The steps of the web orders' flow (ProductOrderService.cs holds the flow and its checks):
    /// receiving the order at the store's order service, the kitchen print on receipt, production
    /// (the order service is told the order is prepared), dispatch (shipped), and the cashier step,
    /// which saves the order's sale ticket. The automatic variants run a step only when its
    /// setting is on (WebOrderAutoKitchen, WebOrderAutoDispatching), like the receipt and the
    /// cashier steps do.
    /// </summary>
    public partial class ProductOrderService
    {
        /// <summary>
        /// The order service accepts the order. On refusal, state is the state the service answers
        /// when it is a number (e.g. 3: the order was voided), else the order's own state.
        /// </summary>
        protected virtual bool InternalOrderReceived(SocketOrder order, out int state, out string msg)
        {
            string serverState;
            var services = ObjectsContainer.GetObject<IProductOrderServices>(false);
            if (services.OrderReceived(order.OrderNO, out serverState, out msg))
            {
                state = order.State;
                return true;
            }
            int parsed;
            state = int.TryParse(serverState, out parsed) ? parsed : order.State;
            return false;
        }

        /// <summary>The order's items go to the kitchen print and the KDS as a new order.</summary>
        protected virtual bool PrintOrderInReceived(SocketOrder order, out string msg)
        {
            try
            {
                SocketManager.DoKDSPrinter(order, null, KitchenOrderState.NEW_ORDER);
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = "网单厨打失败：" + ex.Message;
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error(msg, ex);
                return false;
            }
        }

        /// <summary>Production: the order service is told the order is prepared and the order is marked sent to the kitchen.</summary>
        public virtual bool OnProduction(SocketOrder order, out bool enableRetry, out string msg)
        {
            if (order.IsKitchen == 1)
            {
                enableRetry = false;
                msg = string.Empty;
                return true;
            }
            var result = SocketManager.PrepareOrder(SecurityContext.Account, order.OrderNO);
            msg = result.Msg;
            if (result.Status != ResponseStatus.Success)
            {
                enableRetry = true;
                return false;
            }
            order.IsKitchen = 1;
            SocketManager.ModifySocketOrderIsKitchen(order.Id, 1);
            enableRetry = false;
            return true;
        }

        /// <summary>Dispatch: the order service is told the order is shipped; the order is then kept as shipped (2).</summary>
        public virtual bool OnDispatch(SocketOrder order, out bool enableRetry, out string msg)
        {
            var result = SocketManager.Ship(SecurityContext.Account, order.OrderNO, order.SourceType);
            msg = result.Msg;
            if (result.Status != ResponseStatus.Success)
            {
                enableRetry = true;
                return false;
            }
            order.State = ProductOrderStateConstants.OrderShipped;
            UpdateProductOrderStatus(order, new ProductOrderStatus { OrderNo = order.OrderNO, Status = order.State });
            enableRetry = false;
            return true;
        }

        /// <summary>Dispatched: nothing more to tell the service once the order is shipped.</summary>
        public virtual bool OnDispatched(SocketOrder order, out bool enableRetry, out string msg)
        {
            enableRetry = false;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// The cashier step: the order's sale ticket (TicketBuilderForProductOrder, from the order and
        /// the order info the service answers) is saved with its payments and lines, and the order
        /// is complete (4). A failed query of the order info is retried after two minutes.
        /// </summary>
        public virtual bool OnCash(SocketOrder order, out bool enableRetry, out TimeSpan retryInterval, out string msg)
        {
            retryInterval = TimeSpan.Zero;
            var info = SocketManager.GetSocketOrderInfo(SecurityContext.Account, order.OrderNO);
            if (info.Status != ResponseStatus.Success || info.result == null)
            {
                msg = info.Msg;
                enableRetry = true;
                retryInterval = new TimeSpan(0, 2, 0);
                return false;
            }
            var builder = new TicketBuilderForProductOrder();
            if (!builder.Build(order, info, null, out msg))
            {
                enableRetry = false;
                return false;
            }
            if (!TicketManager.AddTicketAndUpdateStock(builder.Ticket, builder.TicketPayments.ToList(), builder.TicketItems.ToList(), null, null, false, false))
            {
                msg = "保存网单小票失败！";
                enableRetry = true;
                retryInterval = new TimeSpan(0, 2, 0);
                return false;
            }
            order.State = ProductOrderStateConstants.OrderComplated;
            UpdateProductOrderStatus(order, new ProductOrderStatus { OrderNo = order.OrderNO, Status = order.State });
            enableRetry = false;
            msg = string.Empty;
            return true;
        }

        protected virtual bool OnAutoFlowWaitingForProduction(SocketOrder order, out bool enableRetry, out string msg)
        {
            return OnWaitingForProduction(order, out enableRetry, out msg);
        }

        protected virtual bool OnAutoFlowProduction(SocketOrder order, out bool enableRetry, out string msg)
        {
            if (!settingRepository.EqualsValue(SystemSettingKey.WebOrderAutoKitchen, "1"))
            {
                enableRetry = false;
                msg = "未开启自动出单！";
                return false;
            }
            return OnProduction(order, out enableRetry, out msg);
        }

        protected virtual bool OnAutoFlowWaitingForDispatch(SocketOrder order, out bool enableRetry, out string msg)
        {
            return OnWaitingForDispatch(order, out enableRetry, out msg);
        }

        protected virtual bool OnAutoFlowDispatch(SocketOrder order, out bool enableRetry, out string msg)
        {
            if (!settingRepository.EqualsValue(SystemSettingKey.WebOrderAutoDispatching, "1"))
            {
                enableRetry = false;
                msg = "未开启自动配送！";
                return false;
            }
            return OnDispatch(order, out enableRetry, out msg);
        }

        protected virtual bool OnAutoFlowDispatched(SocketOrder order, out bool enableRetry, out string msg)
        {
            return OnDispatched(order, out enableRetry, out msg);
        }
    }
}
