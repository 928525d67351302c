using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>The online orders of the store (socket orders): which come from a delivery platform.</summary>
    internal static partial class SocketManagerBase
    {
        private static readonly string[] platformSources =
        {
            "MEITUAN_WAIMAI", "ELEME_WAIMAI", "BAIDU_WAIMAI", "ELEBE_WAIMAI", "OBBEVAN_WAIMAI", "JDDJ_MIAOSONG", "OBBEVAN_HOUR", "AOXIANG"
        };

        /// <summary>
        /// The order comes from a delivery platform (its source is one of the platform sources the
        /// kitchen ticket names, TicketManagerBase.ConvertKitchenOrderTypeForNormalTicket), not the store's own.
        /// </summary>
        public static bool IsPlatformOrder(SocketOrder socketOrder)
        {
            return socketOrder != null && System.Array.IndexOf(platformSources, socketOrder.OrderSource) >= 0;
        }

        /// <summary>
        /// A platform refused to deliver the order (delivery downgraded to the store): opening its notice
        /// brings the order up for the cashier to arrange the delivery.
        /// </summary>
        public static void DoActionForOrderDeliveryDowngrade(string orderNo)
        {
            PeltaLin.Domain.Events.WebOrderModuleEvent.Current.RaiseEvent(new PeltaLin.Domain.Events.WebOrderModuleArgs(PeltaLin.Domain.Events.WebOrderEventAction.WebOrderNotification)
            {
                NotificationResponse = new PeltaLin.Domain.Events.WebOrderNotificationResponse { OrderNo = orderNo }
            });
        }
    }
}
