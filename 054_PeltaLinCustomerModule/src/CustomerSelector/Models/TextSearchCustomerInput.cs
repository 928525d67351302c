/*
 * Searches customers from a card-reader text box. Keywords arrive from the Enter key or from the
 * reader callback and flow through SearchCustomer. That method takes the search service's query
 * flag, normalizes and validates the keyword, and queries customers under a loading window. It
 * then marks card-read results, filters them through ValidCustomers and hands this input to the
 * service with SetCustomer. The last keyword, the filtered list and the single picked customer are
 * shared between CheckKeyword, GetUsedCustomer and the getters. Init must run before any search,
 * and OnClosePage stops the reader and drops every reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Core;
using System.Windows.Threading;
using PeltaLin.CustomerModule.CustomerSelector.Views;

namespace PeltaLin.CustomerModule.CustomerSelector.Models
{
    /// <summary>
    /// 搜索模块的会员输入
    /// </summary>
    public class TextSearchCustomerInput : ICustomerListInput, ICustomerInput
    {
        /// <summary>
        /// 动态会员码 前后 00，中间16位数字
        /// </summary>
        const string CUSTOMER_DYNAMIC_CODE_REGEX = "00[0-9]{16}00";

        IUserConfigRepository _userConfigRepository;
        ISystemSettingRepository _systemSettingRepository;
        CardReaderBox _cardReaderBox;
        IMessageController _messageController;
        CustomerSearchService _customerSearchService;
        /// <summary>
        /// Keyword of the last accepted search, used by CheckKeyword to reject repeats.
        /// OnClearLastKeyword and OnClosePage reset it.
        /// </summary>
        string _lastKeyword;
        /// <summary>
        /// Valid customers from the last search. It is null before the first search and after a
        /// search that stops early.
        /// </summary>
        IEnumerable<Customer> _customers;
        /// <summary>
        /// The single customer GetUsedCustomer picked from the last results, or null.
        /// </summary>
        Customer _usedCustomer;

        /// <summary>
        /// The card reader is wired only when a box is given, so without one OnEnterKey returns
        /// false and GetUsedCustomer returns null. Loop reading turns on when the system setting
        /// equals "1", with "0" as its default.
        /// </summary>
        public void Init(CardReaderBox cardReaderBox, IMessageController messageController, CustomerSearchService customerSearchService)
        {
            _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

            if(cardReaderBox != null)
            {
                this._cardReaderBox = cardReaderBox;
                //监听输入框事件
                this._cardReaderBox.OnReadCardNumber = SearchCustomByCardReader;

                _cardReaderBox.UseLoopReadFromDevice = _systemSettingRepository.EqualsValue(SystemSettingKey.LOGIN_START_CARDREADER_LOOP_READ, "1", "0");

            }
            this._customerSearchService = customerSearchService;
            this._messageController = messageController;
        }

        public virtual bool OnEnterKey()
        {
            if (this._cardReaderBox == null) return false;
            // Searches the box text as a keyboard-triggered search, which enables the static-code
            // check in CheckKeyword.
            return this.SearchCustomer(this._cardReaderBox.Text, true, false);
        }

        public IEnumerable<Customer> GetCustomers()
        {
            return _customers;
        }

        public Customer GetUsedCustomer()
        {
            return _usedCustomer;
        }

        /// <summary>
        /// Runs on the box's dispatcher thread, invoking itself synchronously at Send priority when
        /// called from another thread. A customer is returned only when exactly one exists. In
        /// precise mode that customer must also match the keyword exactly on Number, Tel or Name,
        /// so a partial phone match returns null.
        /// </summary>
        private Customer GetUsedCustomer(string keyword)
        {
            Dispatcher dispatcher = this._cardReaderBox?.Dispatcher;
            if (dispatcher == null) return null;

            if (!dispatcher.CheckAccess())
            {
                Customer customer = null;
                dispatcher.Invoke(new Action(() => {
                    customer = GetUsedCustomer(keyword);
                }), DispatcherPriority.Send);
                
                return customer;
            }

            if (this._customers != null && this._customers.Count() == 1)
            {
                Customer customer = this._customers.FirstOrDefault();
                if (this._cardReaderBox.PreciseSingleCustomerInTextSearch)
                {
                    if (customer != null && (string.Equals(customer.Number, keyword) || string.Equals(customer.Tel, keyword) || string.Equals(customer.Name, keyword)))
                        return customer;
                }
                else
                {
                    return customer;
                }
            }
            return null;
        }


        /// <summary>
        /// 关闭独立的会员输入界面
        /// </summary>
        public void OnClosePage()
        {
            if (this._cardReaderBox != null)
            {
                this._cardReaderBox.StopAutoRead();
                this._cardReaderBox = null;
            }
            if (this._customerSearchService != null)
            {
                this._customerSearchService.SetIsCustomerQuering(false);
            }
                
            _messageController = null;
            _customerSearchService = null;
            _userConfigRepository = null;
            _systemSettingRepository = null;
            _lastKeyword = null;
            _customers = null;
            _usedCustomer = null;
        }

        public void OnClearLastKeyword()
        {
            this._lastKeyword = null;
        }

        /// <summary>
        /// Keeps the box text in step with the card number, then searches as a card-reader search.
        /// </summary>
        public bool SearchCustomByCardReader(string cardNumber)
        {
            if (this._cardReaderBox != null && ( this._cardReaderBox.Text != cardNumber))
            {
                this._cardReaderBox.Text = cardNumber;
            }
            return this.SearchCustomer(cardNumber, false, true);
        }

        /// <summary>
        /// 会员输入框搜索会员
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="fromKeyboardDevice">是否由键盘触发（输入框中的Enter，保险柜上的专用按钮）</param>
        internal bool SearchCustomer(string keyword, bool fromKeyboardDevice, bool fromCardReader)
        {
            bool queryStarted = false;
            try
            {
                if (!this._customerSearchService.SetIsCustomerQuering(true))
                    return false;
                // The finally block releases the query flag only when this call set it. A call
                // that could not set it leaves the flag untouched.
                queryStarted = true;

                keyword = keyword.ToDBC();

                if (string.IsNullOrEmpty(keyword))
                {
                    HandleEmptyKeyword();
                    return false;
                }

                TraceLoggerForCustomerExtensions.SearchCustomer(TraceLogger.Current, _customerSearchService.TraceId, keyword, "搜索会员");

                if (!CheckKeyword(keyword, fromKeyboardDevice, out string msg))
                {
                    _messageController?.Alert(msg, null, null, null);
                    return false;
                }

                // Cleared before querying, so a search that fails below leaves no stale results.
                _customers = null;
                _usedCustomer = null;

                if (!SearchCustomer(keyword, fromCardReader, out IEnumerable<Customer> customerList))
                    return false;

                // In add-customer mode, existing matches need the user's confirmation before they
                // are shown.
                if (_customerSearchService.IsFromAddCustomer)
                {
                    if (!HandleAddCustomerFlow(keyword, customerList))
                        return false;
                }

                // Marking happens on the raw list before ValidCustomers filters it.
                MarkCustomerSource(keyword, fromCardReader, customerList);

                _customers = _customerSearchService.ValidCustomers(customerList, out string validMsg);
                // Must follow the assignment of _customers, because GetUsedCustomer reads that
                // field.
                _usedCustomer = GetUsedCustomer(keyword);

                if (!HandleSearchResultEmpty(customerList, validMsg, keyword))
                    return false;

                //会员输入框处于聚焦状态下的时候，直接切换到会员选择，会导致会员输入框被清空， 时间长了会影响下个会员查询，除非点击刷新按钮才会清空输入框
                _customerSearchService.SetCustomer(this);
                _cardReaderBox?.Clear();
                return true;
            }
            finally
            {
                if (queryStarted)
                    _customerSearchService?.SetIsCustomerQuering(false);
            }
        }

        /// <summary>
        /// Only in add-customer mode: the mode flag is reset and the add page opens with an empty
        /// keyword.
        /// </summary>
        private void HandleEmptyKeyword()
        {
            if (_customerSearchService.IsFromAddCustomer)
            {
                _customerSearchService.IsFromAddCustomer = false;
                _customerSearchService.GotoAddCustomer(string.Empty);
            }
        }


        private bool HandleAddCustomerFlow(string keyword, IEnumerable<Customer> customerList)
        {
            // The flag is reset first, so the add-customer branch applies to a single search.
            _customerSearchService.IsFromAddCustomer = false;

            if (customerList != null && customerList.Any())
            {
                var result = _messageController.OKCancel(
                    "该会员已存在，是否继续新增？".Localize(), "提示".Localize(), "【查看会员】".Localize(), "【新增会员 】".Localize());

                // Any answer other than OK opens the add page with the keyword and stops the
                // search. OK lets the existing matches be shown.
                if (result != MessageBoxResult.OK)
                {
                    _customerSearchService.GotoAddCustomer(keyword);
                    return false;
                }
            }
            return true;
        }

        private void MarkCustomerSource(string keyword, bool fromCardReader, IEnumerable<Customer> customerList)
        {
            if (customerList == null) return;

            foreach (var customer in customerList)
            {
                // The pattern is not anchored, so a dynamic code anywhere in the keyword counts.
                // Such a keyword sets only IcCardRead, while a card-reader search also sets
                // isFromCardReader.
                if (Regex.IsMatch(keyword, CUSTOMER_DYNAMIC_CODE_REGEX))
                {
                    customer.IcCardRead = true;
                }
                else if (fromCardReader)
                {
                    customer.IcCardRead = true;
                    customer.isFromCardReader = true;
                }     
            }
                
        }

        /// <summary>
        /// Returns true only when at least one valid customer remains. If a single customer was
        /// found but filtered out, the validation message is shown. Otherwise the not-found message
        /// appears, with an offer to add the customer when that is enabled, and the result is false
        /// either way.
        /// </summary>
        private bool HandleSearchResultEmpty(IEnumerable<Customer> customerList, string validMsg, string keyword)
        {
            if (_customers.Count() > 0) return true;

            if (customerList.Count() == 1)
            {
                _messageController?.Alert(validMsg, null, null, null);
                return false;
            }

            var alertMsg = "Key_查找不到相关会员".Localize("PeltaLin.CustomerModule", "遗憾，查找不到相关会员");

            if (!_customerSearchService.EnableGotoAddCustomer)
            {
                _messageController?.Alert(alertMsg, null, null, null);
                return false;
            }

            if (_messageController?.OKCancel(alertMsg, "提示".Localize(), "新增会员".Localize(), "知道了".Localize()) == MessageBoxResult.OK)
            {
                _customerSearchService.GotoAddCustomer(keyword);
            }

            return false;
        }

        /// <summary>
        /// 搜索会员
        /// </summary>
        private bool SearchCustomer(string keyword, bool useCardNo, out IEnumerable<Customer> customerList)
        {
            var list = new List<Customer>();

            // The out list starts empty, so callers get a non-null list even when the keyword is
            // empty.
            customerList = list;

            if (string.IsNullOrEmpty(keyword))
                return true;

            string errorMsg = "";

            var rsLoading =InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).LoadingWindow("系统正在进行会员查询，请稍后...".Localize(), () =>
            {
                bool rsOk = false;
                try
                {
                    // With the user setting on, only an exact number lookup is done and at most
                    // one customer is added. Otherwise the paged query's result list replaces the
                    // local list.
                    if (this._userConfigRepository.EqualsValue(UserConfigKeys.SELECTOR_CUSTOMER_IN_CUSTOMERPAGE_BY_DYNAMIC_CODE, "1", false))
                    {
                        Customer customer;
                        if (PosTouch.CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, keyword, out customer, out errorMsg))
                        {
                            if (customer != null)
                            {
                                list.Add(customer);
                            }
                            rsOk = true;
                        }
                    }
                    else
                    {
                        PosTouch.CustomerPageData customerPageData = PosTouch.CustomerManagerEx.QueryCustomer(SecurityContext.Account, keyword, out errorMsg, false);

                        if (customerPageData != null && customerPageData.result != null)
                        {
                            list = customerPageData.result;
                            rsOk = true;
                        }
                    }
                }
                catch(System.Exception ex)
                {
                    // Exceptions are logged and treated as a failed query, which leaves errorMsg
                    // as it was.
                    LoggerFactory.GetLogger().DebugAsync("查询会员报错：".Localize() + ex.ToString());
                }

                return rsOk;
            }, null);

            if (rsLoading == true)
            {
                // Assigned again because the lambda may have replaced the list with the page
                // result, which the earlier assignment would not reflect.
                customerList = list;
                return true;
            }
            else
            {
                // A failed query with no error text still returns true with an empty list, so the
                // caller shows the not-found flow.
                if (string.IsNullOrEmpty(errorMsg))
                    return true;

                _messageController?.Alert(errorMsg, null, null, null);

                return false;
            }
        }

        /// <summary>
        /// Any keyword not from the keyboard device passes on the first search. A repeated keyword
        /// is rejected only while the previous search still holds customers.
        /// </summary>
        private bool CheckKeyword(string keyword, bool fromKeyboardDevice, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrEmpty(keyword))
            {
                msg = "Key_会员查询关键字不能为空".Localize("PeltaLin.CustomerModule", "会员查询关键字不能为空！");
                return false;
            }
            // The first non-keyboard search after a reset skips both the repeat check and the
            // static-code check.
            if (string.IsNullOrEmpty(this._lastKeyword) && !fromKeyboardDevice)
            {
                this._lastKeyword = keyword;
                return true;
            }
            // A repeated keyword is rejected only while the previous search still holds customers.
            // A repeat after an empty or failed search passes.
            if (this._lastKeyword == keyword && this._customers != null && this._customers.Count() > 0)
            {
                msg = "Key_请勿使用同一关键字再次搜索！".Localize("PeltaLin.CustomerModule", "请勿使用同一关键字再次搜索！");
                return false;
            }

            //来自保险柜的专用按钮
            if (fromKeyboardDevice)
            {
                //只有没有权限的收银员才验证
                var passKey = ObjectsContainer.GetObject<ICashierServices>(false).Authentication(CashierAuthKey.DISABLED_SCAN_STATIC_CODE, false, 1);
                // The check is needed when either the system setting or the user config is "1".
                var needCheckKey = this._systemSettingRepository.EqualsValue(SystemSettingKey.ENABLE_KEYBOARD_FASTCUSTOMER, "1", "0") || 
                                   this._userConfigRepository.EqualsValue(UserConfigKeys.DISABLED_SCAN_STATIC_CODE, "1", "0");
                // A static keyword such as a plain card number is rejected only if all three hold:
                // the cashier lacks the permission, a setting requires the check, and the keyword
                // contains no dynamic code.
                if (passKey == false && needCheckKey && !Regex.IsMatch(keyword, CUSTOMER_DYNAMIC_CODE_REGEX))
                {
                    msg = "Key_已设置禁用静态会员码！".Localize("PeltaLin.CustomerModule", "请扫入动态会员码！");
                    return false;
                }

            }

            // Recorded only after every check passes, so a rejected keyword never becomes the last
            // keyword.
            this._lastKeyword = keyword;
            return true;
        }
    }

}
