/*
 * Code-behind for a notification settings row control that only loads its XAML layout.
 */
using System.Windows.Controls;
namespace PeltaLin.SystemModule.Views
{
    public partial class NotificationSettingItem : UserControl
    {
        public NotificationSettingItem()
        {
            InitializeComponent();
        }
    }
}
