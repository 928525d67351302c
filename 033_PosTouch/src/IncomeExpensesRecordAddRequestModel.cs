/*
 * Request body for adding an income or expense record: amount, time, remark, pay method and
 * finance type uid. The Owner constructor copies the credentials. ToString returns the JSON text
 * of the whole object instead of the type name.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    [Serializable]
    class IncomeExpensesRecordAddRequestModel : BaseApiModel
    {
        public IncomeExpensesRecordAddRequestModel() { }

        public IncomeExpensesRecordAddRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        /// <summary>
        /// 收入操作员uid
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 财务录入类型编码
        /// </summary>
        public long typeUid { get; set; }

        /// <summary>
        /// Delegates to JsonHelper.ToJson(this), so logging or string-concatenating the request
        /// produces whatever JSON JsonHelper writes for this object.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson(this);
        }
    }
}
