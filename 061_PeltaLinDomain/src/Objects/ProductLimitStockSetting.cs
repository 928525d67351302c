namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Internal, so it is visible only inside this assembly.
    /// </summary>
    internal class ProductLimitStockSetting
    {
        public long uid
        {
            get; set;
        }
        /// <summary>
        /// 1 bool
        /// </summary>
        public int IsIncludeAll
        {
            get; set;
        }
        /// <summary>
        /// 实例类型 全店，分类 商品
        /// </summary>
        public int entityType
        {
            get; set;
        }
        /// <summary>
        /// IncludeType 1、全部商品 2、部分商品  仅为全店实例的时候生效
        /// </summary>
        public int? includeType
        {
            get; set;
        }
        /// <summary>
        /// 仅是entityType 为分类的时候使用
        /// </summary>
        public long? categoryUid
        {
            // Only one of categoryUid and productUid is set, depending on entityType.
            get; set;
        }
        /// <summary>
        /// 仅是entityType 为商品的时候使用
        /// </summary>
        public long? productUid
        {
            get; set;
        }
    }
}
