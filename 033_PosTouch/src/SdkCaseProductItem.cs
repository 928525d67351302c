/*
 * Data row that links a case product uid to one item product uid, with a decimal quantity.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkCaseProductItem
    {
        public long uid { get; set; }
        public long caseProductUid { get; set; }
        public long caseItemProductUid { get; set; }
        public decimal caseItemProductQuantity { get; set; }
    }
}
