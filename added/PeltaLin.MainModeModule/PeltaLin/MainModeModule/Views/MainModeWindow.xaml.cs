using System.Windows;

namespace PeltaLin.MainModeModule.Views
{
    /// <summary>
    /// The main-mode window that ModuleMain shows (held in no part): its plainest form.
    /// </summary>
    public partial class MainModeWindow : Window
    {
        public MainModeWindow()
        {
            InitializeComponent();
        }
    }
}
