/*
 * Kinds of price change the dialog can return, with None as the zero default value.
 */
namespace PeltaLin.ShoppingcartModule.Editors.DiscountAndPriceEditor.ViewModels
{
    /// <summary>
    /// 折扣和改价对话框返回的改价类型
    /// </summary>
    public enum PriceChangedMode
    {
        None = 0,
        Price = 1,
        Subtotal = 2,
        Rate = 3,
    }
}
