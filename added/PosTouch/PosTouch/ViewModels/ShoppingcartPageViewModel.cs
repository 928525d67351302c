namespace PosTouch.ViewModels
{
    /// <summary>
    /// The selling page's own data shared by the till's home screens: the member search panel (its
    /// CustomerDetectViewModel) that a home screen shows beside the cart when member search is on.
    /// </summary>
    public class ShoppingcartPageViewModel
    {
        private static ShoppingcartPageViewModel current;

        public static ShoppingcartPageViewModel Current
        {
            get { return current ?? (current = new ShoppingcartPageViewModel()); }
        }

        public CustomerDetectViewModel CustomerDetectViewModel { get; } = new CustomerDetectViewModel();
    }
}
