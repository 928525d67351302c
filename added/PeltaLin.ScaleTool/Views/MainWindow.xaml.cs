using PeltaLin.UIKit.Controls;

namespace PeltaLin.ScaleTool
{
    /// <summary>
    /// The scale tool's main window (held in no part): App creates it, sets MainWindowModel as its
    /// data context and shows it from the tray.
    /// </summary>
    public partial class MainWindow : WindowEx
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
