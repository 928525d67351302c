/*
 * Modal window over an OpenTableProductViewModel whose item checkboxes behave as a single choice.
 * Before any checkbox handles a mouse press, every item is deselected. The Confirm and Cancel
 * buttons close the window with DialogResult set to true or false, which the caller can read after
 * ShowDialog returns.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class OpenTableProductView : WindowEx
    {


        OpenTableProductViewModel tempViewModel;
        public OpenTableProductView(OpenTableProductViewModel vm)
        {
            InitializeComponent();

            tempViewModel = vm;
            this.DataContext = tempViewModel;
        }
        /// <summary>
        /// 设置CheckBox单选
        /// </summary>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {            
            // Runs on the tunnelling preview event, so the clear happens before the checkbox
            // itself processes the press. A null or empty item list is left alone.
            if (sender is CheckBox)
            {
                if (this.tempViewModel != null && this.tempViewModel.OpenTableProductItemViewModels !=null &&
                    this.tempViewModel.OpenTableProductItemViewModels.Count > 0)
                {
                    foreach (OpenTableProductItemViewModel item in this.tempViewModel.OpenTableProductItemViewModels)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller the choice was abandoned.
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells the caller to use the item selections held in the view model.
            this.DialogResult = true;
            this.Close();
        }
    }
}
