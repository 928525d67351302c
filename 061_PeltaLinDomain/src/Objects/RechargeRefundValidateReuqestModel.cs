/*
 * Recharge refund data. The validation response holds a canBeRefund flag and its error messages.
 * The suggestion data holds recharge and reward totals, a suggested refund amount and the
 * underlying RechargeLog list. Each RechargeLog can resolve its cashier's name through
 * ObjectsContainer at call time, so it needs an ICashierRepository registered there.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class RechargeRefundValidateResponeModel : ApiResult
    {
        public RechargeRefundValidateResponeData data { get; set; }
    }

    [Serializable]
    public class RechargeRefundValidateResponeData
    {
        public bool canBeRefund { get; set; }
        /// <summary>
        /// An array of messages that goes with canBeRefund. It is null unless the response supplies
        /// it.
        /// </summary>
        public string[] validateErrorMsgs { get; set; }
    }

    public class SuggestionRefundBalanceResponseData
    {
        public decimal totalRechargeAmount { get; set; }
        public decimal totalRewardAmount { get; set; }
        public decimal suggestionRefundAmount { get; set; }
        public decimal customerRemainingMoney { get; set; }
        public int refundType { get; set; }
        /// <summary>
        /// The recharge logs behind the totals above. customerTakeCardTime is nullable.
        /// </summary>
        public List<RechargeLog> rechargeLogs { get; set; }
        public DateTime? customerTakeCardTime { get; set; }
    }

    [Serializable]
    public class RechargeLog
    {
        public long id { get; set; }
        public long uid { get; set; }
        public decimal rechargeMoney { get; set; }
        public decimal giftMoney { get; set; }
        public DateTime datetime { get; set; }
        /// <summary>
        /// Two method name fields, payMehtod and payMethod, exist alongside payMethodCode.
        /// </summary>
        public string payMehtod { get; set; }
        public long cashierUid { get; set; }
        public long customerUid { get; set; }
        public long userId { get; set; }
        public decimal customerMoneyAfterRecharge { get; set; }
        public decimal generalBalanceIncrement { get; set; }
        public long customerBelongUserId { get; set; }
        public long guiderUid { get; set; }
        public long fromOrToCustomerUid { get; set; }
        public int rechargeType { get; set; }
        public string remark { get; set; }
        public string externalOrderNo { get; set; }
        public string localOrderNo { get; set; }
        public long rechargeRuleUid { get; set; }
        public string rechargeRuleDesc { get; set; }
        public int payMethodCode { get; set; }
        public string payMethod { get; set; }
        public decimal refundMoney { get; set; }
        public int status { get; set; }

        /// <summary>
        /// Gets the repository from ObjectsContainer each time it is called, looks up cashierUid,
        /// and returns that cashier's Name. It returns null when GetCashier returns null.
        /// </summary>
        public string GetCashierName() {
            ICashierRepository repo = ObjectsContainer.GetObject<ICashierRepository>(false);
            List<Cashier> l = repo.GetAllCashier();
           return repo.GetCashier(cashierUid)?.Name;

        }
    }
}
