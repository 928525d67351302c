/*
 * Abstract base holding the display and selection state of one promotion option: its name, current
 * and original selection, enabled flag, and discount amount and type.
 */
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    public abstract class PromotionExpectedItemWrapper
    {
        public string Name { get; set; }

        public bool Selected { get; set; }

        public bool Enable { get; set; }

        public decimal DiscountAmount { get; set; }

        public DiscountModelType DiscountType { get; set; }

        public bool OriginalSelected { get; set; }
    }
}
