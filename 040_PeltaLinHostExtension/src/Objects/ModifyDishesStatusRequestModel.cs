/*
 * Groups a pending order uid, three item-level uid lists, one DishesStatus value, the order's row
 * version and a table status uid.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class ModifyDishesStatusRequestModel
    {
        //挂单Uid
        public long PendingOrderUid { get; set; }

        //挂单项Uid
        public IEnumerable<long> PendingOrderItemUids { get; set; }

        /// <summary>
        /// This is the same enum type as PendingOrderItem.DishesStatus.
        /// </summary>
        public DishesStatus DishesStatus { get; set; }

        public IEnumerable<long> DishesStatusOrderItemUids { get; set; }

        public IEnumerable<long> PendingOrderItemProductUids { get; set; }

        public long PendingOrderRowVersion { get; set; }

        public long TableStatusUid { get; set; }
    }

}
