/*
 * Code-behind for a header user control whose constructor only loads its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Header
{
    /// <summary>
    /// HeaderWithTitleClose.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderWithTitleClose : UserControl
    {
        public HeaderWithTitleClose()
        {
            InitializeComponent();
        }
    }
}
