using System.Windows.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// The header extension of the read-only barcode scale format groups (BarcodeScaleGroupViewModel,
    /// shown when the formats come from the back office).
    /// </summary>
    public partial class BarcodeScaleSettingHeaderView : UserControl
    {
        public BarcodeScaleSettingHeaderView()
        {
            InitializeComponent();
        }
    }
}
