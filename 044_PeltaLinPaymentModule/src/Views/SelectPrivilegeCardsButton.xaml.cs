/*
 * A button that clips itself to a rounded rectangle the size of its new bounds each time its size
 * changes.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectPrivilegeCardsButton.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPrivilegeCardsButton : Button
    {
        public SelectPrivilegeCardsButton()
        {
            InitializeComponent();
        }

        private void ButtonSizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            if (sender is Button button)
            {
                ClipButton(e.NewSize);
            }
        }

        private void ClipButton(Size size)
        {
            if (size.Width > 0 && size.Height > 0)
            {
                // The corner radius is 2 on both axes. For example, a 120x40 button gets the
                // rectangle (0,0,120,40) with 2-unit rounded corners.
                this.Clip = new RectangleGeometry(new Rect(0, 0, size.Width, size.Height), 2, 2);
            }
            else
            {
                // If either dimension is not positive, the clip is removed rather than set to an
                // empty rectangle.
                this.Clip = null;
            }
        }
    }
}
