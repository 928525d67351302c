using System.Collections.Generic;
using System.Text;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    /// <summary>
    /// The delivery slip (配送小票) of an online order: its serial number, the order's items and whether it
    /// is a refund. The kitchen print uses its text as the body of a delivery kitchen ticket
    /// (GetCurrentContextForKitchenPrint); the ship ticket data reader takes the order number, title and
    /// item count from it.
    /// </summary>
    internal class ShipTemp : BaseTemp
    {
        public ShipTemp()
        {
            ClearTemplate();
        }

        public string SN { get; set; }

        public bool IsRefund { get; set; }

        public List<SocketOrderItem> SocketOrderItems { get; set; }

        internal override bool ClearTemplate()
        {
            SN = string.Empty;
            IsRefund = false;
            SocketOrderItems = new List<SocketOrderItem>();
            return true;
        }

        internal override string GetDriveContext()
        {
            return GetCurrentContext();
        }

        /// <summary>The slip: title, order number, then one line per item (name, quantity, amount).</summary>
        internal override string GetCurrentContext()
        {
            var context = new StringBuilder();
            context.AppendLine(IsRefund ? "配送小票（退）" : "配送小票");
            context.AppendLine("单号：" + SN);
            foreach (var item in SocketOrderItems)
            {
                context.AppendLine(string.Format("{0}  x{1}  {2:0.00}", item.ProductName, item.ProductQuantity ?? 0, item.ProductTotalAmount));
            }
            return context.ToString();
        }

        internal string GetCurrentContextForKitchenPrint()
        {
            return GetCurrentContext();
        }
    }
}
