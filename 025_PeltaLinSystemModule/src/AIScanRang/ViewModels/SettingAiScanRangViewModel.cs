/*
 * View model for the AI scan range window; its close command closes whatever window has been put
 * in the public field, and it does nothing while that field is null.
 */
using PeltaLin.Core;
using PeltaLin.SystemModule.AIScanRang.Views;

namespace PeltaLin.SystemModule.AIScanRang.ViewModels
{
    public class SettingAiScanRangViewModel : Bindable
    {
        public SettingAiScanRangWindow settingAiScanRangWindow;
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand
                    (obj =>
                    {
                        if (settingAiScanRangWindow != null) settingAiScanRangWindow.Close();
                    });
            }
        }
    }
}
