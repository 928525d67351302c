/*
 * Code-behind for an order-tag selection window whose only logic maps the Enter key to Confirm.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectOrderTagPage_选择订单标签.xaml 的交互逻辑
    /// </summary>
    public partial class SelectOrderTagPage : WindowPage
    {
        public SelectOrderTagPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter calls Confirm only when DataContext is a TagEditViewModel; with any other
        /// DataContext the key does nothing.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), () => (DataContext as TagEditViewModel)?.Confirm()),
            };
        }
    }
}
