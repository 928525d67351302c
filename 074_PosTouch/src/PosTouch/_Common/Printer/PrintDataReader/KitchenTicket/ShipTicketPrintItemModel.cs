/*
 * An empty item model for delivery tickets, with no members.
 */
using PosTouch.P;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    public class ShipticketPrintItemModel
    {
    }
}
