/*
 * Code-behind for a user control that loads its XAML layout when built and, through ViewBinding,
 * makes any object it is given the data context for its bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MessageCenter
{
    /// <summary>
    /// ServiceExpirationView.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceExpirationView : UserControl, IWPFView
    {
        public ServiceExpirationView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Views the binding.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public void ViewBinding(Object viewModel)
        {
            // The object's type is not checked, and a null argument sets the data context to null.
            this.DataContext = viewModel;
        }


    }
}
