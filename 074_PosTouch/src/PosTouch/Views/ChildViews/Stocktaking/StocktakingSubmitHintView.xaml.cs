/*
 * Shows a modal hint window before a stocktaking submit and maps keys to the view model's
 * commands. ShowDialog creates the window, stores the view model in a static field, sets it as the
 * DataContext and hands the window to the view model while the modal call runs. The finally block
 * clears that reference whether the dialog closes normally or throws. While the window is open,
 * Return runs SubmitCommand and Space runs ZeroSubmitCommand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using static PeltaLin.UIKit.Extensions;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Stocktaking
{
    /// <summary>
    /// StocktakingSubmitHintView.xaml 的交互逻辑
    /// </summary>
    public partial class StocktakingSubmitHintView : Window
    {
        /// <summary>
        /// Static and set only by ShowDialog, so the window must be opened through ShowDialog
        /// before the key handler can reach a view model.
        /// </summary>
        static StocktakingSubmitHintViewModel tempViewModel;
        public StocktakingSubmitHintView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The preview (tunnelling) event runs before focused child controls see the key, and
        /// marking it handled stops them from acting on Return or Space as well.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // 按下键盘回车
            if (e.Key.Equals(Key.Return))
            {
                ViewCommandExecutor.RunCommand(tempViewModel.SubmitCommand);
                e.Handled = true;
            }
            else if (e.Key.Equals(Key.Space))
            {
                ViewCommandExecutor.RunCommand(tempViewModel.ZeroSubmitCommand);
                e.Handled = true;
            }
        }
        /// <summary>
        /// 显示提交提示框
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <returns></returns>
        public static bool? ShowDialog(StocktakingSubmitHintViewModel pageViewModel)
        {
            try
            {
                StocktakingSubmitHintView self = new StocktakingSubmitHintView();

                tempViewModel = pageViewModel;
                self.DataContext = pageViewModel;

                // The view model can reach the open window only between here and the finally
                // block.
                pageViewModel.StocktakingSubmitHintView = self;

                return self.ShowDialogEx();
            }
            finally
            {
                pageViewModel.StocktakingSubmitHintView = null;
            }
        }
    }
}
