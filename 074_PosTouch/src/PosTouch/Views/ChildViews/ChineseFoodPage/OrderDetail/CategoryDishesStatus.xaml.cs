/*
 * Code-behind for a window showing dish status by category. It takes the order view model, has it
 * load that data, and binds to it. Confirm runs the view model's confirm command and closes the
 * window only on success.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using PosTouch.ViewModels.ChineseFoodPage;


namespace PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail
{
    /// <summary>
    /// CategoryDishesStatus.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryDishesStatus : WindowEx
    {
        public CategoryDishesStatus(ChineseFoodOrderViewModel chineseFoodOrderViewModel)
        {
            this.InitializeComponent();
            chineseFoodOrderViewModel.InitCategoryDishesStatus(); //加载对应分类的菜品和状态数据
            this.DataContext = chineseFoodOrderViewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns quietly when the data context or its command is missing, or when the command
        /// cannot execute.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var chineseFoodOrderViewModel = this.DataContext as ChineseFoodOrderViewModel;
            if (chineseFoodOrderViewModel == null)
                return;

            var confirmCommand = chineseFoodOrderViewModel.ConfirmCategoryDishesStatusCommand;
            if (confirmCommand == null)
                return;

            if (confirmCommand.CanExecute(null))
            {
                confirmCommand.Execute(null);

                // The command reports its outcome through ConfirmCategoryDishesStatusSuccess
                // rather than a return value, so a failed confirm keeps the window open for
                // another try.
                if (chineseFoodOrderViewModel.ConfirmCategoryDishesStatusSuccess)
                {
                    this.Close();
                }
            }
        }
    }
}
