/*
 * Code-behind for a dialog that edits table display settings. The window creates its own
 * TableDisplaySettingViewModel, and Confirm applies it only when at most two items are selected;
 * otherwise it shows a message and keeps the dialog open.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.Setting;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.Setting
{
    /// <summary>
    /// TableDisplaySettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TableDisplaySettingWindow : WindowEx
    {
        private TableDisplaySettingViewModel context;

        public TableDisplaySettingWindow()
        {
            InitializeComponent();
            context = new TableDisplaySettingViewModel();
            this.DataContext = context;
        }

        /// <summary>
        /// Cancel closes with false without calling Confirm.
        /// </summary>
        private void btnCancel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfrim_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (context == null)
                return;

            // Three or more selected items block saving, while exactly two is accepted; Confirm is
            // not called on this path, so nothing is applied.
            if (context.TableDisplaySettingItems.Where(T => T.IsSelected).Count() > 2)
            {
                MessageBox.Show(Window.GetWindow(this), "最多选择两项展示内容！", "系统消息", MessageBoxButton.OK);
                return;
            }

            context.Confirm();
            this.DialogResult = true;
            this.Close();
        }
    }
}
