/*
 * Identifies a promotion combo group and batch as a value key, with equality and hashing over both
 * numeric ids.
 */
using System;

namespace PeltaLin.CheckoutManage
{
    public class ThirdDiscountGroup
    {
        public ThirdDiscountGroup(long promotionComboGroupUId, string promotionComboGroupBatchUid)
        {
            this.promotionComboGroupUId = promotionComboGroupUId;
            // The batch id arrives as text and is parsed here, so a null, non-numeric or
            // out-of-range string throws from the constructor.
            this.promotionComboGroupBatchUid = Int64.Parse(promotionComboGroupBatchUid);
        }

        public Int64 promotionComboGroupUId { get; set; }
        public Int64 promotionComboGroupBatchUid { get; set; }

        public override bool Equals(object obj)
        {
            ThirdDiscountGroup ref1 = obj as ThirdDiscountGroup;
            if (ref1 == null)
            {
                return false;
            }

            if (ref1.promotionComboGroupUId != this.promotionComboGroupUId)
            {
                return false;
            }

            if (ref1.promotionComboGroupBatchUid != this.promotionComboGroupBatchUid)
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("promotionComboGroupUId={0},promotionComboGroupBatchUid={1}", this.promotionComboGroupUId, this.promotionComboGroupBatchUid);
        }

        public override int GetHashCode()
        {
            // Hashing the formatted text keeps equal objects on equal hashes; for (5, "12") it
            // hashes "promotionComboGroupUId=5,promotionComboGroupBatchUid=12". Changing either
            // property while the object is in a hashed set moves its hash.
            return this.ToString().GetHashCode();
        }
    }
}
