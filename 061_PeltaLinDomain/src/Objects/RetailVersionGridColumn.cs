using System;
using System.Linq.Expressions;

using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 零售Grid显示列配置项
    /// 
    /// </summary>
    [Serializable]
    public class RetailVersionGridColumn
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName { set; get; }
        /// <summary>
        /// 列标题显示名
        /// </summary>
        public string ColumnCaption { set; get; }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsShow { set; get; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { set; get; }
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long CashierUId { set; get; }
        /// <summary>
        /// 业态
        /// </summary>
        public int? IndustryVersion { set; get; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int index { get; set; }
    }
}
