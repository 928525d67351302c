/*
 * User control whose view model arrives through ViewBinding. Only an AddRemarkViewModel becomes
 * the DataContext, so its XAML bindings resolve against it; null or any other type leaves the
 * current DataContext unchanged.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class AddRemarkView : UserControl, IWPFView
    {
        /// <summary>
        /// Typed reference to the bound view model, null until ViewBinding receives an
        /// AddRemarkViewModel.
        /// </summary>
        AddRemarkViewModel tempViewModel;

        public AddRemarkView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel is AddRemarkViewModel)
            {
                this.tempViewModel = viewModel as AddRemarkViewModel;
                this.DataContext = this.tempViewModel;
            }
        }

        #endregion

    }
}
