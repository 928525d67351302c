using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Recharges
{
    /// <summary>
    /// The Windows Forms view of RechargeGuiderSelectorPage (held in no part): a plain panel bound to its view model.
    /// </summary>
    public class RechargeGuiderSelectorView : UserControl, IWinFormView
    {
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
        }
    }
}
