using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// The add-member form (written from its callers: AddCustomerForNumberWindow, the add-member page it opens with the same
    /// view model, the SMS button of the form's resource Dictionary, and AddCustomerContentTemplateSelector's IsEdit). The
    /// member's rules and the call to the store are AddCustomerService's; the form keeps the entered fields, the member level
    /// chosen on SelectPage and the SMS code the cashier types.
    /// </summary>
    public class AddCustomerViewModel : Bindable
    {
        private readonly AddCustomerService _addCustomerService = new AddCustomerService();
        private string _tel;
        private string _name;
        private string _number;
        private DateTime? _birthday;
        private string _remarks;
        private string _smsValidateCode;
        private CustomerCategory _customerCategory;
        private long _sendValidateCodeEventUid;

        /// <param name="keyword">The text searched before "add member": digits fill the phone, other text the name.</param>
        public AddCustomerViewModel(string keyword = null, bool isEdit = false)
        {
            IsEdit = isEdit;
            Setting = new AddCustomerSettingViewModel();
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                keyword = keyword.Trim();
                if (keyword.All(char.IsDigit))
                {
                    Tel = keyword;
                }
                else
                {
                    Name = keyword;
                }
            }
            SaveCommand = new ActionCommand(() => Save());
            SelectLevelCommand = new ActionCommand(() => SelectLevel());
        }

        /// <summary>
        /// The page the form is shown in (set by the page when it is loaded).
        /// </summary>
        public INavigationWindowService navigationWindowService { get; set; }

        /// <summary>
        /// Editing a member (the general form) rather than adding one.
        /// </summary>
        public bool IsEdit { get; private set; }

        public AddCustomerSettingViewModel Setting { get; private set; }

        public string Tel
        {
            get { return _tel; }
            set { RaiseNotifyPropertyChanged(ref _tel, value, "Tel"); }
        }

        public string Name
        {
            get { return _name; }
            set { RaiseNotifyPropertyChanged(ref _name, value, "Name"); }
        }

        public string Number
        {
            get { return _number; }
            set { RaiseNotifyPropertyChanged(ref _number, value, "Number"); }
        }

        public DateTime? Birthday
        {
            get { return _birthday; }
            set { RaiseNotifyPropertyChanged(ref _birthday, value, "Birthday"); }
        }

        public string Remarks
        {
            get { return _remarks; }
            set { RaiseNotifyPropertyChanged(ref _remarks, value, "Remarks"); }
        }

        public string SmsValidateCode
        {
            get { return _smsValidateCode; }
            set { RaiseNotifyPropertyChanged(ref _smsValidateCode, value, "SmsValidateCode"); }
        }

        public CustomerCategory CustomerCategory
        {
            get { return _customerCategory; }
            set { RaiseNotifyPropertyChanged(ref _customerCategory, value, "CustomerCategory"); }
        }

        /// <summary>
        /// The member the store added (null until saved).
        /// </summary>
        public Customer CurrentCustomer { get; private set; }

        public IViewCommand SaveCommand { get; private set; }

        public IViewCommand SelectLevelCommand { get; private set; }

        /// <summary>
        /// The member as sent to the store.
        /// </summary>
        public SdkCustomer BuildCustomer()
        {
            return new SdkCustomer
            {
                tel = Tel,
                name = string.IsNullOrWhiteSpace(Name) ? Tel : Name,
                number = string.IsNullOrWhiteSpace(Number) ? Tel : Number,
                birthday = Birthday,
                remarks = Remarks,
                sdkCustomerCategory = CustomerCategory,
                discount = (decimal)(CustomerCategory?.discount ?? 100d),
                createUserCompany = SecurityContext.Account?.Company,
            };
        }

        /// <summary>
        /// Adds the member; a refused member (the rules or the store) is shown to the cashier.
        /// </summary>
        public bool Save()
        {
            if (!_addCustomerService.AddCustomer(BuildCustomer(), false, out Customer customer, out string msg))
            {
                Alert(msg);
                return false;
            }
            CurrentCustomer = customer;
            var window = navigationWindowService?.CurrentWindow;
            if (window != null)
            {
                window.DialogResult = true;
            }
            navigationWindowService?.CloseWindow();
            return true;
        }

        /// <summary>
        /// Opens the member levels to choose from.
        /// </summary>
        public void SelectLevel()
        {
            var levels = new CustomerLevelSelectViewModel(CustomerCategory);
            navigationWindowService?.ShowChildWindow(new SelectPage(levels), true);
            if (levels.IsConfirmed)
            {
                CustomerCategory = levels.SelectedCategory;
            }
        }

        /// <summary>
        /// Asks for an SMS code to the entered phone; the phone must be entered first. No part holds a store path that sends a
        /// code to a phone that is not yet a member, so none is sent (logged).
        /// </summary>
        public bool SendSmsValidateCode()
        {
            if (!_addCustomerService.CheckCustomer(BuildCustomer(), out string msg))
            {
                Alert(msg);
                return false;
            }
            _sendValidateCodeEventUid = UIdGenerator.CreateNew();
            LoggerFactory.GetLogger().WarnAsync("新增会员短信验证码：没有发送验证码的接口，未发送 " + _sendValidateCodeEventUid);
            return false;
        }

        /// <summary>
        /// Forgets the code asked for (the page is left).
        /// </summary>
        public void ReleaseSmsValidateCode()
        {
            _sendValidateCodeEventUid = 0;
            SmsValidateCode = null;
        }

        private void Alert(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            messageController?.Alert(msg);
        }
    }
}
