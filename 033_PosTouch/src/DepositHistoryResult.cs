using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class DepositHistoryResult : NewJsonResult
    {
        /// <summary>
        /// Hides the base data member with a list of history entries.
        /// </summary>
        public new List<DepositHistory> data { get; set; }
    }

    [Serializable]
    class DepositHistory
    {
        /// <summary>
        /// 会员寄存进度id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 会员寄存id
        /// </summary>
        public long depositUid { get; set; }

        /// <summary>
        /// 会员product寄存UID
        /// </summary>
        public long customerDepositUid { get; set; }

        /// <summary>
        /// 充值人ID
        /// </summary>
        public int chargeUserId { get; set; }

        /// <summary>
        /// 操作员公司
        /// </summary>
        public string operateUserCompany { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int operateUserId { get; set; }

        /// <summary>
        /// 会员userId
        /// </summary>
        public int customerUserId { get; set; }

        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 产品uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal depositQuantity { get; set; }

        /// <summary>
        /// 单位uid
        /// </summary>
        public long productUnitUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 现金点UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime depositTime { get; set; }
        
        /// <summary>
        /// 0充值 1消费 2退回寄存 8系统旧数据变更 10系统数据修复操作
        /// </summary>
        public int depositType { get; set; }

        /// <summary>
        /// 寄存信息,存的所有操作备注，格式为：[操作类型I]:{0}|[操作类型II]:{1}|[操作类型III]:{2}|[数据修复]:{3}|...
        /// </summary>
        public string depositRemark { get; set; }
    }
}
