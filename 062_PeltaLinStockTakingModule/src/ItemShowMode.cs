namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// 盘点商品列显示的模式
    /// </summary>
    public enum ItemShowMode : int
    {
        /// <summary>
        /// 显示全部商品
        /// </summary>
        All = 0,

        /// <summary>
        /// 只显示已盘点的商品
        /// </summary>
        Stocked = 1,

        /// <summary>
        /// 只显示未盘点的商品
        /// </summary>
        UnStocked = 2,
    }
}
