/*
 * Request body for recharging a customer's shopping card. It carries the recharge uid and amounts
 * for money, gift money and gift points. It also names the cashier, pay method name and code,
 * time, optional card rule, sale guiders, recharge type, remark, external order number and
 * channel. Credentials are copied from the Owner.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class RechargeToShoppingCardRequestModel : BaseApiModel
    {
        public RechargeToShoppingCardRequestModel() { }
        public RechargeToShoppingCardRequestModel(Owner user) {
            account = user.Account;
            password = user.Password;
        }

        public long uid { get; set; }
        public long customerUid { get; set; }
        public decimal rechargeMoney { get; set; }
        
        public decimal giftMoney { get; set; }        
        public decimal giftPoint { get; set; }
       
        public long cashierUid { get; set; }
        public string payMethod { get; set; }
        public int payMethodCode { get; set;}
        public DateTime datetime { get; set; }
             
        /// <summary>
        /// Both card rule fields are nullable and stay null unless set, while the value-typed
        /// fields default to 0.
        /// </summary>
        public long? shoppingCardRuleUserId { get; set; }

        public long? shoppingCardRuleUid { get; set; }

        public List<SaleGuider> saleGuiderList { get; set; }
        /// <summary>
        /// 充值类型 0-手动充值 1-自动库存充值
        /// </summary>

        public int rechargeType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>        
        public string remark { get; set; }
         /// <summary>
        /// 外部订单号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 充值渠道（payMethodCode 为5时传，其他为0）： 0: 未知渠道   1：支付宝 2：微信 3： 银联 
        /// </summary>
        public int rechargeChannelCode { get; set; }
    }
}
