/*
 * Carries the payment that completes a hang order (挂单). The only constructor takes the owner and
 * every field, so each instance gets its credentials, order uid and payment details in one call.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class CompletHangOrderTempPayRequestModel : BaseApiModel
    {
        /// <summary>
        /// The uid argument goes into hangOrderUid. The other values are copied by matching name,
        /// and this. separates each property from its parameter.
        /// </summary>
        public CompletHangOrderTempPayRequestModel(Owner vUser, long uid, int payMethodCode, decimal payAmount, DateTime payTime)
        {
            account = vUser.Account;
            password = vUser.Password;
            hangOrderUid = uid;
            this.payMethodCode = payMethodCode;
            this.payAmount = payAmount;
            this.payTime = payTime;
        }

        /// <summary>
        /// 挂单产生的订单uid
        /// </summary>
        public long hangOrderUid { get; set; }

        /// <summary>
        /// 付款方式编码
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmount { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime payTime { get; set; }
    }
}
