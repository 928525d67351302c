using System.Windows.Controls;

namespace PeltaLin.SystemModule.Settings.Config.LabelPrintSetting
{
    /// <summary>
    /// The header extension of the label printing group (LabelPrintForParamSettingGroupViewModel).
    /// </summary>
    public partial class LabelPrintSettingHeaderView : UserControl
    {
        public LabelPrintSettingHeaderView()
        {
            InitializeComponent();
        }
    }
}
