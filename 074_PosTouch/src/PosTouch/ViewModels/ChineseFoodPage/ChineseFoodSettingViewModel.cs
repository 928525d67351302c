/*
 * Holds a system-settings page view model filled with CommonSetting entries at construction, and
 * offers a static check of whether the current device receives self-service orders.
 */
using PosTouch.ViewModels.SystemSettings;
using PeltaLin.HostExtension.DataServices;
namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class ChineseFoodSettingViewModel : BaseWinFormViewModel<ChineseFoodSettingViewModel>
    {
        private SystemSettingPageViewModel _systemSettingPageViewModel;

        #region ctor
        public ChineseFoodSettingViewModel()
        {
            SystemSettingPageViewModel = new SystemSettingPageViewModel();
            // Runs after the assignment, so the settings are created on the instance the property
            // now holds.
            SystemSettingPageViewModel.CreateSettings<CommonSetting>(SystemSettingPageViewModel);
        }
        #endregion

        #region Property
        public SystemSettingPageViewModel SystemSettingPageViewModel
        {
            get { return _systemSettingPageViewModel; }
            set
            {
                _systemSettingPageViewModel = value;
                // Raised on every assignment, even when the same instance is set again.
                NotifyPropertyChanged(T => T.SystemSettingPageViewModel);
            }
        }
        #endregion
    }

    public static class SelfServiceOrderReceiverSettingHelper
    {
        public static bool IsCurrentDeviceSelfServiceOrderReceiver()
        {
            // Creates a new service on each call, so nothing is cached between checks.
            return new HostSettingClientService().IsCurrentDeviceSelfServiceOrderReceiver();
        }
    }
}
