/*
 * Binds three customer-add options to persisted system settings. Each option is read from
 * ISystemSettingRepository in the constructor and written back whenever its property is set, so a
 * change is saved immediately with no separate save step. IsShowSetting only shows or hides the
 * settings panel through the two commands.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    public class AddCustomerSettingViewModel : Bindable
    {
        /// <summary>
        /// Resolved when the instance is created, before the constructor body reads the settings.
        /// </summary>
        private ISystemSettingRepository _SystemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public AddCustomerSettingViewModel()
        {
            // Assigning through the setters also writes each value back to the repository during
            // construction. IsEditCustomerNumber is the inverse of its stored flag, so a stored
            // "1" gives false.
            IsEditCustomerNumber=!_SystemSettingRepository.EqualsValue(SystemSettingKey.CustomerAdd_NotShowCustomerNumber, "1","");
            IsAddCustomerForNumber=_SystemSettingRepository.EqualsValue(SystemSettingKey.CustomerAdd_ShowCustomerNumber_For_Phone_Display_Name, "1", "");
            IsAutoFillByPhoneWhenAddCustomer = _SystemSettingRepository.EqualsValue(SystemSettingKey.ShowCustomerAddPhoneInputBox, "1","0");
        }

        private bool isShowSetting;

        public bool IsShowSetting
        {
            get { return isShowSetting; }
            set
            {
                isShowSetting = value;
                RaiseNotifyPropertyChanged("IsShowSetting");
            }
        }

        public IViewCommand ShowSettingCommand
        {
            // The getter creates a new command on every read, and each command only sets
            // IsShowSetting.
            get { return new ActionCommand(obj => { IsShowSetting = true; }); }
        }

        public IViewCommand CloseSettingCommand
        {
            get { return new ActionCommand(obj => { IsShowSetting = false; }); }
        }


        private bool isEditCustomerNumber;

        public bool IsEditCustomerNumber
        {
            get { return isEditCustomerNumber; }
            set
            {
                isEditCustomerNumber = value;
                // Stores the inverse: true writes "0" and false writes "1", matching the
                // constructor's negated read.
                _SystemSettingRepository.Set(SystemSettingKey.CustomerAdd_NotShowCustomerNumber, isEditCustomerNumber? "0" : "1","");
                RaiseNotifyPropertyChanged("IsEditCustomerNumber");
            }
        }

        private bool isAddCustomerForNumber;

        public bool IsAddCustomerForNumber
        {
            get { return isAddCustomerForNumber; }
            set
            {
                isAddCustomerForNumber = value;
                // This flag and the next are stored directly, with true as "1" and false as "0".
                _SystemSettingRepository.Set(SystemSettingKey.CustomerAdd_ShowCustomerNumber_For_Phone_Display_Name, isAddCustomerForNumber ? "1" : "0","");
                RaiseNotifyPropertyChanged("IsAddCustomerForNumber");
            }
        }

        private bool isAutoFillByPhoneWhenAddCustomer;

        public bool IsAutoFillByPhoneWhenAddCustomer
        {
            get { return isAutoFillByPhoneWhenAddCustomer; }
            set
            {
                isAutoFillByPhoneWhenAddCustomer = value;
                _SystemSettingRepository.Set(SystemSettingKey.ShowCustomerAddPhoneInputBox, isAutoFillByPhoneWhenAddCustomer ? "1" : "0","");
                RaiseNotifyPropertyChanged("IsAutoFillByPhoneWhenAddCustomer");
            }
        }
    }

}
