namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 添菜规则中的区域列表
    /// </summary>
    [Serializable]
    public class RestaurantOpenTableArea
    {
        /// <summary>
        /// 规则对应用户Id
        /// </summary>
		public long RuleUserId { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        public long RuleUid { get; set; }

        /// <summary>
        /// 桌台UId
        /// </summary>
        public long TableUid { get; set; }
    }
}
