/*
 * Code-behind for a display control that gets its view model through ViewBinding. Only a
 * LeftDisplayViewModel becomes the DataContext, and any other type leaves the current binding as
 * it was.
 */
using PosTouch.ViewModels.GiftPackage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.GiftPackage
{
    /// <summary>
    /// Interaction logic for GiftPlatterHeaderView.xaml
    /// </summary>
    public partial class GiftPlatterHeaderView : UserControl, IWPFView
    {
        LeftDisplayViewModel tempViewModel;

        public GiftPlatterHeaderView()
        {
            InitializeComponent();
        }

        #region IWPFView interface
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            // A null call returns early, so a binding that is already set stays in place.
            if (viewModel == null) return;

            if (viewModel is LeftDisplayViewModel)
            {
                tempViewModel = viewModel as LeftDisplayViewModel;
                this.DataContext = tempViewModel;
            }

        }
        #endregion
    }
}
