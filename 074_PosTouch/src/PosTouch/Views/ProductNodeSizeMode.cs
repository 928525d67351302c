namespace PosTouch.Views
{
    /// <summary>
    /// 菜谱的几种规格尺寸mode
    /// </summary>
    public enum ProductNodeSizeMode
    {
        /// <summary>
        /// 小
        /// </summary>
        Small = 0,
        /// <summary>
        /// 普通
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 大
        /// </summary>
        Large = 2,
        /// <summary>
        /// 小字体大
        /// </summary>
        SmallBigFont=3,//SmallBigFont
        /// <summary>
        /// 普通字体大
        /// </summary>
        NormalBigFont=4,
        /// <summary>
        /// 无图片
        /// </summary>
        NoPicture=5,
        /// <summary>
        /// 低清大字体
        /// </summary>
        NoPicture_DQ = 6
    }
}
