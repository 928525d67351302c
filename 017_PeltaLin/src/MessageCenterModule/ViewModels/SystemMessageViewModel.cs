using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Infrastructure.Persistence;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class SystemMessageViewModel : ComponentViewModel
    {
        /// <summary>
        /// Mutable backing store. Only LoadMessageDataCore changes it, and the view sees it through
        /// the read-only Items wrapper.
        /// </summary>
        private readonly ObservableCollection<MsgFrameworkMessageItemViewModel> _items =
            new ObservableCollection<MsgFrameworkMessageItemViewModel>();

        private MessageNoticeType _messageNoticeType;
        protected SystemMessageViewModel(MessageNoticeType messageNoticeType)
        {
            // Assigned before the first load because LoadMessageDataCore uses it as the type
            // filter.
            _messageNoticeType = messageNoticeType;

            Items = new ReadOnlyObservableCollection<MsgFrameworkMessageItemViewModel>(_items);
            BeginTime = DateTime.Today;
            EndTime = DateTime.Today.AddDays(1);

            // This load starts before PageSize is set to 20 below, while pageSize is still 0.
            // LoadMessageDataCore falls back to 20 for sizes of 0 or less, so the first page still
            // has up to 20 rows. Derived constructors have not run yet at this point.
            LoadMessageDataAsync();

            IsVisible = true;
            // Reapplies the current time window and state filter. The filter properties never
            // reload on their own.
            ApplyFilterCommand = new ActionCommand((() => LoadMessageData()));
            PageSize = 20;

            // 构建条件下拉选项
            var converter = new MessageStateToTextConverter();
            var stateType = typeof (MessageState);
            // Maps each selectable state, in this order, to its display text from
            // MessageStateToTextConverter. The ?. turns a null conversion result into a null
            // label.
            StateOptions = new[]
                {
                    MessageState.All,
                    MessageState.Todo,
                    MessageState.Pending,
                    MessageState.Scheduled,
                    MessageState.Notified,
                    MessageState.Processed,
                    MessageState.Ignored
                }
                .ToDictionary(o => o,
                    o => converter.Convert(o, stateType, null, CultureInfo.CurrentUICulture)
            ?.ToString());

            StateFilter = MessageState.Todo;

            // Ignores only the rows on the currently loaded page and skips those already Processed
            // or Ignored. Messages on other pages or outside the filter are untouched. If no
            // notification service is registered, the command does nothing.
            IgnoreAllCommand = new ActionCommand(() =>
            {
                var svc = InstanceFactory.Current.GetInstance<INotificationService>();
                if (svc == null) return;

                var items = Items.ToList(); // MsgFrameworkMessageItemViewModel 列表
                foreach (var it in items)
                {
                    if (it.State == MessageState.Processed || it.State == MessageState.Ignored)
                        continue;

                    svc.Ignore(it.Id);
                }
                // Reload first, then the hook, which derived tabs use to refresh counts.
                LoadMessageDataAsync();
                OnMessageStateChanged();
            });
        }

        #region Pager

        
        private int pageNum;

        public int PageNum
        {
            get
            {
                return pageNum;
            }
            set
            {
                pageNum = value;
                RaiseNotifyPropertyChanged("PageNum");
                // Setting PageNum reloads right away through LoadMessageDataCore, while a PageSize
                // change waits for the next load.
                LoadMessageDataCore();
            }
        }

        private int pageSize;
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                RaiseNotifyPropertyChanged("PageSize");
            }
        }

        private int dataCount;
        public int DataCount
        {
            get
            {
                return dataCount;
            }
            set
            {
                dataCount = value;
                RaiseNotifyPropertyChanged("DataCount");
            }
        }
        #endregion

        public ReadOnlyObservableCollection<MsgFrameworkMessageItemViewModel> Items { get; private set; }

        public IViewCommand ApplyFilterCommand { get; private set; }

        public IViewCommand IgnoreAllCommand { get; private set; }

        private bool showProcessColumn;

        public bool ShowProcessColumn
        {
            get { return showProcessColumn; }
            // Recomputed on each load. It is true when any row on the page has a handler, so the
            // process column is hidden on pages with nothing processable.
            private set
            {
                showProcessColumn = value;
                RaiseNotifyPropertyChanged("ShowProcessColumn");
            }
        }

        private DateTime beginTime;
        public DateTime BeginTime
        {
            get { return beginTime; }
            set
            {
                beginTime = value;
                RaiseNotifyPropertyChanged("BeginTime");
            }
        }

        private DateTime endTime;
        public DateTime EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                RaiseNotifyPropertyChanged("EndTime");
            }
        }

        private MessageState? stateFilter = MessageState.Todo;
        public MessageState? StateFilter
        {
            get { return stateFilter; }
            set
            {
                stateFilter = value;
                RaiseNotifyPropertyChanged("StateFilter");
            }
        }

        public Dictionary<MessageState, string> StateOptions { get; private set; }
        
        public override void RefreshMessageCount()
        {
            var repo = new SQLiteMessageRepository();

            int count;
            repo.GetByFiltersPaged(null, null, _messageNoticeType.ToString(), null, MessageState.Todo, pageNum: 1, pageSize: 1, totalCount: out count);

            MessageCount = count;
            IsVisible = MessageCount > 0;
        }

        protected override void LoadMessageDataCore()
        {
            int total=0;
            var repo = new SQLiteMessageRepository();
            // DateTime.Today has Local kind, so these offsets are the machine's local offset.
            var beginTimeDt = new DateTimeOffset(BeginTime);
            var endTimeDt = new DateTimeOffset(EndTime);

            var type = _messageNoticeType.ToString();
            // Example: PageNum 0 with PageSize 0 queries page 1 with 20 rows.
            var page = PageNum <= 0 ? 1 : PageNum;             // UI 从 1 开始
            var size = PageSize <= 0 ? 20 : PageSize;
            // StateFilter 为 null -> 无状态筛选；否则按所选状态；None(0) 表示无状态
            var ret = repo.GetByFiltersPaged(
                           begin: beginTimeDt,
                           end: endTimeDt,
                           type: type,
                           subType: null,
                           state: StateFilter,
                           pageNum: page,
                           pageSize: size,
                           totalCount: out total) ?? new List<MessageItem>();

            // A null repository result becomes an empty list, so the rows are cleared. The clear,
            // the refill and both counters are updated together inside one
            // PeltalinApplication.Invoke callback.
            PeltalinApplication.Invoke(() =>
            {
                _items.Clear();
                // Sorting applies only within the fetched page; the order across pages is set by
                // the repository.
                foreach (var item in ret.OrderByDescending(z => z.Message.CreatedAt))
                {
                    _items.Add(new MsgFrameworkMessageItemViewModel(this, item.Message));
                }
                // The total of matching messages over all pages, taken from the out parameter, not
                // the number of rows shown.
                DataCount = total;
                ShowProcessColumn = _items.Any(it => it.CanProcess);
            });

        }

        /// <summary>
        /// Called after a message is ignored or processed. It does nothing here, and derived tabs
        /// override it.
        /// </summary>
        protected virtual void OnMessageStateChanged()
        {
        }

        /// <summary>
        /// Row wrapper around one Message, with read-only proxies for display and per-row commands.
        /// It keeps its owner so Ignore and Process can call the owner's protected hook.
        /// </summary>
        public class MsgFrameworkMessageItemViewModel : Bindable
        {
            private readonly Message message;
            private readonly SystemMessageViewModel owner;
            public MsgFrameworkMessageItemViewModel(SystemMessageViewModel owner, Message message)
            {
                this.owner = owner;
                this.message = message;
                // The subtype string is parsed once into subType, which the SubType property
                // returns.
                message.SubType.TryEnumPrase<MessageNoticeSubType>(out subType);

                // Ignore does not reload the list itself. Refreshing is left to the owner's
                // OnMessageStateChanged, which is empty in this base class.
                this.IgnoreCommand = new ActionCommand(() =>
                {
                    var svc = InstanceFactory.Current.GetInstance<INotificationService>();
                    if (svc == null) return;

                    svc.Ignore(this.message.Id);
                    owner.OnMessageStateChanged();
                });

                // Snooze passes only the id and does not call the owner's hook, so the rows and
                // counts stay as they are until the next load.
                this.Snooze10mCommand = new ActionCommand(() =>
                {
                    var svc = InstanceFactory.Current.GetInstance<INotificationService>();
                    svc?.Snooze(this.message.Id);
                });

                this.ProcessCommand = new ActionCommand(() =>
                {
                    var svc = InstanceFactory.Current.GetInstance<INotificationService>();
                    if (svc == null) return;

                    svc.Process(this.message.Id);
                    owner.OnMessageStateChanged(); 
                });
                var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
                // Fixed at construction. It is true only when a service exists and reports a
                // handler for this message's type and subtype.
                CanProcess = notificationService != null && notificationService.HasHandler(message.Type, message.SubType);
            }

#region Proxy_properties

            public String Title
            {
                get { return this.message.Title; }
            }

            public String Body
            {
                get { return this.message.Body; }
            }

            public String BusinessKey
            {
                get { return this.message.BusinessKey; }
            }

            public DateTimeOffset CreatedAt
            {
                // The stored time is shifted to the machine's local offset for display.
                get { return this.message.CreatedAt.ToLocalTime(); }
            }

            public MessageState State
            {
                get { return this.message.State; }
            }

            public MessageNoticeSubType SubType
            {
                get { return subType; }
            }

            #endregion
            public Guid Id
            {
                get { return this.message.Id; }
            }

            public bool CanProcess { get; private set; }

            public IViewCommand IgnoreCommand { get; }
            private  MessageNoticeSubType subType;
            public IViewCommand Snooze10mCommand { get; }
            public IViewCommand ProcessCommand { get; }
        }
    }

    internal class SMSGiftWebPageInfo : UIKit.Controls.WebPageInfo
    {
        #region static

        /// <summary>
        /// Throws ArgumentException for a null message. Otherwise it passes url and windowWidth,
        /// and windowLength becomes the browser content height.
        /// </summary>
        public static SMSGiftWebPageInfo CreateBy(ServiceReminderMessage serviceReminderMessage)
        {
            if (serviceReminderMessage == null)
            {
                throw new ArgumentException();
            }

            return new SMSGiftWebPageInfo(serviceReminderMessage.url,
                serviceReminderMessage.windowWidth, serviceReminderMessage.windowLength);
        }

        #endregion
        public SMSGiftWebPageInfo(string requestURL, double browserWidth, double browserHeight)
            : base(requestURL, new UIKit.Controls.BrowserWindowSettings
            {
                ContentWidth = browserWidth,
                ContentHeight = browserHeight
            })
        {

        }

        /// <summary>
        /// Handles the browser query PeltaLinGetHostToken by asking ISystemServices for a host
        /// token. The callback receives the ApiResult as JSON, or an empty string when none comes
        /// back, and returning true marks the query handled. Every other function name goes to the
        /// base handler.
        /// </summary>
        public override bool OnProcessMessageReceived(Xilium.CefGlue.CefBrowser browser, Xilium.CefGlue.CefFrame frame, long queryId, string functionName, string[] args, bool persistent, Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Callback callback)
        {
            switch (functionName)
            {
                case "PeltaLinGetHostToken":
                    var systemService = InstanceFactory.Current.GetInstance<ISystemServices>();
                    string token;
                    ApiResult<string> retMsg;
                    systemService.GetHostToken(out token, out retMsg);
                    string retdata = "";
                    if (retMsg != null)
                    {
                        retdata = retMsg.ToJson();
                    }
                    callback.Success(retdata);
                    return true;
            }
            return base.OnProcessMessageReceived(browser, frame, queryId, functionName, args, persistent, callback);
        }
    }
}
