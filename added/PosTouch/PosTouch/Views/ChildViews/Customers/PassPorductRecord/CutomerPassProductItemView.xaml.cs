using System.Windows.Controls;
using PosTouch.ViewModels.Customers;

namespace PosTouch.Views.ChildViews.Customers.PassPorductRecord
{
    /// <summary>
    /// The view of one member pass product (CutomerPassProductItemPage) (held in no part): shows its view model as the DataContext.
    /// </summary>
    public partial class CutomerPassProductItemView : UserControl, IWPFView
    {
        public CutomerPassProductItemView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is CustomerPassProductItemViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
