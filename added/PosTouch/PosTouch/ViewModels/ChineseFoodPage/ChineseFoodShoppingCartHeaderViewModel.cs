namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The view model of the restaurant cart's header (ShoppingcartPage/ChineseFood ShoppingcartHeaderView, whose
    /// XAML binds nothing): the header area of the cart layouts is rendered with it.
    /// </summary>
    public class ChineseFoodShoppingCartHeaderViewModel : BaseWinFormViewModel<ChineseFoodShoppingCartHeaderViewModel>
    {
    }
}
