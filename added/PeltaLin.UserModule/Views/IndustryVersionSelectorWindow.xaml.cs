using System.Windows;

namespace PeltaLin.UserModule.Views
{
    /// <summary>
    /// The industry chooser window (IndustryVersionSelectorViewModel).
    /// </summary>
    public partial class IndustryVersionSelectorWindow : Window
    {
        public IndustryVersionSelectorWindow()
        {
            InitializeComponent();
        }
    }
}
