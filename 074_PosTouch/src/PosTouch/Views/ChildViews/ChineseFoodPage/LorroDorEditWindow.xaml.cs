/*
 * Window for a LorroDorEditViewModel that chooses a width of 1024 or 1366 from the primary screen
 * width. On every layout arrange pass, it sets the view model's area page size to the number of
 * rows that fit and returns to page one.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// LorroDorEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LorroDorEditWindow : WindowEx
    {
        LorroDorEditViewModel vm;
        public LorroDorEditWindow(LorroDorEditViewModel lorroDorEditViewModel)
        {
            this.InitializeComponent();
            if (lorroDorEditViewModel != null)
            {
                this.DataContext = lorroDorEditViewModel;
                vm = lorroDorEditViewModel;
                lorroDorEditViewModel.LorroDorEditWindow = this;
            }

            // Primary screens narrower than 1366 get the 1024-wide layout; all others get 1366.
            if (SystemParameters.PrimaryScreenWidth < 1366)
                this.Width = 1024;
            else
                this.Width = 1366;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (vm != null && finalSize.Height - 96 - 64 > 0)
            {

                // Example: a final height of 600 leaves 600-96-64=440, and 440/64 truncates to 6
                // rows.
                int actualRows = (int)((finalSize.Height - 96 - 64) / 64);  //实际能容纳Rows
                if (actualRows > 0)
                {
                    vm.Areas.PageSize = actualRows;
                }
                // Resets to page one on every arrange pass, even when the page size has not
                // changed.
                vm.Areas.CurrentPageNum = 1;
            }
            return base.ArrangeOverride(finalSize);
        }



    }
}
