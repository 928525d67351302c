using System;
using System.Data;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 出入库 备注选项
    /// </summary>
    public class StockflowRemarksOption
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        [cn.dalrerio.peltalin.sync.mapping.UniqueField]
        public long uid { get; set; }
        /// <summary>
        /// 员工Uid
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 备注内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 当前备注标签是否可用
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        /// 数据最后更新时间
        /// </summary>
        public DateTime datetime { get; set; }
        /// <summary>
        /// 出入库类型 0出库 1入库
        /// </summary>
        public int stockFlowType { get; set; }

        /// <summary>
        /// 读取数据库记录
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static StockflowRemarksOption Create(DataRow row)
        {
            // Every column falls back to a default when absent. Numbers become 0, content becomes
            // null, and datetime becomes DateTime.MinValue, so a missing uid yields 0 rather than
            // an error.
            var option = new StockflowRemarksOption()
            {
                uid = row.GetValue("uid", 0L),
                userId = row.GetValue("userId", 0),
                enable = row.GetValue("enable", 0),
                content = row.GetValue("content", (string)null),
                datetime = row.GetValue("datetime", default(DateTime)),
                stockFlowType = row.GetValue("stockFlowType", 0),
            };

            return option;
        }
    }
}
