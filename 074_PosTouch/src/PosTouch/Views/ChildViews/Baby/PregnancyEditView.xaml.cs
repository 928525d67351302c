/*
 * WPF code-behind for a pregnancy edit view that takes its DataContext only from ViewBinding.
 */
using PosTouch.ViewModels.Baby;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// PregnancyEditView.xaml 的交互逻辑
    /// </summary>
    public partial class PregnancyEditView : UserControl, IWPFView
    {
        public PregnancyEditView()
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
            // The accepted type is BabyFunctionSelectViewModel, the same type the function-select
            // view binds.
            if (viewModel is BabyFunctionSelectViewModel)
                this.DataContext = viewModel;
        }
    }
}
