using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PosTouch.ViewModels.AddInventory;
using UserControl = System.Windows.Controls.UserControl;

namespace PosTouch.Views
{
    /// <summary>
    /// The "no product found" dialog's content (NoGoodsFoundPage): add the product (the view
    /// model opens the editor of the edition; the page closes with OK when one was created) or
    /// cancel. Held in no part: written from its page and view model.
    /// </summary>
    public partial class NoGoodsFoundView : UserControl, IWPFView
    {
        public NoGoodsFoundView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var model = DataContext as NoGoodsFoundViewModel;
            if (model != null && model.ConfirmCommand())
            {
                Close(DialogResult.OK);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close(DialogResult.Cancel);
        }

        private void Close(DialogResult result)
        {
            var page = CurrentPage as IWinFormPage;
            if (page == null) return;
            page.PageDialogResult = result;
            if (page.CurrentForm != null)
            {
                page.CurrentForm.DialogResult = result;
            }
            page.Back();
        }
    }
}
