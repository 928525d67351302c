using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order screen as the view model of a page (ChineseFoodManagePage shows a table's held order in a
    /// page of its own): a page's view model is an IViewModel.
    /// </summary>
    public partial class ChineseFoodOrderViewModel : IViewModel
    {
        public IViewLocator ViewLocator { get; set; }
    }
}
