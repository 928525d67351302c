/*
 * Code-behind for the customer search view. A clear button empties the search box, focus moves to
 * the box once the view has loaded, and pressing Enter in the box calls SearchKey on the bound
 * CustomerSearchViewModel.
 */
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Customers.CustomerSearch;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Customers.CustomerSearch {
    /// <summary>
    /// CustomerSearchView.xaml 的互動邏輯
    /// </summary>
    public partial class CustomerSearchView : UserControl, IWPFView {
        /// <summary>
        /// Set only by ViewBinding. While it is null, pressing Enter in the search box does
        /// nothing.
        /// </summary>
        CustomerSearchViewModel tempViewModel;

        public CustomerSearchView() {
            InitializeComponent();
            // The clear button's command is bound to SearchTextBox, so it acts on that box rather
            // than on whichever control has focus.
            this.ClearBtn.Command = new ClearTextBoxCommand(SearchTextBox);
            this.Loaded += CustomerSearchView_Loaded;
        }

        private void CustomerSearchView_Loaded(object sender, RoutedEventArgs e) {
            this.SearchTextBox.Focus();
        }

        #region Implementation of IView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// A null argument or any type other than CustomerSearchViewModel leaves both the
        /// DataContext and the stored view model unchanged.
        /// </summary>
        public void ViewBinding(Object viewModel) {
            if (viewModel == null) return;
            if (viewModel is CustomerSearchViewModel) {
                tempViewModel = viewModel as CustomerSearchViewModel;
                DataContext = tempViewModel;
            }
        }
        #endregion

        /// <summary>
        /// Only Return triggers a search. All other keys pass through to the text box untouched.
        /// </summary>
        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if (tempViewModel!=null) {
                    tempViewModel.SearchKey();
                }
                

            }
        }



    }

}
