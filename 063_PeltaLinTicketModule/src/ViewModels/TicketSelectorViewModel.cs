/*
 * Backs a ticket search screen by holding the filter state (date window, keyword, keyword type,
 * date mode, ticket type, cashier, source and device scope). It checks the date range and then
 * runs the query on a background task, refilling a read-only bound list on the UI thread. The
 * query, a pre-search hook and a fetch-more step are virtual methods that return nothing here, so
 * subclasses supply the data. Each loaded ticket gets an OnSelect callback that selects it alone
 * and sets CurrentTicket, which raises CurrentTicketChanged with the old and new ticket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Core;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.TicketModule.Models;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// Subclasses provide results by overriding Search, TryPrepareSearch and
    /// FetchMoreSearchedDataCore, and can react through OnPageLoaded and OnCurrentTicketChanged.
    /// </summary>
    internal class TicketSelectorViewModel : Bindable
    {
        private TicketEnum _ticketEnum;

        public TicketSelectorViewModel()
        {
            SearchCommand = new ActionCommand(()=> 
            {
                SearchAsync();
            });
            // Field initializers run before this body, so _tickets already exists. Callers see
            // every Clear and Add made here but cannot change the list themselves.
            Tickets = new ReadOnlyObservableCollection<TicketViewModel3>(_tickets);
            var now = DateTime.Now;
            // Default window: on the 10th it runs from the 4th at 00:00:00 to the 10th at
            // 23:59:59. That is 6 days 23:59:59, so it passes the 7-day check in SearchAsync.
            EndDateTime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
            // MessageController is still null at this point, so if the StartDateTime setter clamps
            // the value it shows no alert.
            StartDateTime = EndDateTime.AddDays(-6).Date;
            SearchTicketDateModes = new Dictionary<Models.SearchTicketDateMode, string>()
            {
                { Models.SearchTicketDateMode.SaleTicketDate, "按销售时间".Localize() }
            };
            // The table-open date mode is offered only in the restaurant industry version.
            if(PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
                SearchTicketDateModes.Add(Models.SearchTicketDateMode.TableOpenDate, "按开台时间".Localize());
            // These ticket type codes feed the filter, and TicketType starts on the first one, 0.
            SearchTicketTypes = new List<KeyValuePair<int, string>>() { new KeyValuePair<int, string>(0, "有效单据".Localize()), new KeyValuePair<int, string>(1, "作废单据".Localize()), new KeyValuePair<int, string>(4, "退货单据".Localize()) };
            TicketType = 0;
        }

        /// <summary>
        /// 1代表堂食的订单(TicketEnum为Table,TicketType为非11外卖订单) A远程单Table
        /// 2代表外卖的订单(TicketEnum为Table,TicketType为11外卖订单) B在线单WebTable
        /// 3代表单据
        /// </summary>
        public TicketEnum TicketEnum
        {
            get { return _ticketEnum; }
            set
            {
                // Unlike the filter setters below, this setter raises PropertyChanged even when
                // the value is unchanged.
                _ticketEnum = value;
                RaiseNotifyPropertyChanged(nameof(TicketEnum));
            }
        }

        /// <summary>
        /// These lists start empty, and subclasses fill or replace them through the protected
        /// setters.
        /// </summary>
        public IList<KeyValuePair<long, string>> SearchCashiers { get; protected set; } = new List<KeyValuePair<long, string>>();
        public IList<KeyValuePair<int?, string>> SearchOrderSources { get; protected set; } = new List<KeyValuePair<int?, string>>();
        public ObservableCollection<SearchKeywordType> SearchKeywordTypes { get; } = new ObservableCollection<SearchKeywordType>();

        public IMessageController MessageController { get; internal set; }

        private ObservableCollection<TicketViewModel3> _tickets = new ObservableCollection<TicketViewModel3>();
        public ReadOnlyObservableCollection<TicketViewModel3> Tickets { get; private set; }

        private TicketViewModel3 _currentTicket;
        public TicketViewModel3 CurrentTicket
        {
            get { return _currentTicket; }
            internal set
            {
                // Assigning the same ticket does nothing, so the hook, the event and the
                // notification fire only on a real change.
                if (_currentTicket == value)
                {
                    return;
                }
                var oldTicket = _currentTicket;
                _currentTicket = value;
                // They run in this order: the virtual hook first, then CurrentTicketChanged
                // subscribers, then the binding notification.
                OnCurrentTicketChanged(oldTicket, _currentTicket);
                CurrentTicketChanged?.Invoke(this, new CurrentTicketChangedArgs(oldTicket, _currentTicket));
                RaiseNotifyPropertyChanged(nameof(CurrentTicket));
            }
        }

        public event EventHandler<CurrentTicketChangedArgs> CurrentTicketChanged;

        /// <summary>
        /// Empty hook for subclasses, and nothing in this class calls it.
        /// </summary>
        public virtual void OnPageLoaded() { }

        protected virtual void OnCurrentTicketChanged(TicketViewModel3 oldTicket, TicketViewModel3 newTicket) { }

        private DateTime _startDateTime;
        public DateTime StartDateTime
        {
            get
            {
                // Reads are kept inside the last year. A stored start older than one year ago
                // reads as that day's midnight, and a future start reads as today's midnight. The
                // stored field is not changed by reading.
                if (DateTime.Now.AddYears(-1).Date > _startDateTime.Date)
                    return DateTime.Now.AddYears(-1).Date;

                if (_startDateTime.Date > DateTime.Now.Date)
                    return DateTime.Now.Date;

                return _startDateTime;
            }
            set
            {
                //单据和报表的查询时间统一, 查询范围在1年内
                var minDate = CashierQueryRangeLimit.Clamp(value);
                // When Clamp returns a different value, the user is told the month limit, which
                // shows 0 when no limit is set. The clamped value is stored either way.
                if (minDate != value)
                    MessageController?.Alert(string.Format("仅可查询{0}个月内的数据！".Localize(), CashierQueryRangeLimit.GetLimitMonths().GetValueOrDefault()));
                _startDateTime = minDate;
                RaiseNotifyPropertyChanged(nameof(StartDateTime));
            }
        }
        private DateTime _endDateTime;
        public DateTime EndDateTime
        {
            // Same window as StartDateTime, but a future end reads as today at 23:59:59, so the
            // whole of today stays in the range.
            get
            {
                if (DateTime.Now.AddYears(-1).Date > _endDateTime.Date)
                    return DateTime.Now.AddYears(-1).Date;

                if (_endDateTime.Date > DateTime.Now.Date)
                    return DateTime.Now.Date.AddDays(1).AddSeconds(-1);

                return _endDateTime;
            }
            set
            {
                // The value is stored as given, with no clamp or alert. The limits apply only when
                // the value is read.
                _endDateTime = value;
                RaiseNotifyPropertyChanged(nameof(EndDateTime));
            }
        }

        private SearchKeywordType _currentSearchKeywordType;
        public SearchKeywordType CurrentSearchKeywordType
        {
            get { return _currentSearchKeywordType; }
            set
            {
                _currentSearchKeywordType = value;
                RaiseNotifyPropertyChanged(nameof(CurrentSearchKeywordType));
            }
        }

        private SearchTicketDateMode dateMode;
        public SearchTicketDateMode DateMode
        {
            get { return dateMode; }
            set
            {
                dateMode = value;
                RaiseNotifyPropertyChanged(nameof(DateMode));
            }
        }

        private int _ticketType;

        public int TicketType
        {
            get { return _ticketType; }
            set
            {
                // Equal values return early so no extra PropertyChanged is raised.
                // SelectedSourceCategory, SelectedCashierUid and TicketDeviceScope follow the same
                // pattern.
                if (_ticketType == value)
                    return;
                _ticketType = value;
                RaiseNotifyPropertyChanged(nameof(TicketType));
            }
        }

        public IList<KeyValuePair<int, string>> SearchTicketTypes { get; protected set; }

        private int? _selectedSourceCategory;
        public int? SelectedSourceCategory
        {
            get { return _selectedSourceCategory; }
            set
            {
                if (_selectedSourceCategory == value)
                    return;
                _selectedSourceCategory = value;
                RaiseNotifyPropertyChanged(nameof(SelectedSourceCategory));
            }
        }

        private long _selectedCashierUid;
        public long SelectedCashierUid
        {
            get { return _selectedCashierUid; }
            set
            {
                if (_selectedCashierUid == value)
                    return;
                _selectedCashierUid = value;
                RaiseNotifyPropertyChanged(nameof(SelectedCashierUid));
            }
        }

        /// <summary>
        /// This class leaves it null, so only a subclass assigns it, through the protected setter.
        /// </summary>
        public IList<KeyValuePair<int, string>> SearchTicketDeviceScopes { get; protected set; }

        private int _ticketDeviceScope;
        public int TicketDeviceScope
        {
            get { return _ticketDeviceScope; }
            set
            {
                if (_ticketDeviceScope == value)
                    return;
                _ticketDeviceScope = value;
                RaiseNotifyPropertyChanged(nameof(TicketDeviceScope));
            }
        }

        public Dictionary<SearchTicketDateMode, string> SearchTicketDateModes { get; private set; }

        private string _searchKeyword = string.Empty;
        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set
            {
                // Null is stored as empty, so SearchKeyword never returns null.
                if (value == null)
                    value = string.Empty;
                _searchKeyword = value;
                RaiseNotifyPropertyChanged(nameof(SearchKeyword));
            }
        }

        public long? SearchTicketUserId { get; set; }

        private bool _isSearching = false;
        public bool IsSearching
        {
            get { return _isSearching; }
            // It is set only in SearchAsync: true before the background query starts and false on
            // the UI thread after results are applied. It is what blocks overlapping searches.
            private set
            {
                _isSearching = value;
                RaiseNotifyPropertyChanged(nameof(IsSearching));
            }
        }

        /// <summary>
        /// 搜索订单的命令
        /// </summary>
        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get { return _searchCommand; }
            protected set
            {
                _searchCommand = value;
                RaiseNotifyPropertyChanged(nameof(SearchCommand));
            }
        }

        /// <summary>
        /// 查找订单相应错误信息
        /// </summary>
        private string searchErrorMessage;
        public string SearchErrorMessage
        {
            get { return searchErrorMessage; }
            protected set
            {
                searchErrorMessage = value;
                RaiseNotifyPropertyChanged(nameof(SearchErrorMessage));
            }
        }

        /// <summary>
        /// 异步查询
        /// </summary>
        /// <param name="onCompleted"></param>
        public void SearchAsync(Action onCompleted = null)
        {
            // If a search is already running, the call returns here and onCompleted is not
            // invoked.
            if(IsSearching)
                return;

            if (StartDateTime > EndDateTime)
            {
                MessageController?.Alert("起始日期大于结束日期,请重新选择！".Localize(), "提醒".Localize());
                return;
            }
            // The span is taken from the getter values. From the 1st at midnight to the 8th at
            // 23:59:59 is 7 days 23:59:59 and is rejected, while ending on the 7th passes.
            if((EndDateTime - StartDateTime) > TimeSpan.FromDays(7))
            {
                MessageController?.Alert("查询时间跨度不能超过7天！".Localize(), "提醒".Localize());
                return;
            }
            // Returning false stops the search before CurrentTicket is cleared or IsSearching is
            // set, and onCompleted is not called.
            if (!TryPrepareSearch())
                return;

            // Clearing the selection first means CurrentTicketChanged fires with a null current
            // ticket before the old rows are removed.
            CurrentTicket = null;
            IsSearching = true;
            IEnumerable<TicketViewModel3> tickets = null;
            // The continuation runs after the task ends whether it succeeded or faulted, and it
            // reads the captured tickets variable.
            Task.Factory.StartNew(() =>
            {
                // Search takes the trimmed keyword by ref, but any value an override writes back
                // stays inside this lambda.
                var keyword = SearchKeyword?.Trim() ?? string.Empty;
                tickets = Search(ref keyword, SearchTicketUserId, StartDateTime, EndDateTime, CurrentSearchKeywordType, DateMode);
            }).ContinueWith(task =>
            {
                // The bound ObservableCollection is changed only through the dispatcher, on the UI
                // thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _tickets.Clear();
                    // Rows are numbered from 1 in result order, and null entries are skipped
                    // without using a number. For example, [A, null, B] gives A the number 1 and B
                    // the number 2.
                    int no = 1;

                    if (tickets != null && tickets.Any() == true)
                    {
                        foreach (var ticket in tickets)
                        {
                            if (ticket == null)
                                continue;
                            InitTicketViewModel(ticket);
                            ticket.No = no;                            
                            no++;

                            _tickets.Add(ticket);
                        }
                    }

                    // If Search throws, tickets stays null, so the list is left empty and the
                    // innermost exception's message is shown.
                    if (task.IsFaulted)
                    {
                        SearchErrorMessage = task.Exception.GetBaseException().Message;
                    }

                    // IsSearching is cleared before onCompleted runs, so the callback can start
                    // another search.
                    IsSearching = false;
                    onCompleted?.Invoke();
                }));
            });
        }

        protected internal virtual IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType ticketSearchType,
            SearchTicketDateMode dateMode)
        {
            // Null here leaves SearchAsync with an empty list.
            return null;
        }
        /// <summary>
        /// 查询开始前修改查询的范围
        /// </summary>
        /// <returns></returns>
        protected internal virtual bool TryPrepareSearch()
        {
            return true;
        }
        /// <summary>
        /// 刷新单据
        /// </summary>
        /// <param name="onCompleted"></param>
        public void RefreshAsync(Action onCompleted = null)
        {
            // Re-runs the search with the current filters, so the same guards and checks apply.
            SearchAsync(onCompleted);
        }
        /// <summary>
        /// 某些情况需要查询多次,只有查询此处立刻调用该方法
        /// </summary>
        public void FetchMoreSearchedData()
        {
            // Unlike SearchAsync, this calls the core fetch directly on the caller's thread. It
            // keeps the existing rows, sets no No on the added tickets and does not touch
            // IsSearching.
            var searchedItems = FetchMoreSearchedDataCore();
            if (searchedItems != null)
            {
                PeltalinApplication.Invoke(() =>
                {
                    foreach (var item in searchedItems)
                    {
                        List<TicketViewModel3> models = new List<TicketViewModel3>();
                        // Null items are skipped, and each non-null item is given its selection
                        // callback before it is added.
                        if (item != null)
                        {
                            InitTicketViewModel(item);
                            models.Add(item);
                        }
                        _tickets.AddRange(models);
                    }
                });
            }
        }

        protected internal virtual IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            return null;
        }

        private void InitTicketViewModel(TicketViewModel3 ticketViewModel)
        {
            if (ticketViewModel == null)
                return;
            // The callback makes selection single: the target is marked selected and becomes
            // CurrentTicket, and every other listed ticket is unselected.
            ticketViewModel.OnSelect = new Action<TicketViewModel3>((target) =>
             {
                 if (Tickets != null)
                 {
                     bool selected = false;
                     foreach (var ticket in Tickets)
                     {
                         if (target == ticket)
                         {
                             target.IsSelected = true;
                             CurrentTicket = target;
                             selected = true;
                         }
                         else
                         {
                             ticket.IsSelected = false;
                         }
                     }

                     // A target that is not in the list, such as one from an earlier search,
                     // leaves CurrentTicket null.
                     if (!selected)
                     {
                         CurrentTicket = null;
                     }
                 }
                 else
                 {
                     CurrentTicket = null;
                 }
             });
        }
    }

    /// <summary>
    /// Carries the ticket before and after a CurrentTicket change. Either one may be null, as when
    /// SearchAsync clears the selection.
    /// </summary>
    class CurrentTicketChangedArgs : EventArgs
    {
        public TicketViewModel3 PreviousTicket
        {
            get;
            private set;
        }

        public TicketViewModel3 CurrentTicket
        {
            get;
            private set;
        }

        public CurrentTicketChangedArgs(TicketViewModel3 previousTicket, TicketViewModel3 currentTicket)
        {
            PreviousTicket = previousTicket;
            CurrentTicket = currentTicket;
        }
    }
    /// <summary>
    /// One keyword search option, listed in SearchKeywordTypes and chosen through
    /// CurrentSearchKeywordType, which SearchAsync passes to Search.
    /// </summary>
    public class SearchKeywordType
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
