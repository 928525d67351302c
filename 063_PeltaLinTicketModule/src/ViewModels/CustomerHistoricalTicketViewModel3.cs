/*
 * Shows one member's historical tickets fetched from the cloud, using one of two query paths
 * chosen by PosClientContext.IndustryVersion. For KBBeauty, Search sends a simple-details request
 * that is retried up to three times. If all three fail, today's date is stored in the triggerSteps
 * setting, and Search then refuses to query again that day. Other versions send a paged request,
 * and the PostBackParameter the service returns is kept in _currentPostBackParameter. Search
 * resets that parameter, and FetchMoreSearchedDataCore continues from it. Both paths turn each
 * returned record into a TicketViewModel3 through ITicketServices, then filter by StoreId and by
 * SearchKeyword through FilterSearchedTicket.
 */
using PeltaLin.TicketModule.Models;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PosTouch;
using PostBackParameter = PeltaLin.Domain.Objects.PostBackParameter;
using QueryCustomerHistoryTicketSimpleDetailsResponeModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsResponeModel;
using QueryCustomerHistoryTicketSimpleDetailsRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsRequestModel;
using QueryCustomerHistoryTicketRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketRequestModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.TicketModule.ViewModels
{
    internal class CustomerHistoricalTicketViewModel3 : TicketSelectorViewModel
    {
        #region Fields
        private ITicketServices _ticketServices = ObjectsContainer.GetObject<ITicketServices>();

        /// <summary>
        /// Paging cursor shared by Search and FetchMoreSearchedDataCore. Search clears it before a
        /// new query, and each paged query overwrites it with the value the service returns, so the
        /// next fetch asks for the following page.
        /// </summary>
        private PostBackParameter _currentPostBackParameter = new PostBackParameter();

        /// <summary>
        /// 0 means no store restriction. Any other value limits results to tickets from that store,
        /// sent to the service on the KBBeauty path and matched against Ticket.UserId on the other
        /// path.
        /// </summary>
        private long storeId = 0;

        /// <summary>
        /// 是否查询该连锁下的所有门店的消费记录
        /// </summary>
        private bool isQueryAllStoreConsume = false;

        /// <summary>
        /// 是否查询做过下回消费提醒的单据
        /// </summary>
        private bool isNextconsumptionreminder = false;

        private Customer _currentCustomer;
        private string productName;

        #endregion

        #region Constructors

        /// <summary>
        /// Requires a member with a non-zero UId and otherwise throws ArgumentException.
        /// WellnessCenter installs start with reminder-only queries switched on. KBBeauty installs
        /// preset the range from six months before today's midnight up to now and run the search
        /// straight from the constructor.
        /// </summary>
        public CustomerHistoricalTicketViewModel3(Customer customer)
        {
            if (customer == null || customer.UId == 0)
            {
                throw new ArgumentException();
            }

            this.CurrentCustomer = customer;
            if (PosClientContext.IndustryVersion == IndustryVersion.WellnessCenter)
            {
                IsNextConsumptionReminder = true;
            }

            StoreId = 0;//查询所有门店

            if (PosClientContext.IndustryVersion == IndustryVersion.KBBeauty)
            {
                StartDateTime = DateTime.Today.AddMonths(-6);
                EndDateTime = DateTime.Now;
                SearchCommand.Execute(null);
            }
        }
        #endregion

        #region Properties


        /// <summary>
        /// 门店ID
        /// </summary>
        public Int64 StoreId
        {
            get
            {
                return this.storeId;
            }
            set
            {
                this.storeId = value;
                RaiseNotifyPropertyChanged("StoreId");
            }
        }

        public bool IsQueryAllStoreConsume
        {
            get
            {
                return this.isQueryAllStoreConsume;
            }
            set
            {
                this.isQueryAllStoreConsume = value;
                RaiseNotifyPropertyChanged("IsQueryAllStoreConsume");
            }
        }

        public bool IsNextConsumptionReminder
        {
            get
            {
                return this.isNextconsumptionreminder;
            }
            set
            {
                this.isNextconsumptionreminder = value;
                RaiseNotifyPropertyChanged("IsNextConsumptionReminder");
            }
        }

        public Customer CurrentCustomer
        {
            get
            {
                return this._currentCustomer;
            }
            private set
            {
                this._currentCustomer = value;

                RaiseNotifyPropertyChanged("CurrentCustomer");
            }
        }

        public string ProductName
        {
            get { return this.productName; }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the request from the two date arguments and the view model's properties. Keyword
        /// matching, both in the request and in the final filter, uses the SearchKeyword property.
        /// </summary>
        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, SearchTicketDateMode dateMode)
        {
            //芳疗馆行业版本查询历史单据
            if (PosClientContext.IndustryVersion == IndustryVersion.KBBeauty)
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                DateTime triggerSteps;
                // triggerSteps holds the day on which querying was blocked, as written by the
                // retrying query method. A missing or unreadable value becomes yesterday at the
                // current time, which can never equal today's midnight, so the check below passes.
                if (!DateTime.TryParse(systemSettingRepository.GetValue(SystemSettingKey.triggerSteps), out triggerSteps))
                {
                    triggerSteps = DateTime.Now.AddDays(-1);
                }
                // The stored value is a midnight, so it equals DateTime.Now.Date only on the day
                // it was written; querying stays blocked for the rest of that day.
                if (triggerSteps == DateTime.Now.Date)
                {
                    MessageController?.Alert("该会员历史数据查询超量，请隔天再试！", "提醒");

                    return new List<TicketViewModel3>();
                }
                // This path sends no post-back parameter, and clearing it drops any cursor left by
                // an earlier paged query.
                _currentPostBackParameter = null;
                // Adding a day makes the end date inclusive. An end of midnight on some day
                // becomes midnight of the next day, so all tickets from the end day fall inside
                // the range.
                var request = new QueryCustomerHistoryTicketSimpleDetailsRequestModel()
                {
                    startTime = startDateTime,
                    endTime = endDateTime.AddDays(1),
                    customerUid = CurrentCustomer?.UId ?? 0,
                    queryAllStoreConsume = IsQueryAllStoreConsume ? 1 : 0,
                };
                // Convert.ToInt32 throws OverflowException for a store id beyond the Int32 range.
                if (StoreId != 0)
                {
                    List<int> specifyUserIds = new List<int>() { Convert.ToInt32(StoreId) };
                    request.specifyUserIds = specifyUserIds;
                }
                if (!string.IsNullOrEmpty(SearchKeyword))
                {
                    // A keyword containing '#' is taken as a table card number with every '#'
                    // removed, so '#12' queries table card 12. Any other keyword is sent as a
                    // ticket serial number.
                    if (SearchKeyword.Contains("#"))
                    {
                        request.tableCardNo = SearchKeyword.Replace("#", "");
                    }
                    else
                    {
                        request.ticketSn = SearchKeyword;
                    }


                }

                // The service result is still filtered by FilterSearchedTicket against the full
                // keyword, including any '#'.
                var tickets = QueryCustomerHistoricalTickets(request) ?? new List<TicketViewModel3>();
                return tickets.Where(o => FilterSearchedTicket(SearchKeyword, o)).ToList();
            }
            else
            {
                // A new search: the first request carries no post-back parameter, and the out
                // argument then stores the one returned for the next page.
                _currentPostBackParameter = null;
                QueryCustomerHistoryTicketRequestModel request = new QueryCustomerHistoryTicketRequestModel()
                {
                    startTime = startDateTime,
                    endTime =  endDateTime.AddDays(1),
                    customerUid = CurrentCustomer?.UId ?? 0,
                    queryAllStoreConsume = IsQueryAllStoreConsume ? 1 : 0,
                    postBackParameter = _currentPostBackParameter,
                    productName = this.ProductName,
                    queryFromTicketnextconsumptionreminder = IsNextConsumptionReminder ? 1 : 0
                };

                // 获取可用的历史消费记录
                var tickets = QueryCustomerHistoricalTickets(request, out _currentPostBackParameter) ?? new List<TicketViewModel3>();

                // Store filtering happens on the client after the page arrives, so the list can
                // come back shorter than the service sent it, even empty.
                if (tickets != null && tickets.Any() && StoreId != 0)//指定门店
                {
                    tickets = tickets.Where(o => o.Ticket.UserId == StoreId).ToList();
                }
                // 满足搜索关键字的订单
                return tickets.Where(o => FilterSearchedTicket(SearchKeyword, o)).ToList();
            }
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // 如果搜索命令可用，则执行之，以加载历史单据
            if (this.SearchCommand.CanExecute(null))
            {
                this.SearchCommand.Execute(null);
            }
        }

        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            // Reuses the post-back parameter from the last call and replaces it through the out
            // argument. ProductName is sent as productName, as in Search.
            QueryCustomerHistoryTicketRequestModel request = new QueryCustomerHistoryTicketRequestModel()
            {
                startTime = this.StartDateTime,
                endTime =  this.EndDateTime.AddDays(1),
                customerUid = CurrentCustomer?.UId ?? 0,
                queryAllStoreConsume = IsQueryAllStoreConsume ? 1 : 0,
                postBackParameter = _currentPostBackParameter,
                productName = this.ProductName,
                queryFromTicketnextconsumptionreminder = IsNextConsumptionReminder ? 1 : 0
            };

            // 获取可用的历史消费记录
            var result = QueryCustomerHistoricalTickets(request, out _currentPostBackParameter) ?? new List<TicketViewModel3>();

            if (result.Any() && StoreId != 0)//指定门店
            {
                result = result.Where(o => o.Ticket.UserId == StoreId).ToList();
            }

            // 满足搜索关键字的订单
            return result.Where(o => FilterSearchedTicket(SearchKeyword, o)).ToList();
        }

        /// <summary>
        /// Runs inside WaitingWorkerThread.LockForWPF with a busy message and calls the service up
        /// to three times, stopping at the first Success. When LockForWPF reports false because msg
        /// is not empty, this method alerts with that msg and returns an empty list.
        /// </summary>
        private IEnumerable<TicketViewModel3> QueryCustomerHistoricalTickets(QueryCustomerHistoryTicketSimpleDetailsRequestModel request)
        {
            string msg = "";
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var response = default(QueryCustomerHistoryTicketSimpleDetailsResponeModel);
            
            if (!WaitingWorkerThread.LockForWPF("正在查询历史单据，请稍后...", () =>
            {
                var service = ObjectsContainer.GetObject<ICustomerServices>();
                // Example: attempts one and two fail and attempt three succeeds, so msg is cleared
                // and the loop ends with a usable response. If all three fail, i reaches 2, the
                // block date is stored, and msg keeps the last service message.
                for (int i = 0; i < 3; i++)
                {
                    response = service.GetCustomerTicketSimpleDetailsHistory(request, out msg);
                    if (response != null && response.Status == ResponseStatus.Success)
                    {
                        msg = "";
                        break;
                    }
                    if (i == 2)
                    {
                        MessageController?.Alert("该会员历史数据查询超量，请隔天再试！", "提醒");
                        systemSettingRepository.Set(SystemSettingKey.triggerSteps, DateTime.Now.Date.ToString(), "会员消费记录禁止查询时间");

                    }

                }
                // A message from the service counts as failure unless a later attempt
                // succeeded, which clears msg.
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageController?.Alert(msg, "提醒");
                return new List<TicketViewModel3>();
            }

            // If the service gave neither a message nor Success, the lambda returned true, and
            // this branch yields an empty list without a second alert.
            if (response?.Status == ResponseStatus.Success)
            {
                var result = new List<TicketViewModel3>();

                var tickets = response?.data ?? new List<TicketAddRequestModel.Ticket>();
                List<TicketItem> ticketItems = null;
                List<TicketPayment> ticketPayments = null;
                foreach (var item in tickets)
                {
                    // ConvertRequestToTicket fills ticketItems and ticketPayments for this record.
                    // They go straight into the view model before the next iteration replaces
                    // them.
                    var ticket = _ticketServices.ConvertRequestToTicket(item, out ticketItems, out ticketPayments);
                    result.Add(new TicketViewModel3(ticket, ticketItems, ticketPayments));
                }

                return result;
            }
            else
            {
                return new List<TicketViewModel3>();
            }
        }

        /// <summary>
        /// Paged query with a single attempt. The response's post-back parameter is handed back
        /// through the out argument for the next page. It is null when the call failed or the
        /// response is null. A null result list gives an empty page.
        /// </summary>
        private IEnumerable<TicketViewModel3> QueryCustomerHistoricalTickets(QueryCustomerHistoryTicketRequestModel request, out PostBackParameter postBackParameter)
        {
            string msg = "";

            var response = default(QueryCustomerHistoryTicketResponseModel);
            if (!WaitingWorkerThread.LockForWPF("正在查询历史单据，请稍后...", () =>
            {
                var service = ObjectsContainer.GetObject<ICustomerServices>();
                response = service.GetCustomerTicketHistory(request, out msg);
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageController.Alert(msg, "提醒");
                postBackParameter = null;
                return new List<TicketViewModel3>();
            }

            var result = new List<TicketViewModel3>();

            postBackParameter = response?.postBackParameter;

            List<TicketItem> ticketItems = null;
            List<TicketPayment> ticketPayments = null;
            if (response?.result != null)
            {
                foreach (var item in response.result)
                {
                    var ticket = _ticketServices.ConvertRequestToTicket(item, out ticketItems, out ticketPayments);
                    result.Add(new TicketViewModel3(ticket, ticketItems, ticketPayments));
                }
            }

            return result;
        }

        /// <summary>
        /// Null tickets are dropped, and a blank keyword keeps everything. Only for
        /// TicketEnum.RestaurantTable must the keyword appear as a substring, in the serial number,
        /// the member's phone (only for a member with Uid above 0), the table name followed by its
        /// number, or the web order number. For other ticket kinds every ticket passes.
        /// </summary>
        private bool FilterSearchedTicket(string searchKeyword, TicketViewModel3 ticketViewModel)
        {
            if (ticketViewModel == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(searchKeyword))
            {
                return true;
            }

            if (this.TicketEnum == TicketEnum.RestaurantTable)
            {
                if (ticketViewModel.Sn != null && ticketViewModel.Sn.Contains(searchKeyword))
                {
                    return true;
                }

                if (ticketViewModel.CustomerViewModel != null && ticketViewModel.CustomerViewModel.Uid > 0 && !string.IsNullOrWhiteSpace(ticketViewModel.CustomerViewModel.Tel) && ticketViewModel.CustomerViewModel.Tel.Contains(searchKeyword))
                {
                    return true;
                }

                if (ticketViewModel.RestaurantTable != null)
                {
                    // Name and number are joined without a separator: name 'A' and number '12'
                    // give 'A12', which matches the keywords 'A1' or '12'.
                    var restaurantTable = ticketViewModel.RestaurantTable.Name + ticketViewModel.RestaurantTable.Number;
                    if (!string.IsNullOrWhiteSpace(restaurantTable) && restaurantTable.Contains(searchKeyword))
                    {
                        return true;
                    }
                }

                var webOrderNo = ticketViewModel?.Ticket?.WebOrderNO;
                if (!string.IsNullOrWhiteSpace(webOrderNo) && webOrderNo.Contains(searchKeyword))
                {
                    return true;
                }

                return false;
            }

            // 检查是否满足搜索关键字
            return true;
        }
        #endregion
    }
}
