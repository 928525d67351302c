/*
 * Opens the table remark reminder editor as a modal dialog. For the length of the dialog, the view
 * model's Window property points at it. The finally block sets it back to null even when the
 * dialog throws.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class TableRemarkReminderWindow : WindowEx
    {
        public TableRemarkReminderWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(TableRemarkReminderEditViewModel viewModel)
        {
            var window = new TableRemarkReminderWindow
            {
                DataContext = viewModel
            };
            viewModel.Window = window;
            try
            {
                return window.ShowDialogEx();
            }
            finally
            {
                viewModel.Window = null;
            }
        }
    }
}
