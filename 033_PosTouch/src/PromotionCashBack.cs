/*
 * Serializable cash-back promotion entry. It links a rule uid to a required amount and an amount
 * given back. Every property is a plain pass-through with no range checks, so zero or negative
 * amounts are stored as given. Unlike the other promotion entries, it holds only the rule uid and
 * no attached rule object.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class PromotionCashBack
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private decimal requireAmount;
        private decimal backAmount;

        public PromotionCashBack()
        {
        }

        public long UId
        {
            get
            {
                return this.uId;
            }
            set
            {
                this.uId = value;
            }
        }

        public long UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        public long PromotionRuleUId
        {
            get
            {
                return this.promotionRuleUId;
            }
            set
            {
                this.promotionRuleUId = value;
            }
        }

        /// <summary>
        /// Stored without comparison to `BackAmount`; nothing stops a back amount larger than the
        /// requirement.
        /// </summary>
        public decimal RequireAmount
        {
            get
            {
                return this.requireAmount;
            }
            set
            {
                this.requireAmount = value;
            }
        }

        public decimal BackAmount
        {
            get
            {
                return this.backAmount;
            }
            set
            {
                this.backAmount = value;
            }
        }
    }
}
