/*
 * Opens an add-category window bound to the supplied view model and returns the result of
 * ShowDialogEx. While the window is shown, the view model holds a reference to it, and that
 * reference is cleared in a finally block whether the call returns or throws. A help hyperlink in
 * the window starts a process for its absolute URI.
 */
using PosTouch.ViewModels;
using System.Diagnostics;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Products.NewProductEditor
{
    /// <summary>
    /// AddCategoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddCategoryWindow
    {
        #region constructor

        public AddCategoryWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region public methods

        public static bool?  ShowDialog(AddCategoryViewModel pageViewModel)
        {
            
            try
            {
                var win = new AddCategoryWindow();
                AddCategoryWindow.tempViewModel = pageViewModel;
                win.DataContext = pageViewModel;
                // Set before showing so the view model holds the window for as long as it is open.
                pageViewModel.AddCategoryWindow = win;
                return win.ShowDialogEx();
            }
            finally
            {
                // Runs even if construction or showing throws, so the view model does not keep the
                // window reference afterwards.
                pageViewModel.AddCategoryWindow=null;
            }
        }
        #endregion

        #region private methods

        private void linkHelp_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Documents.Hyperlink lnk = sender as System.Windows.Documents.Hyperlink;
            // AbsoluteUri gives the full URI string, which is passed to Process.Start.
            Process.Start(new ProcessStartInfo(lnk.NavigateUri.AbsoluteUri));
        }
        #endregion

        #region private property

        private static AddCategoryViewModel tempViewModel;
        #endregion
    }
}
