using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// Request to top up a member stored-value card. The parameterless constructor leaves account
    /// and password unset, so the caller must fill them before sending.
    /// </summary>
    [Serializable]
    class RechargeToShoppingCardRequestModel : BaseApiModel
    {
        public RechargeToShoppingCardRequestModel()
        {

        }

        /// <summary>
        /// Fills account and password from the given owner, so user must not be null.
        /// </summary>
        public RechargeToShoppingCardRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        /// <summary>
        /// 会员UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 会员UID
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal rechargeMoney { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giftMoney { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal giftPoint { get; set; }
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 充值方式
        /// </summary>
        public string payMethod { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 充值时间
        /// </summary>
        public DateTime datetime { get; set; }
        /// <summary>
        /// 充值规则Id
        /// </summary>
        public long? shoppingCardRuleUserId { get; set; }
        /// <summary>
        /// 充值规则UID
        /// </summary>
        public long? shoppingCardRuleUid { get; set; }
        /// <summary>
        /// 绩效导购
        /// </summary>
        public List<SaleGuider> saleGuiderList { get; set; }

        /// <summary>
        /// 充值类型
        /// </summary>
        public int rechargeType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 外部订单编号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 充值渠道
        /// </summary>
        public int rechargeChannelCode { get; set; }
    }
}
