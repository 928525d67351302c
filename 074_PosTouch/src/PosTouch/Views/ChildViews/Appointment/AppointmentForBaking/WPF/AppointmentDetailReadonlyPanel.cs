/*
 * Code-behind for the read-only appointment detail panel; it only loads its markup and adds no
 * behavior.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// AppointmentDetailReadonlyPanel.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentDetailReadonlyPanel : UserControl
    {
        public AppointmentDetailReadonlyPanel()
        {
            InitializeComponent();
        }
    }
}
