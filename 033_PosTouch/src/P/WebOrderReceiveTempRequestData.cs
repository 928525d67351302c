/*
 * Carries an online order, its items, the saved amount and a reprint flag together as the input to
 * the receipt template.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    public class WebOrderReceiveTempRequestData
    {

        public SocketOrder Order { get; set; }

        public IEnumerable<SocketOrderItem> OrderItems { get; set; }

        public decimal SaveAmount { get; set; }

        public bool IsRePrint { get; set; }
    }
}
