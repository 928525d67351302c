/*
 * WPF code-behind for a date-selection view that takes its DataContext only from ViewBinding.
 */
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// DateSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class DateSelectView : UserControl, IWPFView
    {
        public DateSelectView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            // Only a DateSelectViewModel is bound, and other objects leave the DataContext
            // unchanged.
            if (viewModel is DateSelectViewModel)
                this.DataContext = viewModel;
        }
    }
}
