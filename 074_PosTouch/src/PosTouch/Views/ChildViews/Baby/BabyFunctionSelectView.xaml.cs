/*
 * WPF code-behind for a view whose DataContext is set only by ViewBinding, with CurrentPage and
 * ViewLocator kept for outside code.
 */
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// BabyFunctionSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class BabyFunctionSelectView : UserControl, IWPFView
    {
        public BabyFunctionSelectView()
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
            // Only a BabyFunctionSelectViewModel is accepted, and other objects are silently
            // ignored.
            if (viewModel is BabyFunctionSelectViewModel)
                this.DataContext = viewModel;
        }
    }
}
