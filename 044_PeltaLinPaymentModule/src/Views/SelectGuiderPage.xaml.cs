/*
 * Shows a dialog page whose one shortcut is Enter, which calls Confirm on the GuiderEditViewModel
 * in DataContext. With any other DataContext, Enter does nothing, and the page never closes itself
 * here.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views {
    /// <summary>
    /// SelectGuiderPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGuiderPage : WindowPage {
        public SelectGuiderPage() {
            InitializeComponent();
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys() {
            return new List<ShortcutKeyInfo>() {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), () =>{
                    (this.DataContext as GuiderEditViewModel)?.Confirm();
                }),
            };
        }
    }
}
