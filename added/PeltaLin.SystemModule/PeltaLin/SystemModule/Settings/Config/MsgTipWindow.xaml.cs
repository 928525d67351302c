using System.Windows;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// The tip shown when the member birthday care is switched on (the customer settings group).
    /// </summary>
    public partial class MsgTipWindow : Window
    {
        public MsgTipWindow()
        {
            InitializeComponent();
        }

        private void BtnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
