/*
 * Code-behind for a dialog over a CancelLorroDorCheckViewModel, which is given a back-reference to
 * the window. Close returns false, and Confirm returns true only if the view model's Confirm
 * succeeds; otherwise the dialog stays open.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.TableAction.LorroDor
{
    /// <summary>
    /// 联台退台检测界面
    /// </summary>
    public partial class CancelLorroDorCheckWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        private CancelLorroDorCheckViewModel vm { get; set; }

        public CancelLorroDorCheckWindow(CancelLorroDorCheckViewModel viewModel)
        {
            InitializeComponent();
            vm = viewModel;
            vm.CancelLorroDorCheckWindow = this;
            this.DataContext = vm;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (vm != null && vm.Confirm())
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Each click forwards the clicked row's TableStatusUid to vm.Refresh; the row is read from
        /// the check box's DataContext as a CancelLorroDorTableItemViewModel.
        /// </summary>
        private void CheckBoxEx_Click(object sender, RoutedEventArgs e)
        {
            var clickCheckBox = sender as CheckBoxEx;
            if (clickCheckBox != null)
            {
                CancelLorroDorTableItemViewModel model = clickCheckBox.DataContext as CancelLorroDorTableItemViewModel;
                if (vm != null)
                {
                    vm.Refresh(model.TableStatusUid);
                }
            }
        }
    }
}
