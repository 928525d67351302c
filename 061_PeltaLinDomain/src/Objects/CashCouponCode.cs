/*
 * Serializable record of one issued cash coupon code: the rule it comes from, its code text, when
 * it becomes available and may expire, and who created and used it and when.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CashCouponCode
    {
        #region Public Properties


        public long id { get; set; }

        public int ruleUserId { get; set; }

        public long ruleUid { get; set; }

        public string code { get; set; }

        public int hasReminded { get; set; }

        public DateTime avaliableDateTime { get; set; }

        /// <summary>
        /// Null means no expiry time is stored for this code.
        /// </summary>
        public DateTime? expiredDateTime { get; set; }

        public int createdByUserId { get; set; }

        public long createdByCustomerUid { get; set; }

        public DateTime createdDateTime { get; set; }

        public int usedByUserId { get; set; }

        public long usedByCustomerUid { get; set; }

        public DateTime usedDateTime { get; set; }

        private long usedByTicketUid { get; set; }
       
        #endregion
    }


}
