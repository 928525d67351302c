/*
 * Code-behind for a user control that loads its XAML layout and takes a view model through
 * ViewBinding. It binds to that object only when it is a NoticeViewModel.
 */
using PosTouch.ViewModels.Notice;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Notice
{
    /// <summary>
    /// NoticeView.xaml 的交互逻辑
    /// </summary>
    public partial class NoticeView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public NoticeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Views the binding.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public void ViewBinding(Object viewModel)
        {
            // If the argument is null or of another type, nothing happens, and the control keeps
            // its current data context.
            if (viewModel != null && viewModel is NoticeViewModel)
            {
                NoticeViewModel vm = viewModel as NoticeViewModel;
                this.DataContext = vm;
            }
        }
    }
}
