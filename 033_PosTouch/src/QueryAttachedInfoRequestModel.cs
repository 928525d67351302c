/*
 * Request body for querying a customer's attached information. The full constructor copies the
 * account credentials and the customer uid, and turns each bool option into a 1 or 0 flag. The
 * parameterless constructor leaves every flag 0 and both times null.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryAttachedInfoRequestModel : BaseApiModel
    {
        public QueryAttachedInfoRequestModel()
        {
        }

        /// <summary>
        /// Optional flags default to off, while needCustomerDiscountTime is always set to 1. The
        /// consume time range is passed through unchanged, including null.
        /// </summary>
        public QueryAttachedInfoRequestModel(Owner vUser, long cusUid, bool shoppingCard, bool passProduct, bool couponCode, bool customerTag, bool customerPet, bool customerBaby, bool cashCouponCode = false,
            bool fllowupGuiders = false,
            DateTime? consumeStartTime = null,  DateTime? consumeEndTime = null, bool PrepaidCard = false, bool pirvilegeCard = false, bool distributerInfo = false, bool kinship = false)
        {
            // account and password are not declared in this class; they are inherited from
            // BaseApiModel.
            this.account = vUser.Account;
            this.password = vUser.Password;
            this.customerUid = cusUid;
            this.needShoppingCard = shoppingCard ? 1 : 0;
            this.needPassProduct = passProduct ? 1 : 0;
            this.needCouponCode = couponCode ? 1 : 0;
            this.needCustomerTag = customerTag ? 1 : 0;
            needCustomerPet = customerPet ? 1 : 0;
            needCustomerBaby = customerBaby ? 1 : 0;
            needCashCouponCode = cashCouponCode ? 1 : 0;
            countConsumeTimesStartTime = consumeStartTime;
            countConsumeTimesEndTime = consumeEndTime;
            needCustomerDiscountTime = 1;
            needFllowupGuiders = fllowupGuiders ? 1 : 0;
            needPrepaidCards = PrepaidCard ? 1 : 0;
            needCustomerPirvilegeCard = pirvilegeCard ? 1 : 0;
            needDistributerInfo = distributerInfo ? 1 : 0;
            needCustomerKinship = kinship ? 1 : 0;
        }
        public long customerUid { get; set; }

        public int needShoppingCard { get; set; }

        public int needPassProduct { get; set; }

        public int needCouponCode { get; set; }

        public int needCashCouponCode { get; set; }

        public int needCustomerTag { get; set; }

        /// <summary>
        /// These two are public fields, not properties like the other members.
        /// </summary>
        public DateTime? countConsumeTimesStartTime;

        public DateTime? countConsumeTimesEndTime;

        public int needCustomerPet { get; set; }

        public int needCustomerBaby { get; set; }

        public int needCustomerDiscountTime { get; set; }

        public int needFllowupGuiders { get; set; }

        public int needPrepaidCards { get; set; }

        public int needCustomerPirvilegeCard { get; set; }

        public int needDistributerInfo { get; set; }

        public int needCustomerKinship { get; set; }
    }
}
