/*
 * Code-behind for a search view with history that reuses CustomerSearchViewModel as its
 * DataContext. It adds no key or focus handling of its own.
 */
using PosTouch.ViewModels.Customers.CustomerSearch;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerSearch {
    /// <summary>
    /// CustomerSearchWithHistoryView.xaml 的互動邏輯
    /// </summary>
    public partial class CustomerSearchWithHistoryView : UserControl, IWPFView {
        /// <summary>
        /// Assigned in ViewBinding and otherwise unread in this class.
        /// </summary>
        CustomerSearchViewModel tempViewModel;

        public CustomerSearchWithHistoryView() {
            InitializeComponent();
        }

        #region Implementation of IView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Null or unrelated view models are ignored, so the previous DataContext stays in place.
        /// </summary>
        public void ViewBinding(Object viewModel) {
            if (viewModel == null) return;
            if (viewModel is CustomerSearchViewModel) {
                tempViewModel = viewModel as CustomerSearchViewModel;
                DataContext = tempViewModel;
            }
        }
       
       
        #endregion
    }
}
