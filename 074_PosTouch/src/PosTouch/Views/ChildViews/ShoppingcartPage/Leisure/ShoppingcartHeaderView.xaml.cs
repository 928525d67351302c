/*
 * A WPF user control for the shopping cart header, which gets its view model through ViewBinding
 * rather than building one.
 */
using PeltaLin.WPFControls;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.Leisure
{   
    /// <summary>
    /// ShoppingcartHeaderView.xaml 的互動邏輯
    /// </summary>
    public partial class ShoppingcartHeaderView : UserControl, IWPFView
    {
        public ShoppingcartHeaderView()
        {
            InitializeComponent();
        }
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }


        /// <summary>
        /// The XAML bindings resolve against whatever is passed here, so they stay empty until a
        /// caller runs this, and passing null clears them.
        /// </summary>
        public void ViewBinding(object viewModel) {

            this.DataContext = viewModel;
        }

    }
}
