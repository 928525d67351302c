/*
 * Code-behind for the message-center menu view that only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MenuViews
{
    /// <summary>
    /// MessageCenterMenuView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageCenterMenuView : UserControl
    {
        public MessageCenterMenuView()
        {
            InitializeComponent();
        }
    }
}
