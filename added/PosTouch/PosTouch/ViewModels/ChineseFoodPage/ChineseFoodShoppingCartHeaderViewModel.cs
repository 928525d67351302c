namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The view model of the restaurant cart's header (ShoppingcartPage/ChineseFood ShoppingcartHeaderView, whose
    /// XAML binds nothing): the header area of the cart layouts is rendered with it.
    /// </summary>
    public class ChineseFoodShoppingCartHeaderViewModel : BaseWinFormViewModel<ChineseFoodShoppingCartHeaderViewModel>
    {
        private int popupHeight;

        /// <summary>The height the header's popups may take: the cart layout's height (set by the leisure cart layout).</summary>
        public int PopupHeight
        {
            get { return popupHeight; }
            set
            {
                popupHeight = value;
                NotifyPropertyChanged(o => o.PopupHeight);
            }
        }
    }
}
