/*
 * WPF code-behind for a view that carries its host's CurrentPage and ViewLocator and takes its
 * DataContext only from ViewBinding.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// BabyDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class BabyDetailView : UserControl, IWPFView
    {
        public BabyDetailView()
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
            // Only a BabyDetailViewModel is accepted, and anything else leaves the DataContext
            // unchanged.
            if (viewModel is BabyDetailViewModel)
            {
                this.DataContext = viewModel;
            }
        }
    }
}
