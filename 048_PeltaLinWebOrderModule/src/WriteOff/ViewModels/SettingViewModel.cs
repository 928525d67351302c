/*
 * Holds the AutoPrintOnlineOrder switch for the write-off screen: it is read into IsPrint on
 * construction and written back as "1" or "0" by SaveSystemSetting. When unset, the default is on
 * for the catering industry version and off otherwise.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
    public class SettingViewModel : Bindable
    {
        /// <summary>
        /// settingRepository is declared below but is a field initializer, so it is already
        /// assigned when this body runs.
        /// </summary>
        public SettingViewModel()
        {
            IsPrint = settingRepository.GetValue(SystemSettingKey.AutoPrintOnlineOrder, PosClientContext.IndustryVersion == IndustryVersion.Catering ? "1" : "0") == "1";
        }

        ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        bool isPrint;
        public bool IsPrint
        {
            get
            {
                return isPrint;
            }

            set
            {
                isPrint = value;
                RaiseNotifyPropertyChanged("IsPrint");
            }
        }

        internal void SaveSystemSetting()
        {
            settingRepository.Set(SystemSettingKey.AutoPrintOnlineOrder, IsPrint ? "1" : "0", "");
        }
    }
}
