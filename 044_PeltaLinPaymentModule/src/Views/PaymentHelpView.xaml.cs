/*
 * The close button walks up from this control through logical parents to the nearest Popup and
 * closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentHelpView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentHelpView : UserControl
    {
        public PaymentHelpView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭按钮Click
        /// </summary>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            TryClosePopupParent(this);
        }

        /// <summary>
        /// 关闭Popup(Flyout)
        /// </summary>
        private void TryClosePopupParent(DependencyObject obj)
        {
            // The loop stops at the first Popup found, or when a parent is null at the top of the
            // chain.
            while (obj != null)
            {
                if (obj is Popup popup)
                {
                    popup.IsOpen = false;
                    break;
                }

                obj = (obj as FrameworkElement).Parent;
            }
        }
    }
}
