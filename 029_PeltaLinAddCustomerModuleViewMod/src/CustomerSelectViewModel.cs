/*
 * Lets a cashier find a member by keyword or by card reader, pick one row, and publish that member
 * as Customer.Current. A search runs from OnSearchHandler or SearchCustomByCardReader into
 * SearchCustomer, which checks the keyword with CheckKeyword and runs the query overload inside a
 * waiting lock. The results fill the private row list that the view sees through Customers.
 * Picking a row fires OnSelectedCustomerCallback, which unticks the other rows, calls Confirm to
 * load the member's attached info, and closes the window. The view must supply the card reader
 * callbacks and navigationWindowService, and _lastKeyword carries state from one search to the
 * next.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.PaymentModule;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.AddCustomerModule.ViewModels
{
    public class CustomerSelectViewModel : Bindable
    {

        public INavigationWindowService navigationWindowService { get; set; }


        /// <summary>
        /// Backing list for the rows; Customers wraps it read-only, so only this class adds or
        /// clears rows.
        /// </summary>
        private readonly ObservableCollection<CustomerItemViewModel> _customers = new ObservableCollection<CustomerItemViewModel>();

        IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();

        ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        private string _searchKeyword;

        private string caption;
        private CustomerItemViewModel selectedCustomer;

        public CustomerSelectViewModel(CustomerItemViewModel customerItemViewModel = null)
        {
            // A member passed in from an earlier pick runs no search; it only marks which row to
            // tick when a later search returns the same CustomerUid.
            SelectedCustomer = customerItemViewModel;
            Customers = new ReadOnlyObservableCollection<CustomerItemViewModel>(_customers);

            SearchCommand = new ActionCommand<string>(OnSearchHandler);
            ClosePageCommand = new ActionCommand(() => { Close(); });
            Caption = "Key_选择会员".Localize("Full", false, "选择会员");
        }


        void InitData()
        {
            // The getter of IsCardReaderLoopReading reads the system setting on every access, so
            // raising the change makes the view pick up the current value.
            RaiseNotifyPropertyChanged("IsCardReaderLoopReading");
         
            
        }
        public bool IsCardReaderLoopReading { get { return _systemSettingRepository.EqualsValue(SystemSettingKey.CardServerLoopReading, "1", "0"); } }

        /// <summary>
        /// Set by the view and called when the keyword is empty and the card id search setting
        /// equals "1", so the reader is asked for a card instead of a search running.
        /// </summary>
        public Action CallCardReaderToSearchCustomerCallback { get; set; }

        public Action StopCardReaderReadingCallback { get; set; }


        /// <summary>
        /// Commits the first ticked row, or no row, to the shared Customer.Current and to
        /// SelectedCustomer. For a member whose CustomerUid is above zero, it loads the attached
        /// info inside a waiting lock before going on. It returns true on every path, so callers
        /// that test the result always go on.
        /// </summary>
        private bool Confirm()
        {

            
           

            // The callback is called without a null test, so the view must set it before any pick
            // or unselect reaches this method.
            StopCardReaderReadingCallback();
            var customerItemViewModel = Customers.FirstOrDefault(o => o.IsSelected);
            string msg = null;
            // With no ticked row, Customer.Current becomes null, and that is how OnUnselect clears
            // the member.
            Customer.Current = customerItemViewModel == null ? null : customerItemViewModel.Customer;
            var customer = Customer.Current;
            if (customerItemViewModel != null && customerItemViewModel.CustomerUid > 0)
            {
                
                
                WaitingWorkerThread.Lock("更新会员".Localize(), "正在更新会员附件信息".Localize(), () =>
                {
                    CustomerAttachedInfo attachedInfoResult;
                    // The three refresh calls run only when the query succeeds, and only after
                    // AttachedInfoResult is set on the customer they receive; on failure the
                    // member stays committed without refreshed info, and msg is not shown.
                    if (CustomerManagerEx.QueryAttachedInfo(customerItemViewModel.CustomerUid, out attachedInfoResult, out msg))
                    {
                        customer.AttachedInfoResult = attachedInfoResult;

                        var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                        customerServices.RefreshAttachedInfo(customer); //刷新会员附加信息

                        customerServices.RefreshValidateCustomerPassProducts(customer); //加载计次卡使用情况

                        CustomerPassProductManager.ReloadCustomerPassProduct(customer.UId, attachedInfoResult.customerPassProducts);

                    }
                    return true;
                }, 0);

            

            }
            // OnSelectedCustomerCallback compares picks against this value to skip confirming the
            // same member twice, and SearchCustomer uses it to tick the matching row.
            SelectedCustomer = customerItemViewModel;

            return true;
        }

        /// <summary>
        /// The order of the checks matters. An empty box with a ticked row confirms that row, as
        /// the Enter key does. Otherwise an empty box may hand over to the card reader, and only a
        /// non-empty keyword searches. A "FormCardReaderButton" state skips the confirm step, so
        /// the reader button never commits a row.
        /// </summary>
        private void OnSearchHandler(string state)
        {
            if ((state == null || !state.Equals("FormCardReaderButton")) && string.IsNullOrEmpty(SearchKeyword) && Customers != null)
            {
                //如果搜索关键字为空且当前有会员被选中，则使用enter键附加操作

                if (Customers.Any(o => o.IsSelected))
                {
                    Confirm();
                    return;
                }
            }

            if (string.IsNullOrEmpty(SearchKeyword))
            {
                // With the keyword still empty and no row confirmed, the reader is asked only when
                // this setting is "1"; otherwise nothing happens.
                if (ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.CashierHasCardIdSearch, "1"))
                {
                    CallCardReaderToSearchCustomerCallback?.Invoke();
                    return;
                }

                return;
            }
            
            // Text from the search box counts as keyboard-device input, which turns on the repeat
            // check and the static member code check in CheckKeyword.
            SearchCustomer(SearchKeyword, true); 
        }
        /// <summary>
        /// Puts the read card number in the box, then always uses the number lookup, whatever the
        /// user config says, and skips the keyboard checks. Returns false when no row is listed.
        /// </summary>
        public bool SearchCustomByCardReader(string cardNumber)
        {
            SearchKeyword = cardNumber;
            return SearchCustomer(cardNumber, false,true);
        }

        /// <summary>
        /// Unticks every row and clears SelectedCustomer; Confirm then finds no ticked row and sets
        /// Customer.Current to null.
        /// </summary>
        private bool OnUnselect()
        {
            SelectedCustomer = null;
            Customers.ForEach(customer => { customer.IsSelected = false; });
            
            return Confirm();
        }

        /// <summary>
        /// Set by the host to open the add-member flow with the keyword that found nothing; when it
        /// is null, an empty result shows only a one-button notice.
        /// </summary>
        public Action<string, EventArgs> GotoAddCustomer { get; set; }

        /// <summary>
        /// Returns true only when at least one row is listed. In order, it converts the keyword
        /// with ToDBC, runs CheckKeyword, clears the rows, and queries. It then drops members that
        /// CheckCustomer rejects and builds rows, ticking the one whose CustomerUid matches
        /// SelectedCustomer.
        /// </summary>
        private bool SearchCustomer(string keyword, bool fromKeyboardDevice = false, bool fromCardReader = false)
        {


            try
            {
                keyword = keyword.ToDBC();

                if (string.IsNullOrEmpty(keyword)) return false;
               
                string msg;
                if(!CheckKeyword(keyword, fromKeyboardDevice, out msg))
                {
                  if(navigationWindowService != null && !navigationWindowService.IsWindowClosed())  navigationWindowService.ShowMessageBox(msg, "提示".Localize(), MessageBoxButton.OK);
                    return false;
                }

                // The rows are cleared only after the check passes, so CheckKeyword's repeat test
                // still sees the previous results, and a rejected keyword leaves the list as it
                // was.
                _customers.Clear();

                IEnumerable<Customer> customerNumberList;
                // A failed query returns with the list already empty; any message was shown by the
                // overload.
                if (!SearchCustomer(keyword, fromCardReader, out customerNumberList)) return false;

                var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                foreach (var customer in customerNumberList)
                {
                    // Rejected members are skipped silently and their msg is discarded, so if all
                    // are rejected the search ends in the not-found prompt.
                    if (!customerServices.CheckCustomer(customer, out msg))
                        continue;
                    var customerVM = CreateCustomerItemViewModel(customer);
                    if (SelectedCustomer != null && SelectedCustomer.CustomerUid == customerVM.CustomerUid)
                    {
                        customerVM.IsSelected = true;
                    }
                    _customers.Add(customerVM);
                }
                if(_customers.Count == 0)
                {
                    string showMsg = "Key_查找不到相关会员".Localize();
                    if (GotoAddCustomer == null)
                    {
                        ShowMessage(showMsg);
                        return false;
                    }
                    // The OK button is captioned "新增会员", so returning true here means the add
                    // button, not the cancel button; the add-member action then runs with the
                    // keyword.
                    if (ShowMessage(showMsg, "知道了".Localize(), "新增会员".Localize()))
                        GotoAddCustomer(keyword, EventArgs.Empty);
                    // Even when the add-member flow starts, the search counts as failed, because
                    // no row is listed.
                    return false;
                }
                return true;

            }
            finally
            {
                // The keyword is emptied through the same ref setter as SearchKeyword on every
                // exit, including early returns and exceptions, so each search leaves a blank box.
                RaiseNotifyPropertyChanged(ref _searchKeyword, string.Empty, "SearchKeyword");
            }

        }

        /// <summary>
        /// Queries inside a waiting lock and hands the members back through customerList. The
        /// number lookup runs when either user config equals "1" or useCardNo is set, and it yields
        /// at most one member. Otherwise the keyword query supplies data.result. The method returns
        /// false only when the lock reports failure and msg holds text, and then msg is shown.
        /// </summary>
        private bool SearchCustomer(string keyword, bool useCardNo,out IEnumerable<Customer> customerList)
        {
            var customers = new List<Customer>();
            // The out parameter must be set before any return, including the empty-keyword return
            // below.
            customerList = customers;
            if(string.IsNullOrEmpty(keyword))
            {
                return true; 
            }
            string msg = "";
            if (WaitingWorkerThread.Lock("查询会员".Localize(), "系统正在进行会员查询，请稍后...".Localize(), () =>
            {
                if ((_userConfigRepository.EqualsValue(UserConfigKeys.StockMatchTelOrCardAuth, "1")
                    || _userConfigRepository.EqualsValue(UserConfigKeys.SalesQueryByOneDimensionalCode, "1")) || useCardNo)
                {
                    Customer retCustomer;
                    if (CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, keyword, out retCustomer, out msg))
                    {
                        // A successful lookup that finds nobody still counts as success and leaves
                        // the list empty.
                        if (retCustomer != null)
                        {
                            customers.Add(retCustomer);
                        }
                        return true;
                    }
                }
                else
                {
                    var data = CustomerManagerEx.QueryCustomer(SecurityContext.Account, keyword, out msg);
                    if (data != null && data.result != null)
                    {
                        customers = data.result;
                        return true;
                    }
                }

                return false;
            }))
            {
                // The lambda may have replaced customers with data.result, so the out value is
                // assigned again to pick up that list.
                customerList = customers; 
                return true;
            }
            // A failure without a message is treated as success with an empty list, so the caller
            // shows its not-found prompt instead of an error.
            if (string.IsNullOrEmpty(msg))
            {
                return true;
            }
            ShowMessage(msg);

            return false;
        }

        /// <summary>
        /// Returns false and a text in msg when the keyword may not be searched; a rejected keyword
        /// leaves _lastKeyword unchanged.
        /// </summary>
        private bool CheckKeyword(string keyword, bool fromKeyboardDevice, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrEmpty(keyword))
            {
                msg = "Key_会员查询关键字不能为空".Localize("Full", false, "会员查询关键字不能为空！");
                return false;
            }

            // The very first keyword not from the keyboard device is accepted at once.
            if (string.IsNullOrEmpty(_lastKeyword) && !fromKeyboardDevice)
            {
                _lastKeyword = keyword;
                return true;
            }

            // A repeat of the last keyword is refused only while the previous search left rows.
            // For example, if "138" lists two members, a second "138" is refused, but if it listed
            // none it runs again.
            if (_lastKeyword == keyword && Customers != null && Customers.Count > 0)
            {
                msg = "Key_请勿使用同一关键字再次搜索！".Localize("Full", false, "请勿使用同一关键字再次搜索！");
                return false;
            }
            // Without the cashier permission, and with either the system setting or the user
            // setting equal to "1", a typed keyword must contain sixteen digits with "00" on each
            // side. Regex.IsMatch is not anchored, so the match may sit anywhere in a longer
            // keyword: "0012345678901234567800" passes, while "13800000000" fails.
            if (fromKeyboardDevice)
            {
                var hasAuth = ObjectsContainer.GetObject<ICashierServices>().
                                Authentication(CashierAuthKey.SalesForceSearchCheckMemberByCard, false);

                bool normalDisable = _systemSettingRepository.EqualsValue(SystemSettingKey.CanCheckMemberCodeOnlyByCard, "1", "0") ||
                                 _userConfigRepository.EqualsValue(UserConfigKeys.NoMatchStaticMemberQRCode, "1", "0");
                if (!hasAuth && normalDisable && !Regex.IsMatch(keyword, @"00[0-9]{16}00"))
                {
                    msg = "Key_已设置禁用静态会员码！".Localize("Full", false, "请扫入动态会员码！");
                    return false;
                }
            }
            _lastKeyword = keyword;
            return true;

           
        }

        /// <summary>
        /// Builds a row and wires its selection to OnSelectedCustomerCallback; the masking writes
        /// into the Customer object passed in, not into a copy of its values.
        /// </summary>
        private CustomerItemViewModel CreateCustomerItemViewModel(Customer customer)
        {
            if (_userConfigRepository.EqualsValue(UserConfigKeys.IsShowMemberCardBarCode, "1"))
            {
                customer.Number = HideInfoHelper.HideSensitiveInfo(customer.Number, 0, 3);
            }
            if (_userConfigRepository.EqualsValue(UserConfigKeys.IsShowMemberCardMobilePhoneNumber,"1"))
            {
                customer.Tel = HideInfoHelper.HideSensitiveInfo(customer.Tel, 3, 4,false);
                // An eleven-character name is masked with the same phone setting; names of any
                // other length are left as they are.
                if (!string.IsNullOrEmpty(customer.Name)&&customer.Name.Length==11)
                    customer.Name = HideInfoHelper.HideSensitiveInfo(customer.Name, 3, 4, false);
                
            }
             
            return new CustomerItemViewModel(customer) { OnCustomerSelected = c =>  OnSelectedCustomerCallback(c.UId)};
        }

        private void ShowMessage(string msg)
        {
            string caption = "提示".Localize();
            ShowMessage(msg, caption);
        }

        /// <summary>
        /// Does nothing when the message is empty or when the window service is missing or its
        /// window is closed.
        /// </summary>
        private void ShowMessage(string msg, string caption)
        {
            if (string.IsNullOrEmpty(msg)) return;
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed()) navigationWindowService.ShowMessageBox(msg, caption, MessageBoxButton.OK); 
        }

        /// <summary>
        /// Returns true only for the button captioned okButtonCaption; the prompt is still shown
        /// with a null parent when no window is open.
        /// </summary>
        private bool ShowMessage(string msg, string cancelButtonCaption, string okButtonCaption)
        {
            Window parent = null;
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed()) parent = navigationWindowService.CurrentWindow;
            return MessageBox.OKCancelShow(parent, msg, "提示".Localize(), okButtonCaption, cancelButtonCaption) ==
                   MessageBoxResult.OK;
        }

        /// <summary>
        /// Unticks every other row and then, unless the pick repeats SelectedCustomer, confirms and
        /// closes. Picking the already selected member leaves the window open. Confirm returns true
        /// on every path, so the close always follows.
        /// </summary>
        private void OnSelectedCustomerCallback(long customerUid)
        {
            if (_customers == null || !_customers.Any())
            {
                return;
            }
            foreach (var customerItemViewModel in _customers)
            {
                if (customerItemViewModel.CustomerUid != customerUid)
                {
                    customerItemViewModel.IsSelected = false;
                }
            }

            if (SelectedCustomer != null && SelectedCustomer.CustomerUid == customerUid)
            {
                return;
            }
            
            if (Confirm())
            {
                Close();
            }                
            
        }

        private void OnUnselectedCustomerCallback(long customerUid)
        {
            if (_customers == null || !_customers.Any())
            {
                return;
            }
            
            if (SelectedCustomer != null && SelectedCustomer.CustomerUid == customerUid)
            {
                OnUnselect();
            }
        }

        public ICommand ClosePageCommand { get; private set; }



        /// <summary>
        /// Bound to the search box; SearchCustomer empties it after every search.
        /// </summary>
        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set
            {
                RaiseNotifyPropertyChanged(ref _searchKeyword, value, "SearchKeyword");
            }
        }
        public string Caption
        {
            get { return caption; }
            set { caption = value; RaiseNotifyPropertyChanged("Caption"); }
        }

        /// <summary>
        /// Closes only when the service is set and its window is still open, so a second call does
        /// nothing.
        /// </summary>
        private void Close()
        {
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed()) navigationWindowService.CloseWindow();
        }
        public ReadOnlyObservableCollection<CustomerItemViewModel> Customers { get; }
        /// <summary>
        /// The private setter is used only by the constructor, Confirm and OnUnselect.
        /// </summary>
        public CustomerItemViewModel SelectedCustomer
        {
            get { return selectedCustomer; }
            private set { RaiseNotifyPropertyChanged(ref selectedCustomer, value, "SelectedCustomer"); }
        }
        /// <summary>
        /// Keyword of the last accepted search, which CheckKeyword uses to refuse an immediate
        /// repeat; it is null until the first acceptance.
        /// </summary>
        private string _lastKeyword;

        public ICommand SearchCommand { get; private set; }


    }
}
