using System.Windows.Controls;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// The print history of the message centre (bound to PrintHistoryViewModel).
    /// </summary>
    public partial class PrintHistoryView : UserControl
    {
        public PrintHistoryView()
        {
            InitializeComponent();
        }
    }
}
