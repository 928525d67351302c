/*
 * WPF code-behind for a tag-selection view that takes its DataContext only from ViewBinding.
 */
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// BabyProductTagSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class BabyProductTagSelectView : UserControl, IWPFView
    {
        public BabyProductTagSelectView()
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
            // The accepted type is BabyAddViewModel, so this view shares its view model type with
            // the add view.
            if (viewModel is BabyAddViewModel)
                this.DataContext = viewModel;
        }
    }
}
