using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Role and Enable are shorts, and Role is limited to 1–127. Enable 1 means enabled and locked
    /// against editing.
    /// </summary>
    public class Producer
    {
        public long Uid { get; set; }
        /// <summary>
		/// 供应商编码（无业务含义，10-18位不定长文本）
        /// </summary>
        public string Number { get; set; }
        /// <summary>
		/// 供应商名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
		/// 供应商联系电话（保存联系人）
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 角色：1-零售店铺 2-供应商，系统固定127种mcc类型，所以只能1-127
        /// </summary>
        public short Role { get; set; }
        /// <summary>
		/// 状态：1-启用（不可编辑） 0-禁用（可编辑）
        /// </summary>
        public short Enable { get; set; }
        public DateTime CreatedDatetime { get; set; }
       
    }


}
