using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AddPrepayAmountRequestModel : BaseApiModel
    {
        /// <summary>
        /// There is no parameterless constructor, so an Owner is always needed.
        /// </summary>
        public AddPrepayAmountRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }
        /// <summary>
        /// 预付款id：0表示新增 >0表示追加
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 预约id
        /// </summary>
        public long appointMentUid { get; set; }
        /// <summary>
        /// 本次预付增加金额
        /// </summary>
        public decimal addAmount { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

    }
}
