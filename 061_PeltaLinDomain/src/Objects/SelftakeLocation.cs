namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Linq;

#region Codegeneration coming from MDF

    /// <summary>
    /// 自提站
    /// </summary>
    public class SelfTakeLocation
    {
        /// <summary>
        /// 门店Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// uid
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 自提站名称
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// 自提站电话
        /// </summary>
        public string LocationTel { get; set; }

        /// <summary>
        /// 自提企自提站地址
        /// </summary>
        public string LocationAddress { get; set; }

        /// <summary>
        /// 启用情况
        /// </summary>
        public int Enable { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

    }

#endregion



}
