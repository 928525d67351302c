/*
 * Searches tickets stored in the local database and hands them out in pages of 10 through a queue
 * buffer. Search may replace an empty keyword with a number read from a card reader, maps the
 * keyword type's Index to TicketSearchType, and always starts a new query.
 * FetchMoreSearchedDataCore repeats the stored query to get the next 10. FetchTicketsFromLocalDB
 * reads 30 rows per repository page into _ticketBuffer and uses _currentPageIndex and
 * _nextPageIndex to decide whether another repository page remains.
 */
using PeltaLin.TicketModule.Models;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Core;
using PosTouch;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 搜索本地数据库中的订单
    /// </summary>
    internal class LocalHistoricalTicketsViewModel3 : TicketSelectorViewModel
    {
        #region 私有字段
        /// <summary>
        /// Passed to the repository query, where it restricts results to offline tickets.
        /// </summary>
        private bool _onlySearchOfflineTicket;

        /// <summary>
        /// Parameters of the current query. A call with a different keyword or different dates
        /// resets the paging.
        /// </summary>
        private string _lastSearchKeyword;
        private DateTime _lastSearchStartDateTime;
        private DateTime _lastSearchEndDateTime;

        private TicketSearchType _lastTicketSearchType;

        /// <summary>
        /// The repository page last read and the page to read next. Once the buffer is empty, no
        /// further page is read while next is equal to or below current.
        /// </summary>
        private int _currentPageIndex;
        private int _nextPageIndex;

        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
        /// <summary>
        /// Rows read from the repository but not yet returned. The buffer survives between calls,
        /// so one 30-row page serves three pages of 10.
        /// </summary>
        private Queue<Ticket> _ticketBuffer = new Queue<Ticket>();
        #endregion

        public LocalHistoricalTicketsViewModel3(bool onlySearchOfflineTicket = false)
        {
            _onlySearchOfflineTicket = onlySearchOfflineTicket;

            // Search parses these Index values, 0 to 6, into TicketSearchType by number.
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 0,
                Name = "默认".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 1,
                Name = "按支付流水号".Localize(),
                Description = "支付流水号".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 2,
                Name = "按会员卡号".Localize(),
                Description = "会员卡号".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 3,
                Name = "按预付卡卡号".Localize(),
                Description = "预付卡卡号".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 4,
                Name = "按支付方式".Localize(),
                Description = "支付方式".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 5,
                Name = "按牌号".Localize(),
                Description = "牌号".Localize()
            });
            SearchKeywordTypes.Add(new SearchKeywordType()
            {
                Index = 6,
                Name = "按实收金额".Localize(),
                Description = "实收金额".Localize()
            });
            CurrentSearchKeywordType = this.SearchKeywordTypes.FirstOrDefault();

            // 增加强制搜索命令
            SearchCommand = new ActionCommand(() =>
            {
                // Replaces the inherited command so that each search selects the first ticket
                // found once it finishes.
                this.SearchAsync(() =>
                {
                    var firstTicket = this.Tickets.FirstOrDefault();
                    if (firstTicket != null)
                    {
                        firstTicket.Select();
                    }
                });
            });
        }

        /// <summary>
        /// keyword is passed by ref. For member card (Index 2) and prepaid card (Index 3) searches
        /// with an empty keyword, a successful card read replaces the keyword with the number
        /// found, and the caller sees that new value.
        /// </summary>
        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, SearchTicketDateMode dateMode)
        {
            TicketSearchType ticketSearchType = TicketSearchType.None;

            // 搜索指定时间范围内的满足搜索关键字的订单
            switch (searchKeywordType?.Index)
            {
                case 2: //按会员卡号
                    if (string.IsNullOrEmpty(keyword))
                    {
                        string cardNumber = string.Empty;
                        // The card string must contain two zeros, sixteen digits and two zeros.
                        // IsMatch is not anchored, so that run can sit anywhere in the string. The
                        // keyword changes only when the member lookup returns a member.
                        if (ReadCardNumber(out cardNumber) && System.Text.RegularExpressions.Regex.IsMatch(cardNumber, "00[0-9]{16}00"))
                        {
                            Customer customer = new Customer();
                            cardNumber = StringHelper.ToDBC(cardNumber);
                            CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, cardNumber, out customer);
                            if (customer != null)
                            {
                                keyword = customer.Number;
                            }
                        }
                    }
                    break;
                case 3: //按预付卡卡号
                    if (string.IsNullOrEmpty(keyword))
                    {
                        string prepaidcardNumber = string.Empty;
                        if (ReadCardNumber(out prepaidcardNumber))
                        {
                            string msg = "";
                            var amountCardResult = PrepaidCardManager.QueryPrepaidCard(prepaidcardNumber, out msg);
                            if (amountCardResult != null)
                            {
                                keyword = amountCardResult.cardNumber;
                            }
                        }
                    }
                    break;
            }

            if (searchKeywordType != null)
            {
                // Enum.Parse accepts the numeric string, so Index 5 becomes TicketSearchType value
                // 5. With no keyword type the search stays at TicketSearchType.None.
                ticketSearchType = (TicketSearchType)Enum.Parse(typeof(TicketSearchType), searchKeywordType.Index.ToString());
            }

            return FetchTicketsFromLocalDB(keyword, startDateTime, endDateTime, 10, true, ticketSearchType);
        }

        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            // Repeats the stored query with newSearch set to false, so rows left in the buffer are
            // used before another repository page is read.
            return FetchTicketsFromLocalDB(_lastSearchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, 10, false, _lastTicketSearchType);
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // 如果搜索命令可用，则执行之，以加载历史单据
            if (this.SearchCommand.CanExecute(null))
            {
                // Restaurant-table lists open on today's tickets, from midnight up to now.
                if (TicketEnum == TicketEnum.RestaurantTable)
                {
                    this.StartDateTime = DateTime.Today;
                    this.EndDateTime = DateTime.Now;
                }
                this.SearchAsync(() =>
                {
                    var firstTicket = this.Tickets.FirstOrDefault();
                    if (firstTicket != null)
                    {
                        firstTicket.Select();
                    }
                });
            }
        }

        /// <summary>
        /// Reads a card only when EnableMagneticReader is "1". Success means the device returned a
        /// non-empty number.
        /// </summary>
        private bool ReadCardNumber(out string cardNumber)
        {
            cardNumber = string.Empty;
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.EnableMagneticReader, "1"))
            {
                string msg = string.Empty;
                var service = ObjectsContainer.GetObject<ILocalDeviceServices>();
                cardNumber = service.ReadCardNumber(out msg);
                return !string.IsNullOrEmpty(cardNumber);
            }
            return false;
        }

        /// <summary>
        /// Always returns true, so every ticket taken from the buffer counts toward the page.
        /// </summary>
        private bool FileterSearchedTicket(string searchKeyword, TicketViewModel3 ticketViewModel)
        {
            return true;
        }

        /// <summary>
        /// 获取下面指定页码的查询记录
        /// <param name="searchKeyword">搜索关键字</param>
        /// <param name="newSearch">开启新查询，会清除上次查询结果</param>
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<TicketViewModel3> FetchTicketsFromLocalDB(string searchKeyword, DateTime startDateTime, DateTime endDateTime, int pageSize, bool newSearch, TicketSearchType ticketSearchType)
        {
            var result = new List<TicketViewModel3>();
            //如果是查询参数变化，或者明确的说开启一个新查询
            if (searchKeyword != _lastSearchKeyword
                || startDateTime != _lastSearchStartDateTime
                || endDateTime != _lastSearchEndDateTime
                || newSearch)
            {
                // A new query goes back to repository page 0 with an empty buffer. The stored
                // parameters become the ones FetchMoreSearchedDataCore repeats.
                _currentPageIndex = 0;
                _nextPageIndex = 0;

                _lastSearchKeyword = searchKeyword;
                _lastSearchStartDateTime = startDateTime;
                _lastSearchEndDateTime = endDateTime;
                _lastTicketSearchType = ticketSearchType;
                _ticketBuffer.Clear();
            }
            else
            {
                //如果查询的参数没有变化，则依次执行以下查询，并返回结果
                //1. 如果缓冲区不为空，则返回缓存中的结果
                //2. 如果当前页码已经是最大页码，则不再进行后续查询（可能要根据实际情况进行网络获取以取得所有相关数据）
                //3. 如果下一页码已经小于当前页码，则不再进行后续查询
                if (_ticketBuffer.Any())
                {
                    // Rows left from the last repository page are returned first, and a full page
                    // returns without touching the repository.
                    while (_ticketBuffer.Any())
                    {
                        var tvm = new TicketViewModel3(_ticketBuffer.Dequeue());
                        if (FileterSearchedTicket(searchKeyword, tvm))
                        {
                            result.Add(tvm);
                        }
                        if (result.Count >= pageSize)
                        {
                            return result;
                        }
                    }
                }
                // Equal indexes mean the last page read was short or empty, so no repository page
                // remains.
                if (_nextPageIndex == _currentPageIndex)
                {
                    return result;
                }
                if (_nextPageIndex < _currentPageIndex)
                {
                    return result;
                }
            }

            // 继续查询
            // 长时间查询但结果较少的查询条件下，可能进行屡次查询操作，这是性能瓶颈位置
            var fetchPageSize = 30;
            // Example with pageSize 10: a new search reads page 0, and 30 rows set _nextPageIndex
            // to 1; 10 are returned and 20 stay buffered. The next two calls return 10 each from
            // the buffer. The fourth call reads page 1. If that page holds 12 rows, _nextPageIndex
            // stays at 1, 10 are returned, then 2 on the following call, and later calls return
            // empty without a query.
            _currentPageIndex = _nextPageIndex;
            // The keyword comes from the argument, while the dates and search type come from the
            // stored fields.
            var searchResult = _ticketRepository.GetTicketListPager(searchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, _currentPageIndex, fetchPageSize, _lastTicketSearchType, _onlySearchOfflineTicket);

            if (searchResult != null && searchResult.Any())
            {
                // 查询结果放入缓存区
                searchResult = searchResult.OrderByDescending(item => item.Datetime).ToList();

                searchResult.ForEach(o => _ticketBuffer.Enqueue(o));

                // 缓存的订单不够，四种情况：
                // 1. 最后返回10条，缓冲区满10条
                // 2. 最后返回10条，缓冲区不满10条
                // 3. 最后返回20条，缓冲区满10条
                // 4. 最后返回20条，缓冲区未满10条

                // 处理第一种情况，跳出外循环，记录下一个取得页码，继续查询直接返回结果
                // 处理第二种情况，退露外循环，记录下一个取得页码，继续查询返回所有结果
                // 处理第三四种情况，略
                // （可能还有需要考虑的情况）

                var probableHasMoreData = false;
                while (_ticketBuffer.Any())
                {
                    // A full page of 30 points to more rows, so the next call reads the following
                    // page. A short page keeps the next index equal to the current one, which
                    // stops further reads. More than 30 rows throws.
                    if (searchResult.Count == fetchPageSize)
                    {
                        // 可能还有更多符合条件的
                        probableHasMoreData = true;
                        _nextPageIndex = _currentPageIndex + 1;
                    }
                    else if (searchResult.Count > fetchPageSize)
                    {
                        throw new Exception("内部分页实现错误");
                    }
                    else
                    {
                        _nextPageIndex = _currentPageIndex;
                    }

                    var tvm = new TicketViewModel3(_ticketBuffer.Dequeue());
                    if (FileterSearchedTicket(searchKeyword, tvm))
                    {
                        result.Add(tvm);
                    }
                    if (result.Count >= pageSize)
                    {
                        break;
                    }
                }

                // When a full page still leaves the result short, the method calls itself for the
                // missing count with newSearch false, so it reads the next page without resetting.
                if (probableHasMoreData && result.Count < pageSize)
                {
                    // 帮助数据填充
                    result.AddRange(FetchTicketsFromLocalDB(_lastSearchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, pageSize - result.Count, false, _lastTicketSearchType));
                }

                return result;
            }

            // An empty repository page gives an empty list. Since _currentPageIndex was just set
            // to _nextPageIndex, the two are equal, and later calls return at once without a
            // query.
            return result;
        }
    }
}
