using System.ComponentModel;
using System.Windows;

namespace PeltaLin.ScaleTool
{
    /// <summary>
    /// The tool's window; closing it only hides it, the tray menu shows it again or exits.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
            base.OnClosing(e);
        }
    }
}
