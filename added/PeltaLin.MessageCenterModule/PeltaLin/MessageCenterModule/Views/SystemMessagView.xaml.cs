using System.Windows.Controls;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// One list of system notices of the message centre (bound to a SystemMessageViewModel).
    /// </summary>
    public partial class SystemMessagView : UserControl
    {
        public SystemMessagView()
        {
            InitializeComponent();
        }
    }
}
