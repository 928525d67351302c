/*
 * Code-behind for an edit view. ViewBinding takes a NoneBarcodeEditViewModel, keeps it in a field
 * and uses it as the DataContext. CurrentPage and ViewLocator are plain settable properties for
 * the code that hosts the view.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.Products;
using PosTouch.Views.ChildViews.Products.NewProductEditor;

namespace PosTouch.Views.ChildViews.Products.RapiCashier
{
    /// <summary>
    /// NoneBarcodeEditView.xaml 的交互逻辑
    /// </summary>
    public partial class NoneBarcodeEditView : UserControl, IWPFView
    {
        public NoneBarcodeEditView()
        {
            InitializeComponent();
        }

        #region IWPFView

        public IPage CurrentPage
        {
            get;
            set;
        }
        public IViewLocator ViewLocator
        {
            get;
            set;
        }
        #endregion

        #region "绑定"
        NoneBarcodeEditViewModel tempViewModel;
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            // Null and models of any other type are ignored, so the earlier binding and stored
            // model remain.
            if (viewModel is NoneBarcodeEditViewModel)
            {
                tempViewModel = viewModel as NoneBarcodeEditViewModel;
                this.DataContext = tempViewModel;
            }
        }

       
        #endregion
    }
}
