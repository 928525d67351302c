/*
 * Carries a product's quantity within a promotion combo group and batch, keyed by numeric ids.
 */
using System;

namespace PeltaLin.CheckoutManage
{
    class PackageProductQuantity
    {
        public long PromotionComboGroupUId { get; set; }
        public Decimal ProductQuantity { get; set; }

        public long ProductUid { get; set; }

        public long GroupBatchUId { get; set; }
    }
}
