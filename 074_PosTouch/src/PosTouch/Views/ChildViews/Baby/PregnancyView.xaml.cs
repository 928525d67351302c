/*
 * WPF code-behind for a pregnancy view that takes its DataContext only from ViewBinding.
 */
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// PregnancyView.xaml 的交互逻辑
    /// </summary>
    public partial class PregnancyView : UserControl, IWPFView
    {
        public PregnancyView()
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
            // Binding happens only for a BabyFunctionSelectViewModel, and other objects are
            // ignored.
            if (viewModel is BabyFunctionSelectViewModel)
                this.DataContext = viewModel;
        }
    }
}
