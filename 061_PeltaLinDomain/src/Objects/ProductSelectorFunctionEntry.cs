/*
 * Selector entry points. AddProduct sits at 31001, well apart from the small values 0 to 2.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品选择器入口
    /// </summary>
    public enum ProductSelectorFunctionEntry
    {
        Default = 0,

        MainForm = 1,

        Study = 2,
        AddProduct = 31001,
    }
}
