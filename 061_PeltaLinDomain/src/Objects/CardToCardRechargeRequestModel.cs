using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 卡卡转账请求模型
    /// </summary>
    public class CardToCardRechargeRequestModel : BaseApiModel
    {
        /// <summary>
        /// This is the transfer record UID and the UID of the cashier who made the transfer.
        /// </summary>
        public long uid { get; set; }

        public long cashierUid { get; set; }

        /// <summary>
        /// 转出客户UID
        /// </summary>
        public long fromCustomerUid { get; set; }

        /// <summary>
        /// 转入客户UID
        /// </summary>
        public long toCustomerUid { get; set; }

        /// <summary>
        /// 转账金额
        /// </summary>
        public decimal transferMoney { get; set; }

        /// <summary>
        /// This is non-nullable, so an unset transfer time is sent as DateTime.MinValue.
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 营销员UID
        /// </summary>
        public long? guiderUid { get; set; }

        /// <summary>
        /// 转账积分（若转出账户没有足够的积分，则优先从转出账户赠送积分中扣除，差额积分只从转出账户账户余额中扣除。）
        /// </summary>
        public decimal transferPoint { get; set; }

        /// <summary>
        /// disableFromCustomer is an int flag sent to the service alongside the guider list and the
        /// remark.
        /// </summary>
        public int disableFromCustomer { get; set; }

        public List<SaleGuider> saleGuiderList { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// 转账赠送金额（如果没足够的赠送余额，则优先从转出账户的赠送金额中扣除，差额金额从转出账户账户余额中扣除。）
        /// </summary>
        public decimal? giftMoneyIncludeInTransferMoney { get; set; }

        /// <summary>
        /// 转账类型 1--卡 2--账户 3--卡和账户
        /// </summary>
        public int rechargeType { get; set; }
    }
}
