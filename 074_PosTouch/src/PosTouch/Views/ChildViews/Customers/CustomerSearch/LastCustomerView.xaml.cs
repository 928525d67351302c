/*
 * Code-behind that shows the last customer by binding a LastCustomerViewModel as its DataContext.
 */
using PosTouch.ViewModels.Customers.CustomerSearch;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerSearch {
    /// <summary>
    /// LastCustomerView.xaml 的互動邏輯
    /// </summary>
    public partial class LastCustomerView : UserControl, IWPFView {
        public LastCustomerView() {
            InitializeComponent();
        }

        #region Implementation of IView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Any other object, including null, is ignored and the DataContext keeps its previous
        /// value.
        /// </summary>
        public void ViewBinding(Object viewModel) {
            if (viewModel is LastCustomerViewModel) this.DataContext = viewModel;
        }

        #endregion

    }
}
