using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch
{
    public static partial class SocketManager
    {
        /// <summary>
        /// Prints the delivery slip (配送小票, ShipTemp through the ship ticket reader) of the order:
        /// its number and items (the kept order's items when the order came without them).
        /// </summary>
        public static void PrintShipOrder(SocketOrder socketOrder, bool isRefund)
        {
            if (socketOrder == null)
            {
                return;
            }
            var items = socketOrder.orderItems;
            if (items == null || items.Count == 0)
            {
                items = GetSocketOrderByOrderNo(socketOrder.OrderNO)?.orderItems ?? new List<SocketOrderItem>();
            }
            var shipTemp = new ShipTemp
            {
                SN = socketOrder.OrderNO,
                IsRefund = isRefund,
                SocketOrderItems = items,
            };
            PrintServiceFactory.Create().AddPrintTask(PrintAction.ShipTicket, shipTemp, new ShipTicketDataReader());
        }
    }
}
