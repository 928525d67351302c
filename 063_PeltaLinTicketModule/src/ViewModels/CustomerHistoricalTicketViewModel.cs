/*
 * Shows one customer's historical tickets and chooses between two server queries. For the Massage
 * industry or when no customer is set, Search sends a single simple-details query, retried up to
 * three times, and a third failure writes today's date into a system setting that blocks further
 * searches until the next day. Otherwise Search asks for the first page of a paged query and keeps
 * the server's postback parameter in _currentPostBackParameter. FetchMoreSearchedDataCore sends
 * that parameter back to get the next page and then replaces it. StoreId goes to the server as a
 * store id in the simple query but filters the paged results on the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch;
using PostBackParameter = PeltaLin.Domain.Objects.PostBackParameter;
using QueryCustomerHistoryTicketSimpleDetailsResponeModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsResponeModel;
using QueryCustomerHistoryTicketSimpleDetailsRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsRequestModel;
using QueryCustomerHistoryTicketRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketRequestModel;

namespace PeltaLin.TicketModule.ViewModels
{
    class CustomerHistoricalTicketViewModel : TicketPageViewModel2
    {
        /// <summary>
        /// Paging cursor for the paged query. Every fresh Search resets it to null so the first
        /// page is requested, and each paged call overwrites it with what the server returned, or
        /// with null on failure.
        /// </summary>
        private PostBackParameter _currentPostBackParameter = new PostBackParameter();

        public CustomerHistoricalTicketViewModel(Domain.Objects.Customer customer)
        {
            CurrentCustomer = customer;
            // Restaurant installs turn the next-consumption-reminder flag on, which the paged
            // query sends as 1; other industries leave it false.
            if (Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
            {
                IsNextConsumptionReminder = true;
            }

            // Zero means no store filter; any other value limits results to that store.
            StoreId = 0;
            // Massage installs search right away from the constructor over the last six months up
            // to now, e.g. on 15 August the range starts at 00:00 on 15 February. This runs before
            // OnPageLoaded, which searches again if the command allows it.
            if (Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.Massage)
            {
                StartDateTime = DateTime.Today.AddMonths(-6);
                EndDateTime = DateTime.Now;
                SearchCommand.Execute(null);
            }
        }

        private long storeId;
        public long StoreId
        {
            get { return storeId; }
            set
            {
                storeId = value;
                this.RaiseNotifyPropertyChanged("StoreId");
            }
        }

        private bool isQueryAllStoreConsume;
        public bool IsQueryAllStoreConsume
        {
            get { return isQueryAllStoreConsume; }
            set
            {
                isQueryAllStoreConsume = value;
                this.RaiseNotifyPropertyChanged("IsQueryAllStoreConsume");
            }
        }

        private bool isNextconsumptionreminder;
        public bool IsNextConsumptionReminder
        {
            get { return isNextconsumptionreminder; }
            set
            {
                isNextconsumptionreminder = value;
                this.RaiseNotifyPropertyChanged("IsNextConsumptionReminder");
            }
        }

        /// <summary>
        /// 当前所查的会员
        /// </summary>
        private Domain.Objects.Customer _currentCustomer;

        public Domain.Objects.Customer CurrentCustomer
        {
            get { return _currentCustomer; }
            private set
            {
                _currentCustomer = value;
                this.RaiseNotifyPropertyChanged("CurrentCustomer");
            }
        }

        private string productName;

        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                this.RaiseNotifyPropertyChanged("ProductName");
            }
        }

        protected override IEnumerable<Domain.Objects.TicketAddRequestModel.Ticket> Search(string keyword, DateTime startDateTime, DateTime endDateTime)
        {
            DateTime forbiddenTickets;
            if (Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.Massage || CurrentCustomer == null)
            {
                // The setting holds the date on which queries were blocked. When it is missing or
                // unparsable, yesterday's time is used, which never equals today's date, so the
                // query goes ahead.
                if (!DateTime.TryParse(ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.RetrieveXHRecord), out forbiddenTickets))
                    forbiddenTickets = DateTime.Now.AddDays(-1);

                // Only an exact match with today's midnight blocks. The value stored after three
                // failures is today's date, so the block lasts for that day only and lifts by
                // itself the next day.
                if(forbiddenTickets==DateTime.Now.Date)
                {
                    MessageController?.Alert(LocalizeExtensions.Localize("该会员历史数据查询超量，请隔天再试！"), LocalizeExtensions.Localize("提醒"));                    
                    return new List<Domain.Objects.TicketAddRequestModel.Ticket>();
                }
                _currentPostBackParameter = null;
                // One day is added to the end, so a date-only end of 15 August 00:00 becomes 16
                // August 00:00 and that whole day is covered. Without a customer the uid sent is
                // 0.
                var request = new QueryCustomerHistoryTicketSimpleDetailsRequestModel
                {
                    startTime = startDateTime,
                    endTime = endDateTime.AddDays(1),
                    customerUid = CurrentCustomer?.UId ?? 0,
                    queryAllStoreConsume = this.IsQueryAllStoreConsume ? 1 : 0,
                };

                if (StoreId != 0)
                {
                    // Convert.ToInt32 throws OverflowException if StoreId is above int.MaxValue.
                    request.specifyUserIds = new System.Collections.Generic.List<int> { Convert.ToInt32(StoreId) };
                }
                if (!string.IsNullOrEmpty(this.SearchKeyword))
                {
                    // A keyword containing '#' is taken as a table card number with every '#'
                    // removed, e.g. '#12' becomes '12'; any other keyword is sent as the ticket
                    // serial number. SearchKeyword is read here, not the keyword argument.
                    if (this.SearchKeyword.Contains("#"))
                    {
                        request.tableCardNo = this.SearchKeyword.Replace("#", "");
                    }
                    else
                    {
                        request.ticketSn = this.SearchKeyword;
                    }
                }

                return QueryCustomerHistoricalTickets(request);
            }
            else
            {
                // Resetting before building the request makes the request's postback parameter
                // null, which asks for the first page.
                _currentPostBackParameter = null;
                var request = new QueryCustomerHistoryTicketRequestModel
                {
                    startTime = startDateTime,
                    endTime = endDateTime.AddDays(1),
                    customerUid = CurrentCustomer?.UId ?? 0,
                    queryAllStoreConsume = this.IsQueryAllStoreConsume ? 1 : 0,
                    postBackParameter = this._currentPostBackParameter,
                    productName = this.ProductName,
                    queryFromTicketnextconsumptionreminder = this.IsNextConsumptionReminder ? 1 : 0,
                };
                // The out argument stores the server's cursor for the following
                // FetchMoreSearchedDataCore call.
                var result = this.QueryCustomerHistoricalTickets(request, out _currentPostBackParameter);
                // Store filtering happens after the server has paged, so when StoreId is set a
                // page can come back shorter than sent, or empty.
                if (result != null && result.Any() && StoreId != 0)
                {
                    result = result.Where(o => o.userId == StoreId).ToList();
                }
                return result;
            }
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (this.SearchCommand.CanExecute(null))
            {
                this.SearchCommand.Execute(null);
            }
        }

        /// <summary>
        /// Requests the next page with the current dates, filters and the cursor saved by the last
        /// paged call, then stores the new cursor. Store filtering works the same way as in Search.
        /// </summary>
        protected override IEnumerable<Domain.Objects.TicketAddRequestModel.Ticket> FetchMoreSearchedDataCore()
        {
            var request = new QueryCustomerHistoryTicketRequestModel
            {
                startTime = StartDateTime,
                endTime = EndDateTime.AddDays(1),
                customerUid = CurrentCustomer?.UId ?? 0,
                queryAllStoreConsume = this.IsQueryAllStoreConsume ? 1 : 0,
                postBackParameter = this._currentPostBackParameter,
                productName = this.ProductName,
                queryFromTicketnextconsumptionreminder = this.IsNextConsumptionReminder ? 1 : 0,
            };

            var result = this.QueryCustomerHistoricalTickets(request, out _currentPostBackParameter);
            if (result != null && result.Any() && StoreId != 0)
            {
                result = result.Where(o => o.userId == StoreId).ToList();
            }
            return result;
        }

        /// <summary>
        /// Simple-details query used by the first Search branch. Inside the busy-message wrapper it
        /// calls the service up to three times and stops at the first Success. The lambda reports
        /// failure when the last attempt left an error message; that message is then shown and an
        /// empty list returned. Otherwise data is returned only on Success, else an empty list.
        /// </summary>
        private IEnumerable<Domain.Objects.TicketAddRequestModel.Ticket> QueryCustomerHistoricalTickets(QueryCustomerHistoryTicketSimpleDetailsRequestModel request)
        {
            var msg = "";
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            QueryCustomerHistoryTicketSimpleDetailsResponeModel response = null;
            if (!WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在查询历史单据，请稍后..."), () =>
            {
               var _customerService =  ObjectsContainer.GetObject<ICustomerServices>();
                for (int i = 0; i < 3; i++)
                {
                    response = _customerService.GetCustomerTicketSimpleDetailsHistory(request, out msg);
                    if (response?.Status == ResponseStatus.Success)
                        break;
                    // After the third unsuccessful attempt the user is warned and today's date is
                    // saved, which makes the check in Search refuse queries for the rest of the
                    // day. If an error message is also set, a second alert with that message
                    // follows.
                    if(i==2)
                    {
                        MessageController?.Alert(LocalizeExtensions.Localize("该会员历史数据查询超量，请隔天再试！"), LocalizeExtensions.Localize("提醒"));
                        systemSettingRepository.Set(SystemSettingKey.RetrieveXHRecord, DateTime.Now.Date.ToString(),LocalizeExtensions.Localize("会员消费记录禁止查询时间"));
                    }
                }
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageController?.Alert(msg, LocalizeExtensions.Localize("提醒"));
                return new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
            else
            {
                if (response?.Status == ResponseStatus.Success)
                    return response?.data ?? new List<Domain.Objects.TicketAddRequestModel.Ticket>();
                else
                    return new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
        }

        /// <summary>
        /// Paged-query counterpart: one attempt, with no retry and no daily block. On an error
        /// message it alerts, clears the cursor and returns an empty list. Otherwise it passes back
        /// the response's cursor and result, either of which may be null, with an empty list in
        /// place of a null result.
        /// </summary>
        private IEnumerable<Domain.Objects.TicketAddRequestModel.Ticket> QueryCustomerHistoricalTickets(
            QueryCustomerHistoryTicketRequestModel request, out PostBackParameter postBackParameter)
        {
            var msg = "";
            QueryCustomerHistoryTicketResponseModel response = null;
            if (!WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在查询历史单据，请稍后..."), () =>
            {
                var _customerService = ObjectsContainer.GetObject<ICustomerServices>();

                response = _customerService.GetCustomerTicketHistory(request, out msg);
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageController.Alert(msg, LocalizeExtensions.Localize("提醒"));
                postBackParameter = null;
                return new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
            else
            {
                postBackParameter = response?.postBackParameter;
                return response?.result ?? new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
        }

        protected override bool FilterSearchedTicket(TicketViewModel2 ticketViewModel)
        {
            // Null tickets are hidden and a blank keyword shows every ticket.
            if (ticketViewModel == null) return false;
            if (string.IsNullOrWhiteSpace(this.SearchKeyword)) return true;

            // Only in Recode mode with the Default operation does the keyword narrow the list;
            // every other mode shows all tickets.
            if (this.TicketEnum == Domain.Events.TicketEnum.Recode && this.TicketOperateEnum == Domain.Events.TicketOperateEnum.Default)
            {
                if (ticketViewModel.Sn != null && ticketViewModel.Sn.Contains(this.SearchKeyword))
                {
                    return true;
                }
                // Phone numbers are matched only for a customer with a positive UId and a
                // non-blank Tel.
                if (ticketViewModel.Customer != null && ticketViewModel.Customer.UId > 0)
                {
                    if (!string.IsNullOrWhiteSpace(ticketViewModel.Customer.Tel))
                    {
                        if (ticketViewModel.Customer.Tel.Contains(this.SearchKeyword))
                        {
                            return true;
                        }
                    }
                }
                if (ticketViewModel.TicketOnTable != null)
                {
                    // Table name and number are joined before matching, e.g. 'A' and '12' give
                    // 'A12', which matches the keyword 'A1'.
                    var tableNumber = ticketViewModel.TicketOnTable.tableName + ticketViewModel.TicketOnTable.tableNumber;
                    if (!string.IsNullOrWhiteSpace(tableNumber))
                    {
                        if (tableNumber.Contains(this.SearchKeyword))
                        {
                            return true;
                        }
                    }
                }
                var webOrderNo = ticketViewModel?.Ticket?.webOrderNo;

                if (!string.IsNullOrWhiteSpace(webOrderNo))
                {
                    if (webOrderNo.Contains(this.SearchKeyword))
                    {
                        return true;
                    }
                }
                // No field contained the keyword, so the ticket is hidden.
                return false;
            }
            return true;

        }
    }
}
