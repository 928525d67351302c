/*
 * Holds two PendingOrder objects, FromOrder and ToOrder, each paired with its own sequence of
 * PendingOrderItem.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class ZhuanCaiRequestModel
    {
        public PendingOrder FromOrder { get; set; }

        public IEnumerable<PendingOrderItem> FromOrderItems { get; set; }

        public PendingOrder ToOrder { get; set; }

        public IEnumerable<PendingOrderItem> ToOrderItems { get; set; }
    }
}
