/*
 * Runs member lookups for a card-reader dialog, fed either by a card number passed to
 * SearchCustomByCardReader or by typed text sent through SearchCommand. Both routes enter the
 * private keyword search. That search normalises the keyword, checks it in CheckKeyword against
 * the last accepted keyword and the static-code settings, queries through a waiting worker thread,
 * and filters the results into Customers. SearchKeyword is cleared and IsExactMatch recomputed on
 * each search call. When the command fires with an empty keyword, it can instead ask the owner,
 * through a callback, to start the card reader.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace PeltaLin.CustomerModule.CustomerSelector
{
    /// <summary>
    /// 读卡器弹箱
    /// </summary>
    public class CardReaderBoxViewModel : Bindable
    {
        /// <summary>
        /// Alerts use null-conditional calls, so without a controller the search methods still
        /// return false but show nothing.
        /// </summary>
        private IMessageController messageController;
        private string _searchKeyword;
        private bool isExactMatch;
        private bool isCheckCustomer;
        /// <summary>
        /// Keyword of the last search that passed CheckKeyword; it changes only on acceptance and
        /// is used to refuse repeating a search whose results are still shown.
        /// </summary>
        private string _lastKeyword;

        /// <summary>
        /// SearchCustomer clears and adds to this list in place, so the setter's change
        /// notification fires only when a whole new list is assigned.
        /// </summary>
        private List<Customer> _customers = new List<Customer>();
        /// <summary>
        /// Both repositories are resolved from ObjectsContainer once, when the view model is
        /// created.
        /// </summary>
        private readonly IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
        private readonly ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public CardReaderBoxViewModel()
        {
            // Typed input reaches OnSearchHandler through this command, which treats it as
            // keyboard-device input.
            SearchCommand = new ActionCommand<string>(OnSearchHandler);
        }
        public IMessageController MessageController
        {
            get
            {
                return messageController;
            }
            set
            {
                messageController = value;
            }
        }

        public ICommand SearchCommand { get; private set; }

        public string SearchKeyword
        {
            get
            {
                return _searchKeyword;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref _searchKeyword, value);
            }
        }
        /// <summary>
        /// 返回值与当前单据中<see cref="Domain.Workflow.Workflow"/>的Type一致
        /// </summary>
        public int FromType { get; set; }

        public List<Customer> Customers
        {
            get
            {
                return this._customers;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref _customers, value);
            }
        }

        public bool IsExactMatch
        {
            get { return isExactMatch; }
            set { RaiseNotifyPropertyChanged(ref isExactMatch, value); }
        }

        public bool IsCheckCustomer
        {
            get { return isCheckCustomer; }
            set { RaiseNotifyPropertyChanged(ref isCheckCustomer, value); }
        }

        /// <summary>
        /// The system setting is read on every access, not cached, so a changed setting shows on
        /// the next read.
        /// </summary>
        public bool IsCardReaderLoopReading
        {
            get
            {
                return this._systemSettingRepository.EqualsValue(SystemSettingKey.CardReader_IsLoopReadCardNumber, "1", "0");
            }
        }

        /// <summary>
        /// Invoked by OnSearchHandler when the command fires with an empty keyword and the
        /// reader-on-empty-search setting matches "1".
        /// </summary>
        public Action CallCardReaderToSearchCustomerCallback { get; set; }
        public Action StopCardReaderReadingCallback { get; set; }

        /// <summary>
        /// Shows the number in SearchKeyword, then searches with fromKeyboardDevice false, which
        /// skips the static-code rule, and fromCardReader true, which forces lookup by number. The
        /// result is true only when at least one customer ends up in Customers.
        /// </summary>
        public bool SearchCustomByCardReader(string cardNumber)
        {
            // The counter rises by one for each card read of this type before the search runs, so
            // reads that find nobody are counted too.
            if (FromType == 5/*会员积分*/)
            {
                DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.TipsCustomerQueryCount, 1);
            }
            SearchKeyword = cardNumber;
            return SearchCustomer(cardNumber, false, true);
        }


        /// <summary>
        /// 查找会员
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="fromKeyboardDevice">是否从键盘设备搜寻会员</param>
        private bool SearchCustomer(string keyword, bool fromKeyboardDevice, bool fromCardReader)
        {
            try
            {
                // Normalised with ToDBC before any check, so the empty test, the last-keyword
                // comparison and the exact-match test all see the normalised text.
                keyword = keyword.ToDBC();
                // Reset first so that every early return leaves it false.
                IsExactMatch = false;
                if (string.IsNullOrEmpty(keyword))
                {
                    return false;
                }
                string normalMsg;

                if (!CheckKeyword(keyword, fromKeyboardDevice, out normalMsg))
                {
                    messageController?.Alert(normalMsg, null, null, null);
                    return false;
                }
                // Clearing waits until after CheckKeyword, because its duplicate rule looks at the
                // previous results still held here.
                Customers.Clear();
                IEnumerable<Customer> customerList;
                // fromCardReader is passed as useCardNo, forcing lookup by number for card reads.
                if (!SearchCustomer(keyword, fromCardReader, out customerList))
                {
                    return false;
                }
                var customerService = ObjectsContainer.GetObject<ICustomerServices>(false);
                foreach (var customer in customerList)
                {
                    // With IsCheckCustomer on, customers the service rejects are dropped without
                    // showing its message; if every one is dropped, the not-found alert below
                    // fires.
                    if (IsCheckCustomer && !customerService.CheckCustomer(customer, out normalMsg))
                    {
                        continue;
                    }
                    Customers.Add(customer);
                }
                if (Customers.Count == 0)
                {
                    string msg = "Key_查找不到相关会员".Localize("Full", false, "遗憾，查找不到相关会员");
                    messageController?.Alert(msg, null, null, null);
                    return false;
                }
                else if (Customers.Count == 1)
                {
                    // An exact match needs exactly one result whose Number, Tel or Name equals the
                    // keyword under ordinal, case-sensitive comparison. For example, keyword
                    // "A1001" and a single customer numbered "A1001" sets IsExactMatch, while two
                    // results never do.
                    var customer = Customers.First();
                    if (customer != null)
                    {
                        if (string.Equals(customer.Number, keyword)
                            || string.Equals(customer.Tel, keyword)
                            || string.Equals(customer.Name, keyword))
                        {
                            IsExactMatch = true;
                        }
                    }
                }
                return true;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, and writes the field
                // directly with the property name so that bindings see the cleared keyword.
                RaiseNotifyPropertyChanged(ref _searchKeyword, string.Empty, "SearchKeyword");
            }
        }

        /// <summary>
        /// Returns true with the found list, or true with an empty list for an empty keyword. When
        /// the worker fails, it alerts and returns false if a network error text exists, and
        /// otherwise returns true.
        /// </summary>
        private bool SearchCustomer(string keyword, bool useCardNo, out IEnumerable<Customer> customerList)
        {
            List<Customer> tempList = new List<Customer>();
            // Assigned up front so that the out parameter is set on every path.
            customerList = tempList;
            if (string.IsNullOrEmpty(keyword))
            {
                return true;
            }
            string lastNetWorkError = "";
            // The delegate's flag, named hasNetError, becomes true only when a query call
            // succeeds, and the worker receives it as the delegate's result.
            Func<bool> action = delegate ()
            {
                bool hasNetError = false;
    
                try
                {
                    // Number-only lookup runs when either user setting matches "1" or the search
                    // came from the card reader; otherwise the general keyword query runs.
                    if (this._userConfigRepository.EqualsValue(UserConfigKeys.General_IsCustomerUniquenessOnNumber, "1", false, false) || this._userConfigRepository.EqualsValue(UserConfigKeys.General_IsAccurateSearchOnlyByCustomerNo, "1", false, false) || useCardNo)
                    {
                        Customer myCust;
                        if (CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, keyword, out myCust, out lastNetWorkError))
                        {
                            if (myCust != null)
                            {
                                tempList.Add(myCust);
                            }
                            hasNetError = true;
                        }
                    }
                    else
                    {
                        var pagedata = CustomerManagerEx.QueryCustomer(SecurityContext.Account, keyword, out lastNetWorkError, false);
                        if (pagedata != null && pagedata.result != null)
                        {
                            // This replaces the captured list variable rather than filling it,
                            // which is why customerList is assigned again after the worker
                            // returns.
                            tempList = pagedata.result;
                            hasNetError = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is only logged; the flag stays false and lastNetWorkError keeps
                    // whatever the query set before it threw.
                    LoggerFactory.GetLogger().DebugAsync("查询会员报错：" + ex.ToString());
                }

                return hasNetError;
            };

            // The delegate runs under LockForWPFFunc with a waiting message, and a true result
            // hands out the collected list.
            if (WaitingWorkerThread.LockForWPFFunc("系统正在进行会员查询，请稍后...", action, 3))
            {
                customerList = tempList;
                return true;
            }
            else
            {
                // A failure with no error text counts as success, with customerList still
                // referring to the list created at the start.
                if (string.IsNullOrEmpty(lastNetWorkError))
                {
                    return true;
                }
                messageController?.Alert(lastNetWorkError, null, null, null);
                return false;
            }
        }

        /// <summary>
        ///  1)  查询会员关键字不能为空
        ///  2)  如果查询关键字与上一次完全相同且已有查询结果，则不允许再次搜索
        ///  3)  如果从键盘设备输入且已禁用静态会员码（无相应权限时），
        ///      只接受动态会员码（00 + 16位数字 + 00）
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <param name="fromKeyboardDevice">是否从键盘设备输入查询关键字</param>
        /// <returns>关键字是否可用于查询</returns>
        private bool CheckKeyword(string keyword, bool fromKeyboardDevice, out string msg)
        {

            // msg is assigned on every path, so callers can alert it directly when the method
            // returns false.
            msg = string.Empty;
            //1)  查询会员关键字不能为空
            if (string.IsNullOrEmpty(keyword))
            {
                msg = "Key_会员查询关键字不能为空".Localize("Full", false, "会员查询关键字不能为空！");
                return false;
            }
            // On the first search a keyword not from the keyboard device is only recorded, so the
            // duplicate check and the static code check are both skipped.
            if (string.IsNullOrEmpty(_lastKeyword) && !fromKeyboardDevice)
            {
                _lastKeyword = keyword;
                return true;
            }
            //2) 如果与上一次完全相同，则不允许设置关键字
            if (_lastKeyword == keyword && Customers != null && Customers.Count > 0)
            {
                // Customers still holds the previous results here. The same keyword is refused
                // only while those results exist, so a search that found nothing may be repeated.
                msg = "Key_请勿使用同一关键字再次搜索！".Localize("Full", false, "请勿使用同一关键字再次搜索！");
                return false;
            }
            //3) 从键盘设备输入且禁用静态会员码时，只接受动态会员码
            if (fromKeyboardDevice)
            {
                // For keyboard input, the static-code rule applies only when the cashier lacks
                // READONLYIC authentication and either the system setting or the user setting
                // forbids static codes.
                var cashierRepository = Infrastructure.ObjectsContainer.GetObject<ICashierServices>(false);
                var hasRight = cashierRepository.Authentication(CashierAuthKey.READONLYIC, false);
                //单据配置开关，用户配置开关
                var isForbidden = this._systemSettingRepository.EqualsValue(SystemSettingKey.BASIC_FORBIDDEN_STATIC_CUSTOMER_CODE, "1", "0")
                                  || this._userConfigRepository.EqualsValue(UserConfigKeys.General_ForbidStaticCustomerCode, "1", "0", false);
                // The pattern is not anchored, so it can match anywhere in the keyword.
                // "0012345678901234567800" passes, as does longer text containing it, while
                // "12345678" is refused.
                if (!hasRight && isForbidden && !Regex.IsMatch(keyword, "00[0-9]{16}00"))
                {
                    msg = "Key_已设置禁用静态会员码！".Localize("Full", false, "请扫入动态会员码！");
                    return false;
                }
            }
            // Recorded only after every rule passes, so a refused keyword never becomes the last
            // keyword.
            _lastKeyword = keyword;
            return true;
        }

        internal void OnSearchHandler(string state)
        {
            if (string.IsNullOrEmpty(SearchKeyword))
            {
                // The reader is started only when the setting matches "1"; in either case the
                // handler returns without searching.
                var mit = ObjectsContainer.GetObject<ISystemSettingRepository>(false).EqualsValue(SystemSettingKey.CardReader_UserReaderOnSearchForNoInputRecord, "1", "");
                if (mit)
                {
                    CallCardReaderToSearchCustomerCallback?.Invoke();
                }             
                return;
            }
            // Command input counts as keyboard-device input and not as card-reader input, so it
            // faces the static-code rule and uses the lookup chosen by the user settings.
            SearchCustomer(SearchKeyword, true, false);
        }
    }
}
