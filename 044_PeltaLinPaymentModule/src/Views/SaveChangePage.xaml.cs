/*
 * Shows a dialog page where Enter is the confirm shortcut. It calls Confirm on the
 * SaveChangeViewModel in DataContext, if there is one, and then closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SaveChangePage.xaml 的交互逻辑
    /// </summary>
    public partial class SaveChangePage : WindowPage
    {
        public SaveChangePage()
        {
            InitializeComponent();
        }

        private void ConfirmHandler()
        {
            var vm = DataContext as SaveChangeViewModel;
            if (vm != null)
            {
                vm.Confirm();
            }
            // The window closes even when DataContext is not a SaveChangeViewModel, so Enter
            // always dismisses the page.
            this.CloseWindow();
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), ConfirmHandler), //回车
            };
        }
    }
}
