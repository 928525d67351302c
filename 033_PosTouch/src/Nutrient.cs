namespace PosTouch
{
    /// <summary>
    /// 添加商品属性 - 营养素、元数据结构
    /// </summary>
    [System.Serializable]
    public class Nutrient
    {
        /// <summary>
        /// 标识符(由服务器给出，数据库生成)
        /// </summary>
        public long UId { get; set; }

        /// <summary>
        /// 用户ID (用户手机客户端不需要填写，由服务器维护)
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 名称。 eg：热量卡
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 单位。 eg： 千卡
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 标准营养素的标准数值
        /// </summary>
        public decimal StandardQuantity { get; set; }

        /// <summary>
        /// 级别
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 小数位
        /// </summary>
        public decimal? DecimalPlace { get; set; }
    }


}
