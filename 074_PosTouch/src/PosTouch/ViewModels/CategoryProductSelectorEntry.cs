namespace PosTouch.ViewModels
{
    /// <summary>
    /// 类别搜索的入口
    /// </summary>
    public enum CategoryProductSelectorEntry
    {
        /// <summary>
        /// Default is 0, so an unset entry reads as Default, not MainForm.
        /// </summary>
        Default,

        /// <summary>
        /// 商品盘点，采购盘点
        /// </summary>
        MainForm,
    }
}
