/*
 * Code-behind for a customer-points entry view that takes its AddCustomerPointViewModel as
 * DataContext and filters typed input on its text box so that only digits and '.' are accepted. A
 * non-matching keystroke is blocked and also empties the box.
 */
using PeltaLin.Persistence;
using PosTouch.ViewModels.Customers.CustomerPoints;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Customers.CustomerPoints {
    /// <summary>
    /// AddCustomerPointView.xaml 的互動邏輯
    /// </summary>

    public partial class AddCustomerPointView : UserControl, IWPFView {
        public AddCustomerPointView() {
            InitializeComponent();
        }


        #region Implementation of IView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(Object viewModel) {

            if (viewModel is AddCustomerPointViewModel) {
                this.DataContext = viewModel;

            }
        }
        #endregion


        /// <summary>
        /// Returns true only for non-empty text in which every character is a digit or '.'. For
        /// example "12.5" and "1.2.3" pass, while "-5", "1e3" and "" fail.
        /// </summary>
        public static bool isNumberic(string _string) {
            if (string.IsNullOrEmpty(_string)) return false;
            foreach (var item in _string) {
                if (!Char.IsDigit(item) && (item != '.')) return false;
            }

            return true;
        }

        /// <summary>
        /// When the incoming text fails the check, the whole box is cleared and the event is marked
        /// handled so the character is not inserted. Valid text passes through unchanged.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            TextBox _txt = sender as TextBox;
            if (!isNumberic(e.Text)) {
                _txt.Clear();
                e.Handled = true;
            }
            else {
                e.Handled = false;
            }
        }
    }
}
