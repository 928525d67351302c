/*
 * Searches sales tickets for a ticket-query selector, first in the local database and then topping
 * each page up from the remote ticketQuery/search service. Search snapshots the current criteria
 * into the _last* fields, resolves the keyword (possibly by reading a card), takes local tickets
 * filtered by cashier, ticket type and order source, and asks the server only for the shortfall
 * against a 20-ticket page. FetchMoreSearchedDataCore replays that snapshot: while no remote roll
 * id is held it pages the local source and tops up remotely, and once a roll id is held it pages
 * the server alone. Remote items are rebuilt into local Ticket, TicketItem and TicketPayment
 * objects, and _seenTicketUids, cleared on each new search, stops a ticket UId from appearing
 * twice across pages. A whole-store search needs a cashier-manager authorization, which is cached
 * until the scope is set back to the local device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketModule.Models;
using PeltaLin.TicketModule.ViewModels.New2;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// Selector view model whose Search and FetchMoreSearchedDataCore overrides combine local and
    /// remote results; the inherited properties it reads (TicketType, SelectedCashierUid,
    /// SelectedSourceCategory, TicketDeviceScope) are copied into fields at search time so that
    /// later paging is not affected by UI changes made in between.
    /// </summary>
    internal class TicketQuerySearchTicketSelectorViewModel : TicketSelectorViewModel
    {
        /// <summary>
        /// Target number of tickets per page; the local fetch asks for this many and the remote
        /// fetch is asked for whatever the filtered local result falls short of it.
        /// </summary>
        private const int DefaultPageSize = 20;
        /// <summary>
        /// Scope values are the keys of SearchTicketDeviceScopes and are compared against
        /// TicketDeviceScope; LocalDeviceScope also decides whether the device id is sent to the
        /// server.
        /// </summary>
        private const int LocalDeviceScope = 0;
        private const int AllStoreDeviceScope = 1;

        /// <summary>
        /// Local search source; it keeps its own paging position, so FetchMoreSearchedDataCore can
        /// ask it for the next local page without passing the criteria again.
        /// </summary>
        private LocalHistoricalTicketsViewModel3 _localHistoricalTicketsViewModel3;
        /// <summary>
        /// Continuation token returned by the remote service. Empty means remote paging has not
        /// started for the current local position, so the next page comes from the local source
        /// first; non-empty means further pages come from the server alone.
        /// </summary>
        private string _rollId = string.Empty;
        /// <summary>
        /// Holds the keyword after preprocessing, so paging sends the resolved card or customer
        /// number rather than what was typed.
        /// </summary>
        private string _lastSearchKeyword = string.Empty;
        private int? _lastSourceCategory;
        private DateTime _lastSearchStartDateTime;
        private DateTime _lastSearchEndDateTime;
        private SearchKeywordType _lastSearchKeywordType;
        private SearchTicketDateMode _lastDateMode;
        private int _lastTicketType;
        private bool _authorizedAllStoreTicketSearch;
        private long _lastCashierUid;
        private int _lastTicketDeviceScope;
        /// <summary>
        /// UIds of every ticket already handed out for the current search, local or remote; cleared
        /// at the start of each Search so duplicates are suppressed only within one search's pages.
        /// </summary>
        private readonly HashSet<long> _seenTicketUids = new HashSet<long>();

        /// <summary>
        /// Builds the option lists, picks defaults and wires the search command; the local source
        /// is created with true, and the command selects the first ticket of the result once the
        /// search completes.
        /// </summary>
        public TicketQuerySearchTicketSelectorViewModel()
        {
            _localHistoricalTicketsViewModel3 = new LocalHistoricalTicketsViewModel3(true);
            SearchCashiers = CreateSearchCashiers();
            SelectedCashierUid = 0;
            SearchOrderSources = CreateSearchOrderSources();

            // Each Index is cast to TicketSearchType for the local query and sent as KeywordType
            // to the server, and PreprocessKeyword treats indexes 2 and 3 specially, so the order
            // and numbering of these entries must stay in step with both.
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 0, Name = "单据号/网单号/牌号".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 1, Name = "按支付流水号".Localize(), Description = "支付流水号".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 2, Name = "按会员卡号/手机号".Localize(), Description = "会员卡号/手机号".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 3, Name = "按预付卡卡号".Localize(), Description = "预付卡卡号".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 4, Name = "按支付方式".Localize(), Description = "支付方式".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 5, Name = "按牌号".Localize(), Description = "牌号".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 6, Name = "按实收金额".Localize(), Description = "实收金额".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 7, Name = "按券码查询".Localize(), Description = "按券码查询".Localize() });
            SearchKeywordTypes.Add(new SearchKeywordType { Index = 8, Name = "网单/外卖订单号（精确）".Localize(), Description = "网单/外卖订单号（精确）".Localize() });

            // Defaults to the first entry, index 0.
            CurrentSearchKeywordType = SearchKeywordTypes.FirstOrDefault();
            // Must run after the cashier and source lists exist because it sets TicketDeviceScope
            // from a system setting.
            InitSearchTicketDeviceScopes();
            SearchCommand = new ActionCommand(() => SearchAsync(() => Tickets.FirstOrDefault()?.Select()));
        }

        /// <summary>
        /// Runs an initial search when the page is shown, provided the command can execute.
        /// </summary>
        public override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (SearchCommand.CanExecute(null))
            {
                // For the fast-meal selector the range is reset to start at midnight today and end
                // at the current moment before searching.
                if (TicketEnum == Domain.Events.TicketEnum.FastMealTicketQuerySelector)
                {
                    StartDateTime = DateTime.Today;
                    EndDateTime = DateTime.Now;
                }

                // Selects the first ticket after the search, the same as the search command does.
                SearchAsync(() => Tickets.FirstOrDefault()?.Select());
            }
        }

        /// <summary>
        /// Starts a new search: resets paging state, stores the criteria, resolves the keyword,
        /// then builds the first page from local tickets topped up with remote ones. The keyword is
        /// passed by ref so the caller receives the preprocessed value.
        /// </summary>
        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, SearchTicketDateMode dateMode)
        {
            // Clearing here is what limits duplicate suppression to one search; both the remote
            // conversion and MergeTickets read and add to this set.
            _seenTicketUids.Clear();
            _rollId = string.Empty;
            _lastSearchKeyword = keyword ?? string.Empty;
            _lastSearchStartDateTime = startDateTime;
            _lastSearchEndDateTime = endDateTime;
            _lastSearchKeywordType = searchKeywordType;
            _lastDateMode = dateMode;
            // These snapshots are what FetchTicketsFromRemote, GetClientDeviceSN and
            // FetchMoreSearchedDataCore read, so they must be taken before any fetch below.
            _lastTicketType = TicketType;
            _lastCashierUid = SelectedCashierUid;
            _lastSourceCategory = SelectedSourceCategory;
            _lastTicketDeviceScope = TicketDeviceScope;

            // May replace an empty keyword with a number read from a card reader when the keyword
            // type is 2 or 3.
            keyword = PreprocessKeyword(keyword, searchKeywordType);
            // Overwrites the raw keyword stored above so paging reuses the resolved value.
            _lastSearchKeyword = keyword ?? string.Empty;

            // Local query for the first page, using the keyword type's Index as the local search
            // type.
            var localTickets = _localHistoricalTicketsViewModel3.FetchTicketsFromLocalDB(
                keyword,
                startDateTime,
                endDateTime,
                DefaultPageSize,
                true,
                (TicketSearchType)_lastSearchKeywordType.Index);
            // Local tickets are filtered by cashier, ticket type and order source; the ?? guards
            // cover a null result from the local source.
            localTickets = FilterTicketsByCashier(localTickets ?? new List<TicketViewModel3>(), _lastCashierUid);
            localTickets = FilterTicketsByType(localTickets ?? new List<TicketViewModel3>(), _lastTicketType);
            localTickets = FilterTicketsBySourceCategory(localTickets ?? new List<TicketViewModel3>(), _lastSourceCategory);
            // Counts the tickets left after filtering, so filtering can shrink the page and
            // enlarge the remote request.
            var pageCapacity = localTickets.Count();

            // Only a short local page triggers a remote request. Example: 15 local tickets survive
            // the filters, so the server is asked for 20 - 15 = 5 tickets starting from an empty
            // roll id.
            if (pageCapacity < DefaultPageSize)
            {
                // The server's roll id is stored directly into _rollId, so the next
                // FetchMoreSearchedDataCore continues with remote pages only.
                var remoteTickets = FetchTicketsFromRemote(keyword, startDateTime, endDateTime, DefaultPageSize - pageCapacity, string.Empty, out _rollId);
                return MergeTickets(localTickets, remoteTickets);
            }

            // A full local page means remote paging has not begun; the empty roll id sends the
            // next page request to the local source.
            _rollId = string.Empty;
            return MergeTickets(localTickets, null);
        }

        /// <summary>
        /// Returns the next page using the criteria stored by Search. With no roll id, local
        /// tickets come first and a short local page is topped up by a full remote page; with a
        /// roll id, only the server is asked.
        /// </summary>
        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            // Empty _rollId means the previous page was served fully from local data.
            if (string.IsNullOrEmpty(_rollId))
            {
                // The local source advances its own position for the next page.
                var localTickets = _localHistoricalTicketsViewModel3.FetchMoreSearchedDataCore();
                localTickets = FilterTicketsByCashier(localTickets ?? new List<TicketViewModel3>(), _lastCashierUid);
                localTickets = FilterTicketsByType(localTickets ?? new List<TicketViewModel3>(), _lastTicketType);
                localTickets = FilterTicketsBySourceCategory(localTickets ?? new List<TicketViewModel3>(), _lastSourceCategory);
                // Unlike Search, the remote request here always asks for a full DefaultPageSize
                // and passes the current, empty roll id, so the server starts from its first page;
                // tickets already returned are dropped through _seenTicketUids.
                if (localTickets.Count() < DefaultPageSize)
                {
                    var remoteTickets = FetchTicketsFromRemote(_lastSearchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, DefaultPageSize, _rollId, out _rollId) ?? new List<TicketViewModel3>();
                    return MergeTickets(localTickets, remoteTickets);
                }

                // Keeps remote paging unstarted so the following page again tries local data
                // first.
                _rollId = string.Empty;
                return MergeTickets(localTickets, null);
            }

            // Remote-only paging: the returned roll id replaces _rollId for the next call, and no
            // merge is needed because the remote conversion already skips seen UIds.
            return FetchTicketsFromRemote(_lastSearchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, DefaultPageSize, _rollId, out _rollId);
        }

        /// <summary>
        /// Always lets the search proceed: if whole-store authorization is refused, the scope falls
        /// back to the local device instead of blocking the search.
        /// </summary>
        protected internal override bool TryPrepareSearch()
        {
            if (TryAuthorizeSelectedTicketDeviceScope())
            {
                return true;
            }

            // The search then runs against the local device only, and the device id is sent to the
            // server.
            TicketDeviceScope = LocalDeviceScope;
            return true;
        }

        /// <summary>
        /// Returns true when the selected scope may be searched. Local scope always passes;
        /// whole-store scope passes if authorized earlier in this view model or if a
        /// cashier-manager authorization succeeds now.
        /// </summary>
        internal bool TryAuthorizeSelectedTicketDeviceScope()
        {
            // Leaving whole-store scope drops the cached authorization, so switching back to it
            // asks again.
            if (TicketDeviceScope != AllStoreDeviceScope)
            {
                _authorizedAllStoreTicketSearch = false;
                return true;
            }

            // Authorization is remembered so repeated searches at whole-store scope do not prompt
            // each time.
            if (_authorizedAllStoreTicketSearch)
            {
                return true;
            }

            // Raises the cashier-manager request; a refusal or an exception inside it leaves the
            // flag false.
            if (AuthorizeSearchAllStoreTicket())
            {
                _authorizedAllStoreTicketSearch = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls the remote search and converts each returned item into a
        /// TicketViewModel3FromTicketQuery. Returns an empty list on a missing response, an empty
        /// list, or any exception; nextRollId keeps the incoming rollId unless the server returns
        /// one.
        /// </summary>
        private IEnumerable<TicketViewModel3> FetchTicketsFromRemote(string keyword, DateTime startDateTime, DateTime endDateTime, int pageSize, string rollId, out string nextRollId)
        {
            // Assigned first so every early return leaves the caller's roll id unchanged.
            nextRollId = rollId;
            // Cleared per request so a message shown earlier does not outlive a later successful
            // fetch.
            SearchErrorMessage = string.Empty;

            try
            {
                // Optional blocks the server should include; the product serial-number log and
                // package items are always requested, the rest only for particular industry
                // versions whose conversions below read them.
                var requireFields = new TicketQuerySearchRequireFieldsModel
                {
                    RequireNextConsumptionReminders = PosClientContext.IndustryVersion == IndustryVersion.VenusElectronicPosIndustryVersion,
                    RequireTicketOnTableAndMealFee = PosClientContext.IndustryVersion == IndustryVersion.CommerceComputerProductsIndustryVersion ||
                                                     PosClientContext.IndustryVersion == IndustryVersion.GeneralFreshIndustryVersion,
                    RequireProductSnLog = true,
                    RequireSpendDetails = PosClientContext.IndustryVersion == IndustryVersion.CommerceComputerProductsIndustryVersion ||
                                          PosClientContext.IndustryVersion == IndustryVersion.GeneralFreshIndustryVersion,
                    RequirePackageItem = true,
                    RequireTicketGroup = PosClientContext.IndustryVersion == IndustryVersion.GeneralFreshIndustryVersion
                };

                var service = ObjectsContainer.GetObject<ITicketServices>();
                // Ticket type, keyword type, date mode, cashier and source come from the snapshot
                // taken in Search. A cashier uid of 0 (all cashiers) is sent as null, and the
                // dates are sent as text in the API's format.
                var request = new TicketQuerySearchRequestModel
                {
                    Keyword = keyword ?? string.Empty,
                    TicketType = _lastTicketType,
                    StartDateTime = FormatApiDateTime(startDateTime),
                    EndDateTime = FormatApiDateTime(endDateTime),
                    KeywordType = _lastSearchKeywordType.Index,
                    DateType = (int)_lastDateMode,
                    CashierUid = _lastCashierUid > 0 ? (long?)_lastCashierUid : null,
                    SourceCategory = _lastSourceCategory,
                    PageSize = pageSize,
                    RollId = rollId ?? string.Empty,
                    ClientDeviceNO = GetClientDeviceSN(),
                    RequireFields = requireFields
                };

                // The service returns any error or status text through this ref parameter.
                string message = string.Empty;
                var response = service.TicketQuerySearch(request, ref message);
                // The message is surfaced whenever nothing usable came back, including an empty
                // list with no error.
                if (response == null || response.List == null || response.List.Count == 0)
                {
                    SearchErrorMessage = message;
                }
                // Only a missing response is logged, and only when there is a message to log.
                if (response == null)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("ticketQuery/search failed: " + message);
                    }
                    return new List<TicketViewModel3>();
                }

                // A null roll id from the server keeps the previous value.
                nextRollId = response.RollId ?? rollId;
                var responseItems = response.List ?? new List<TicketQuerySearchItemModel>();
                if (responseItems.Count == 0)
                {
                    return new List<TicketViewModel3>();
                }

                var remoteTickets = new List<TicketViewModel3>();
                foreach (var item in responseItems)
                {
                    try
                    {
                        // Conversion failures return null or a ticket with UId 0; such items are
                        // skipped since UId is the dedup key.
                        var localTicket = ConvertToLocalTicket(item, response.UserId);
                        if (localTicket == null || localTicket.UId == 0)
                        {
                            continue;
                        }
                        // Skips tickets already returned in this search by an earlier page, local
                        // or remote.
                        if (_seenTicketUids.Contains(localTicket.UId))
                        {
                            continue;
                        }

                        // The two out dictionaries map each converted item back to the server's
                        // item or package-item id.
                        var ticketItems = ConvertToLocalTicketItems(item, localTicket, out var sourceTicketItemIds, out var sourcePackageItemIds);
                        var ticketPayments = ConvertToLocalTicketPayments(item, localTicket);
                        // A ticket without any item, after skipping box-fee rows and adding any
                        // fee rows, is dropped entirely.
                        if (ticketItems == null || ticketItems.Count == 0)
                        {
                            continue;
                        }
                        // When no payment rows come back, one payment of the ticket's total with
                        // its pay method is synthesized so the view model always has at least one
                        // payment.
                        if (ticketPayments == null || ticketPayments.Count == 0)
                        {
                            ticketPayments = new List<TicketPayment>
                            {
                                new TicketPayment(UIdGenerator.CreateNew(), localTicket.UId, localTicket.PayMethod, localTicket.TotalAmount)
                            };
                        }

                        var ticketViewModel = new TicketViewModel3FromTicketQuery(
                            localTicket,
                            ticketItems,
                            ticketPayments,
                            sourceTicketItemIds,
                            sourcePackageItemIds);
                        // Only set when the server supplies a source category; the source filter
                        // below compares against this property.
                        if (item.ProductOrderInfo != null)
                        {
                            if (item.ProductOrderInfo.SourceCategory.HasValue)
                            {
                                ticketViewModel.OrderSourceCategory = item.ProductOrderInfo.SourceCategory.Value;
                            }
                        }
                        remoteTickets.Add(ticketViewModel);
                        // Recorded before the cashier and source filters run, so a UId seen here
                        // stays in the set even if that ticket is filtered out, and a local copy
                        // with the same UId is then also left out of later merges.
                        _seenTicketUids.Add(localTicket.UId);
                    }
                    catch (Exception ex)
                    {
                        // A failure in one item, such as a non-numeric attribute value, skips only
                        // that ticket and logs its identifiers.
                        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("ticketQuery/search skip invalid ticket, " + BuildTicketQueryErrorOrderInfo(item) + ": " + ex.ToString());
                    }
                }

                // Ticket type is left to the server through the request; cashier and source are
                // filtered again on the client.
                return FilterTicketsBySourceCategory(FilterTicketsByCashier(remoteTickets, _lastCashierUid), _lastSourceCategory);
            }
            catch (Exception ex)
            {
                // Any failure in building the request or calling the service yields an empty page
                // rather than propagating.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("ticketQuery/search exception: " + ex.ToString());
                return new List<TicketViewModel3>();
            }
        }

        /// <summary>
        /// Combines a page with local tickets first, then remote ones. A local ticket is kept only
        /// if it has a nonzero UId that is neither in this remote batch nor already returned in
        /// this search, and each kept UId is recorded.
        /// </summary>
        private List<TicketViewModel3> MergeTickets(IEnumerable<TicketViewModel3> offlineTickets, IEnumerable<TicketViewModel3> remoteTickets)
        {
            var dataSource = new List<TicketViewModel3>();
            // Nulls are removed from the remote list, but remote entries are otherwise appended as
            // they are, since FetchTicketsFromRemote has already deduplicated them.
            var remoteTicketList = remoteTickets == null ? new List<TicketViewModel3>() : remoteTickets.Where(o => o != null).ToList();
            var remoteTicketUIds = new HashSet<long>(remoteTicketList
                .Where(o => o.Ticket != null && o.Ticket.UId != 0)
                .Select(o => o.Ticket.UId));

            // Example: local UIds 11, 12, 13 and remote UIds 12, 20 give 11, 13, 12, 20, assuming
            // none was seen before.
            foreach (var ticket in offlineTickets ?? new List<TicketViewModel3>())
            {
                if (ticket != null &&
                    ticket.Ticket != null &&
                    ticket.Ticket.UId != 0 &&
                    !remoteTicketUIds.Contains(ticket.Ticket.UId) &&
                    !_seenTicketUids.Contains(ticket.Ticket.UId))
                {
                    dataSource.Add(ticket);
                    _seenTicketUids.Add(ticket.Ticket.UId);
                }
            }

            // Remote tickets are appended after the local ones.
            dataSource.AddRange(remoteTicketList);
            return dataSource;
        }

        /// <summary>
        /// Builds the identifying text used in the per-item error log; null-safe for both the item
        /// and its ticket.
        /// </summary>
        private static string BuildTicketQueryErrorOrderInfo(TicketQuerySearchItemModel item)
        {
            if (item == null || item.Ticket == null)
            {
                return "ticket is null";
            }

            return string.Format(
                "ticketSn={0}, ticketUid={1}, webOrderNo={2}",
                item.Ticket.Sn ?? string.Empty,
                item.Ticket.Uid,
                item.Ticket.WebOrderNo ?? string.Empty);
        }

        /// <summary>
        /// Applies the ticket-type filter to local results. Type 1 keeps reversed tickets, type 4
        /// keeps refunded tickets, and every other value keeps tickets that are neither reversed
        /// nor refunded and have no AbnormalState.
        /// </summary>
        private static IEnumerable<TicketViewModel3> FilterTicketsByType(IEnumerable<TicketViewModel3> tickets, int ticketType)
        {
            if (tickets == null)
            {
                return new List<TicketViewModel3>();
            }

            if (ticketType == 1)
            {
                return tickets.Where(o => o != null && o.Reversed).ToList();
            }
            if (ticketType == 4)
            {
                return tickets.Where(o => o != null && o.Refunded).ToList();
            }

            return tickets.Where(o => o != null && !o.Reversed && !o.Refunded && !o.Ticket.AbnormalState.HasValue).ToList();
        }

        /// <summary>
        /// With no category selected only null entries are removed; otherwise OrderSourceCategory
        /// must equal the selection.
        /// </summary>
        private static IEnumerable<TicketViewModel3> FilterTicketsBySourceCategory(IEnumerable<TicketViewModel3> tickets, int? sourceCategory)
        {
            if (tickets == null)
            {
                return new List<TicketViewModel3>();
            }
            if (!sourceCategory.HasValue)
            {
                return tickets.Where(o => o != null).ToList();
            }

            return tickets.Where(o => o != null && o.OrderSourceCategory == sourceCategory.Value).ToList();
        }

        /// <summary>
        /// A cashier uid of 0 or less means all cashiers, so the list is returned as it is, nulls
        /// included.
        /// </summary>
        private static IEnumerable<TicketViewModel3> FilterTicketsByCashier(IEnumerable<TicketViewModel3> tickets, long cashierUid)
        {
            if (tickets == null)
            {
                return new List<TicketViewModel3>();
            }
            if (cashierUid <= 0)
            {
                return tickets.ToList();
            }

            return tickets.Where(o => o != null && MatchCashier(o.Ticket, cashierUid)).ToList();
        }

        /// <summary>
        /// Matches by CashierId when it is positive; otherwise falls back to the SdkCashier's UId.
        /// A null ticket never matches.
        /// </summary>
        private static bool MatchCashier(Ticket ticket, long cashierUid)
        {
            if (ticket == null)
            {
                return false;
            }
            if (ticket.CashierId > 0)
            {
                return ticket.CashierId == cashierUid;
            }
            return ticket.SdkCashier != null && ticket.SdkCashier.UId == cashierUid;
        }

        /// <summary>
        /// Builds the cashier choice list: entry 0 means all cashiers, followed by repository
        /// cashiers sorted by name. A missing repository or null result leaves only the
        /// all-cashiers entry.
        /// </summary>
        private static IList<KeyValuePair<long, string>> CreateSearchCashiers()
        {
            var cashiers = new List<KeyValuePair<long, string>>();
            cashiers.Add(new KeyValuePair<long, string>(0, "全部收银员".Localize()));

            var repository = ObjectsContainer.GetObject<ICashierRepository>();
            var dbCashiers = repository == null ? new List<Cashier>() : repository.GetAllCashier() ?? new List<Cashier>();
            foreach (var cashier in dbCashiers.Where(o => o != null).OrderBy(o => o.Name))
            {
                cashiers.Add(new KeyValuePair<long, string>(cashier.UId, cashier.Name));
            }

            return cashiers;
        }

        /// <summary>
        /// Source choices whose keys are compared against OrderSourceCategory; the null key means
        /// no source filtering.
        /// </summary>
        private static IList<KeyValuePair<int?, string>> CreateSearchOrderSources()
        {
            return new List<KeyValuePair<int?, string>>
            {
                new KeyValuePair<int?, string>(null, "全部来源".Localize()),
                new KeyValuePair<int?, string>(1, "POS".Localize()),
                new KeyValuePair<int?, string>(2, "小程序".Localize()),
                new KeyValuePair<int?, string>(3, "美团".Localize()),
                new KeyValuePair<int?, string>(4, "饿了么".Localize()),
                new KeyValuePair<int?, string>(5, "京东到家".Localize()),
                new KeyValuePair<int?, string>(6, "抖音".Localize()),
                new KeyValuePair<int?, string>(7, "翱象".Localize())
            };
        }

        /// <summary>
        /// Maps the remote ticket header and its side blocks (cashier, fees, table, customer, sale
        /// guiders, coupons, discounts) onto a local Ticket. Returns null for a missing ticket or a
        /// zero Uid; missing numeric values become 0 and a missing DateTime becomes the current
        /// time.
        /// </summary>
        private static Ticket ConvertToLocalTicket(TicketQuerySearchItemModel item, long responseUserId)
        {
            if (item == null || item.Ticket == null)
            {
                return null;
            }

            var remoteTicket = item.Ticket;
            var localTicket = new Ticket();
            // The UId is required because callers deduplicate and link items and payments by it; a
            // zero Uid is logged and the ticket is dropped.
            if (remoteTicket.Uid == 0)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("ticketQuery/search: missing ticket.uid, ticketSn=" + (remoteTicket.Sn ?? string.Empty));
                return null;
            }

            localTicket.UId = remoteTicket.Uid;
            localTicket.UserId = remoteTicket.UserId;
            localTicket.DeliveryId = remoteTicket.TicketDeliveryTypeId ?? 0;
            localTicket.Sn = remoteTicket.Sn;
            localTicket.Datetime = remoteTicket.DateTime ?? DateTime.Now;
            localTicket.TotalAmount = remoteTicket.TotalAmount ?? 0;
            localTicket.TotalProfit = remoteTicket.TotalProfit ?? 0;
            localTicket.Discount = remoteTicket.Discount ?? 0;
            localTicket.PayMethod = remoteTicket.PayMethod;
            // Nullable booleans become 1 only when true; null and false both give 0.
            localTicket.Reversed = remoteTicket.Reversed == true ? 1 : 0;
            localTicket.Locked = remoteTicket.Locked == true ? 1 : 0;
            localTicket.Refund = remoteTicket.Refund ?? 0;
            localTicket.Rounding = remoteTicket.Rounding ?? 0;
            localTicket.WebOrderNO = remoteTicket.WebOrderNo;
            localTicket.TicketGroupUid = item.TicketGroupUid;
            localTicket.orderSource = item.ProductOrderInfo?.OrderSource;
            // Cashier id comes from the ticket's CashierUid, else the cashier block's Uid, else 0;
            // MatchCashier relies on this.
            localTicket.CashierId = remoteTicket.CashierUid ?? item.Cashier?.Uid ?? 0;
            // A full Cashier object is attached only for a positive uid, which is what
            // MatchCashier falls back to when CashierId is 0.
            if (item.Cashier != null && (item.Cashier.Uid ?? 0) > 0)
            {
                localTicket.SdkCashier = new Cashier
                {
                    UId = item.Cashier.Uid ?? 0,
                    UserId = item.Cashier.UserId ?? 0,
                    JobNumber = item.Cashier.JobNumber,
                    Name = item.Cashier.Name,
                    Password = item.Cashier.Password,
                    Tel = item.Cashier.Tel,
                    Enable = item.Cashier.Enable ?? 0
                };
            }
            // Marks the ticket as coming from the web API and as not yet sent.
            localTicket.IsWebApiFrom = 1;
            localTicket.SentState = 0;
            localTicket.TaxFee = item.TicketRemark?.TaxFee;
            localTicket.ServiceFee = item.TicketRemark?.ServiceFee;
            localTicket.ShippingFee = item.TicketRemark?.ShippingFee;
            localTicket.packageFee = item.TicketRemark?.PackageFee;
            localTicket.ExtraFee = item.TicketRemark?.ExtraFee;
            localTicket.shippingFeeSubsidy = item.TicketRemark?.ShippingFeeSubsidy ?? 0;
            // The meal-fee block is copied only when present, with missing numbers as 0.
            if (item?.TicketMealFee != null)
            {
                localTicket.TicketMealFee = new TicketAddRequestModel.TicketMealFee
                {
                    mealfee = item.TicketMealFee.MealFee ?? 0,
                    quantity = item.TicketMealFee.Quantity ?? 0,
                    totalMealFee = item.TicketMealFee.TotalMealFee ?? 0
                };
            }
            // The original cover charge prefers the meal-fee block's original total over the
            // remark's value.
            decimal? coverChargeOrign = item?.TicketMealFee?.OriginalTotalMealFee ?? item?.TicketRemark?.CoverChargeOrign;
            // The original-fee object is created only if at least one original value exists, so
            // its absence means the server sent none.
            if (item.TicketRemark?.TaxFeeOrign != null ||
                item.TicketRemark?.ServiceFeeOrign != null ||
                item.TicketRemark?.ShippingFeeOrign != null ||
                item.TicketRemark?.PackageFeeOrign != null ||
                item.TicketRemark?.BoxFeeOrign != null ||
                item.TicketRemark?.SurchargeOrign != null ||
                item.TicketRemark?.ExtraFeeOrign != null ||
                item.TicketRemark?.InvoiceAmountOrign != null ||
                item.TicketRemark?.CouponFeeOrign != null ||
                coverChargeOrign != null)
            {
                localTicket.ticketFeeOrign = new Ticket.TicketFeeOrign
                {
                    taxFeeOrign = item.TicketRemark?.TaxFeeOrign,
                    serviceFeeOrign = item.TicketRemark?.ServiceFeeOrign,
                    shippingFeeOrign = item.TicketRemark?.ShippingFeeOrign,
                    coverChargeOrign = coverChargeOrign,
                    packageFeeOrign = item.TicketRemark?.PackageFeeOrign,
                    boxFeeOrign = item.TicketRemark?.BoxFeeOrign,
                    surchargeOrign = item.TicketRemark?.SurchargeOrign,
                    extraFeeOrign = item.TicketRemark?.ExtraFeeOrign,
                    invoiceAmountOrign = item.TicketRemark?.InvoiceAmountOrign,
                    couponFeeOrign = item.TicketRemark?.CouponFeeOrign
                };
            }
            // The remark block's text wins over the ticket's own remark.
            localTicket.Remark = item.TicketRemark?.Remark ?? remoteTicket.Remark;

            // Table data is only mapped when the table block exists.
            if (item.TicketOnTable != null)
            {
                localTicket.TableUId = item.TicketOnTable.TableUid ?? 0;
                // A table uid of 0 puts the card number into LineUp; otherwise it goes into
                // TabletNO.
                if (localTicket.TableUId == 0)
                {
                    localTicket.LineUp = item.TicketOnTable.TableCardNo;
                }
                else
                {
                    localTicket.TabletNO = item.TicketOnTable.TableCardNo;
                }

                // Opening time comes from the table block, else from the first detail that has
                // one.
                if (item.TicketOnTable.OpeningTime.HasValue)
                {
                    localTicket.HangOrderTime = item.TicketOnTable.OpeningTime;
                }
                else if (item.TicketOnTable.Details != null && item.TicketOnTable.Details.Any(o => o != null && o.OpeningTime.HasValue))
                {
                    localTicket.HangOrderTime = item.TicketOnTable.Details.First(o => o != null && o.OpeningTime.HasValue).OpeningTime;
                }

                // Each detail becomes its area name plus, when TableNumber is present, a space and
                // its TableName; blank results are dropped and the rest joined with semicolons.
                // Example: details in areas "Hall" and "Patio" with names "T1" and "T5" give "Hall
                // T1;Patio T5".
                if (item.TicketOnTable.Details != null && item.TicketOnTable.Details.Any())
                {
                    var lineupDetails = item.TicketOnTable.Details
                        .Where(o => o != null)
                        .Select(o =>
                        {
                            string lineUp = string.Empty;
                            if (!string.IsNullOrEmpty(o.TableAreaName))
                            {
                                lineUp += o.TableAreaName;
                            }
                            if (!string.IsNullOrEmpty(o.TableNumber))
                            {
                                if (!string.IsNullOrEmpty(lineUp))
                                {
                                    lineUp += " ";
                                }
                                lineUp += o.TableName;
                            }
                            return lineUp;
                        })
                        .Where(o => !string.IsNullOrWhiteSpace(o))
                        .ToList();
                    // HangOrderDetail stays unset when no detail produced any text.
                    if (lineupDetails.Any())
                    {
                        localTicket.HangOrderDetail = new HangOrderDetail { LineUP_LorroDor = string.Join(";", lineupDetails) };
                    }
                }
            }

            // Missing spend details give 0 people.
            localTicket.Peoples = item.SpendDetails?.PeopleNum ?? 0;
            // Customer data is only applied for a positive uid; the customer is stored on the
            // ticket as JSON.
            if (item.Customer != null && item.Customer.Uid > 0)
            {
                localTicket.CustomerNumber = item.Customer.Number;
                localTicket.CustomerTel = item.Customer.Tel;
                var customer = new Customer
                {
                    UId = item.Customer.Uid.Value,
                    Number = item.Customer.Number,
                    Name = item.Customer.Name,
                    Tel = item.Customer.Tel,
                    Money = item.Customer.Money ?? 0
                };
                localTicket.Customer = customer.ToJson();
                localTicket.CustomerNumber = customer.Number;
            }

            // Ticket-level guiders are assigned only for a non-empty list; the converter may still
            // return null if no entry has a uid.
            if (item.SaleGuiderList != null && item.SaleGuiderList.Any())
            {
                localTicket.saleGuiderList = ConvertToLocalSaleGuiders(item.SaleGuiderList);
            }

            // Totals are summed across coupons with missing amounts counted as 0. Example: coupons
            // of 50 and 30 give a cashCouponTotalAmount of 80.
            if (item.CashCouponPayItemList != null && item.CashCouponPayItemList.Any())
            {
                var cashCouponPaySummary = new Ticket.CashCouponPaySummary();
                cashCouponPaySummary.cashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
                foreach (var cashCoupon in item.CashCouponPayItemList)
                {
                    cashCouponPaySummary.cashCouponTotalAmount += cashCoupon.CashCouponAmount ?? 0;
                    cashCouponPaySummary.cashCouponUseTotalAmount += cashCoupon.CashCouponUseAmount ?? 0;
                    cashCouponPaySummary.cashCouponUnUseTotalAmount += cashCoupon.CashCouponUnUseAmount ?? 0;
                    cashCouponPaySummary.cashCouponPayItems.Add(new TicketAddRequestModel.TicketCashCouponPayItem
                    {
                        cashCouponAmount = cashCoupon.CashCouponAmount ?? 0,
                        cashCouponUseAmount = cashCoupon.CashCouponUseAmount ?? 0,
                        cashCouponUnUseAmount = cashCoupon.CashCouponUnUseAmount ?? 0,
                        cashCouponName = cashCoupon.CashCouponName,
                        cashCouponCode = cashCoupon.CashCouponCode,
                        cashCouponGroupName = cashCoupon.CashCouponGroupName,
                        cashCouponCodeSellPrice = cashCoupon.CashCouponCodeSellPrice ?? 0
                    });
                }
                localTicket.cashCouponPaySummary = cashCouponPaySummary;
            }

            // Discount details are copied field by field when any are present.
            if (item.DiscountDetailList != null && item.DiscountDetailList.Any())
            {
                localTicket.discountDetails = item.DiscountDetailList.Select(o => new Ticket.TicketDiscountDetail
                {
                    activityName = o.ActivityName,
                    activityType = o.ActivityType,
                    promotionRuleUserId = o.PromotionRuleUserId,
                    promotionRuleUid = o.PromotionRuleUid,
                    discountTimes = o.DiscountTimes,
                    discountTotalAmount = o.DiscountTotalAmount,
                    activityPartOriginalTotalAmount = o.ActivityPartOriginalTotalAmount
                }).ToList();
            }

            return localTicket;
        }

        /// <summary>
        /// Builds the local items from the remote item list, then the package items, then
        /// synthesized service-fee and cover-charge rows. ID numbers the rows 1, 2, 3 across all
        /// four sources; only regular and package items are recorded in the out dictionaries.
        /// </summary>
        private static List<TicketItem> ConvertToLocalTicketItems(TicketQuerySearchItemModel item, Ticket ticket, out Dictionary<TicketItem, long> sourceTicketItemIds, out Dictionary<TicketItem, long> sourcePackageItemIds)
        {
            var ticketItems = new List<TicketItem>();
            sourceTicketItemIds = new Dictionary<TicketItem, long>();
            sourcePackageItemIds = new Dictionary<TicketItem, long>();
            // A ticket without a UId yields no items, and the caller then drops the ticket.
            if (ticket == null || ticket.UId == 0)
            {
                return ticketItems;
            }

            if (item?.TicketItemList != null && item.TicketItemList.Any())
            {
                foreach (var ticketItemPackage in item.TicketItemList)
                {
                    var remoteItem = ticketItemPackage?.TicketItem;
                    // Null rows and zero-priced box-fee rows are skipped.
                    if (remoteItem == null || IsPackageFeeCompatibilityItem(remoteItem, item.TicketPackageItemList))
                    {
                        continue;
                    }

                    var localItem = new TicketItem();
                    localItem.TicketUId = ticket.UId;
                    localItem.UserId = remoteItem.UserId ?? ticket.UserId;
                    localItem.ProductUId = remoteItem.ProductUid ?? ticketItemPackage?.Product?.Uid ?? 0;
                    // Regular items keep the server's uid, or 0 if missing, while package and fee
                    // rows below get new generated UIds.
                    localItem.UId = remoteItem.Uid ?? 0;
                    localItem.ID = ticketItems.Count + 1;
                    localItem.Name = remoteItem.Name ?? ticketItemPackage?.Product?.Name;
                    localItem.Barcode = ticketItemPackage?.Product?.Barcode;
                    localItem.BuyPrice = remoteItem.BuyPrice ?? 0;
                    localItem.SellPrice = remoteItem.SellPrice ?? 0;
                    localItem.CustomerPrice = remoteItem.CustomerPrice;
                    localItem.Quantity = remoteItem.Quantity ?? 0;
                    // Original money is price times quantity; example: price 12.5 and quantity 2
                    // give 25.
                    localItem.TotalOriginalMoney = localItem.SellPrice * localItem.Quantity;
                    localItem.CustomerDiscount = remoteItem.CustomerDiscount ?? 0;
                    localItem.IsCustomerDiscount = remoteItem.IsCustomerDiscount ?? 0;
                    localItem.Datetime = remoteItem.DateTime ?? ticket.Datetime;
                    localItem.TotalAmount = remoteItem.TotalAmount ?? 0;
                    localItem.TotalProfit = remoteItem.TotalProfit ?? 0;
                    localItem.PromotionRuleUId = remoteItem.PromotionRuleUid ?? 0;
                    localItem.Remark = ticketItemPackage?.TicketItemRemark?.Remark;
                    // A missing discount defaults to 100, the same default used for package items
                    // and for fee rows without an original price.
                    localItem.Discount = remoteItem.Discount ?? 100;
                    localItem.auxiliaryUnitQuantity = remoteItem.AuxiliaryUnitQuantity;
                    localItem.saleGuiderList = ConvertToLocalSaleGuiders(ticketItemPackage?.SaleGuiderList);
                    // Takes the serial number from the first log entry whose product uid matches
                    // this item's ProductUId.
                    localItem.productSn = ticketItemPackage.ProductSnLogList?.Where(o => o.productUid == localItem.ProductUId).FirstOrDefault()?.sn;
                    var nextConsumptionReminder = ticketItemPackage?.TicketItemNextConsumptionReminders?.FirstOrDefault();
                    if (nextConsumptionReminder != null && nextConsumptionReminder.NextConsumptionTime != null)
                    {
                        localItem.ticketItemNextConsumptionReminder = new TicketNextConsumptionReminder
                        {
                            nextconsumptiontime = nextConsumptionReminder.NextConsumptionTime.Value,
                            petName = nextConsumptionReminder.PetName,
                            remark = nextConsumptionReminder.Remark,
                            remindType = nextConsumptionReminder.RemindType ?? 0,
                            productBarcode = nextConsumptionReminder.ProductBarcode
                        };
                    }
                    // Attributes are serialized to JSON only if at least one non-null entry
                    // exists; the original value is parsed with Convert.ToDecimal, so a
                    // non-numeric value throws and the caller drops the whole ticket.
                    if (ticketItemPackage?.AttributeList != null && ticketItemPackage.AttributeList.Any())
                    {
                        var productAttributes = new List<ProductAttribute>();
                        foreach (var attribute in ticketItemPackage.AttributeList)
                        {
                            if (attribute != null)
                            {
                                productAttributes.Add(new ProductAttribute
                                {
                                    attributeGroup = attribute.AttributeGroup,
                                    attributeName = attribute.AttributeName,
                                    attributeValue = attribute.AttributeValue,
                                    attributeOriginalValue = string.IsNullOrEmpty(attribute.OrignAttributeValue)
                                        ? null
                                        : (decimal?)Convert.ToDecimal(attribute.OrignAttributeValue),
                                    productAttributeUid = attribute.ProductAttributeUid ?? 0,
                                    quantity = attribute.Quantity,
                                    fixedPrice = 1
                                });
                            }
                        }
                        if (productAttributes.Count > 0)
                        {
                            localItem.ProductAttribute = productAttributes.ToJson();
                        }
                    }
                    if (!string.IsNullOrEmpty(ticketItemPackage?.Product?.Attribute6))
                    {
                        localItem.Specification = ticketItemPackage.Product.Attribute6;
                    }
                    // Real price is the unit price actually paid, rounded to 3 decimals; example:
                    // total 10 over quantity 3 gives 3.333. A zero or negative quantity leaves it
                    // unset.
                    if (localItem.Quantity > 0)
                    {
                        localItem.RealPrice = Math.Round(localItem.TotalAmount / localItem.Quantity, 3);
                    }
                    ticketItems.Add(localItem);
                    // Keys are the TicketItem instances themselves, mapping each to the server's
                    // item id, or 0 when missing.
                    sourceTicketItemIds[localItem] = remoteItem.Id ?? 0;
                }
            }

            // Package items are converted after the regular items, so their IDs continue the same
            // numbering.
            if (item?.TicketPackageItemList != null && item.TicketPackageItemList.Any())
            {
                foreach (var package in item.TicketPackageItemList)
                {
                    if (package == null)
                    {
                        continue;
                    }

                    // The local product is looked up only for a positive uid, and only to fill the
                    // name fallback, barcode and specification.
                    var product = package.ProductUid > 0
                        ? ObjectsContainer.GetObject<IProductRepository>()?.GetProductByUId(package.ProductUid.Value)
                        : null;
                    var localItem = new TicketItem();
                    localItem.TicketUId = ticket.UId;
                    localItem.UserId = ticket.UserId;
                    localItem.ProductUId = package.ProductUid ?? 0;
                    localItem.UId = UIdGenerator.CreateNew();
                    localItem.ID = ticketItems.Count + 1;
                    localItem.Name = package.Name ?? product?.name;
                    localItem.Barcode = product?.barcode;
                    localItem.BuyPrice = package.BuyPrice ?? 0;
                    localItem.SellPrice = package.SellPrice ?? 0;
                    localItem.CustomerPrice = package.CustomerPrice;
                    localItem.Quantity = package.Quantity ?? 0;
                    localItem.Discount = package.Discount ?? 100;
                    localItem.CustomerDiscount = package.CustomerDiscount ?? 0;
                    localItem.IsCustomerDiscount = package.IsCustomerDiscount ?? 0;
                    localItem.Datetime = ticket.Datetime;
                    localItem.TotalAmount = package.TotalAmount ?? 0;
                    localItem.TotalProfit = package.TotalProfit ?? 0;
                    // Original money prefers the server's sell amount and falls back to price
                    // times quantity.
                    localItem.TotalOriginalMoney = package.SellAmount ?? localItem.SellPrice * localItem.Quantity;
                    if (localItem.Quantity > 0)
                    {
                        localItem.RealPrice = Math.Round(localItem.TotalAmount / localItem.Quantity, 3);
                    }
                    if (product != null && !string.IsNullOrEmpty(product.attribute6))
                    {
                        localItem.Specification = product.attribute6;
                    }
                    ticketItems.Add(localItem);
                    // Package rows are mapped to the package item's id, or 0 when missing.
                    sourcePackageItemIds[localItem] = package.Id ?? 0;
                }
            }

            // A positive service fee adds one synthetic row built from the service-fee product.
            if ((ticket.ServiceFee ?? 0) > 0)
            {
                var serviceFeeProduct = Product.BuildServiceFee(ticket.ServiceFee.GetValueOrDefault());
                // Original fee comes from the remark, else the built product's sell price.
                var serviceFeeOrign = item?.TicketRemark?.ServiceFeeOrign ?? serviceFeeProduct.sellPrice;
                decimal discount = 100;
                // Discount is the charged fee as a percentage of the original. Example: fee 9
                // against an original 10 gives 90; an original of 0 keeps 100.
                if (serviceFeeOrign != 0)
                {
                    discount = ticket.ServiceFee.GetValueOrDefault() / serviceFeeOrign * 100;
                }
                var localItem = new TicketItem();
                localItem.UId = UIdGenerator.CreateNew();
                localItem.TicketUId = ticket.UId;
                localItem.UserId = ticket.UserId;
                localItem.BuyPrice = serviceFeeProduct.buyPrice;
                localItem.Discount = discount;
                localItem.Name = serviceFeeProduct.name;
                localItem.ProductUId = serviceFeeProduct.uId;
                localItem.Barcode = serviceFeeProduct.barcode;
                localItem.Quantity = 1;
                localItem.SellPrice = serviceFeeOrign;
                localItem.RealPrice = serviceFeeProduct.sellPrice;
                localItem.TotalAmount = ticket.ServiceFee ?? 0;
                localItem.TotalOriginalMoney = serviceFeeOrign;
                localItem.Datetime = ticket.Datetime;
                ticketItems.Add(localItem);
            }

            var mealFee = item?.TicketMealFee;
            // The charged cover charge prefers the meal-fee block's total, then the remark's cover
            // charge; a total of 0 or less adds no row.
            decimal coverCharge = mealFee?.TotalMealFee ?? item?.TicketRemark?.CoverCharge ?? 0;
            if (coverCharge > 0)
            {
                decimal discount = 100;
                long tableAreaUid = item.TicketOnTable?.TableAreaUid ?? 0;
                // A missing or non-positive quantity becomes 1 so the divisions below stay
                // defined.
                decimal mealQuantity = mealFee?.Quantity ?? 1;
                if (mealQuantity <= 0)
                {
                    mealQuantity = 1;
                }
                // The seat product is built from the per-unit meal fee, or the cover charge
                // divided by quantity, together with the table area uid.
                var seatProduct = Product.BuildSeatFee(mealFee?.MealFee ?? coverCharge / mealQuantity, tableAreaUid);
                // The original total prefers the meal-fee block, then the remark; a missing or
                // non-positive value falls back to the seat product's sell price times the
                // quantity.
                decimal? coverChargeOrigin = mealFee?.OriginalTotalMealFee ?? item?.TicketRemark?.CoverChargeOrign;
                if (coverChargeOrigin == null || coverChargeOrigin <= 0)
                {
                    coverChargeOrigin = seatProduct.sellPrice * mealQuantity;
                }
                // Example: charge 20, quantity 4 and original 24 give a discount of 20 / 24 * 100,
                // about 83.33, and a SellPrice of 24 / 4 = 6.
                if (coverChargeOrigin != 0)
                {
                    discount = coverCharge / coverChargeOrigin.Value * 100;
                }
                var localItem = new TicketItem();
                localItem.UId = UIdGenerator.CreateNew();
                localItem.TicketUId = ticket.UId;
                localItem.UserId = ticket.UserId;
                localItem.BuyPrice = seatProduct.buyPrice;
                localItem.Discount = discount;
                localItem.Name = string.IsNullOrEmpty(seatProduct.name) ? "餐位费".Localize() : seatProduct.name;
                localItem.ProductUId = seatProduct.uId;
                localItem.Barcode = seatProduct.barcode;
                localItem.Quantity = mealQuantity;
                localItem.SellPrice = coverChargeOrigin.Value / mealQuantity;
                localItem.RealPrice = seatProduct.sellPrice;
                localItem.TotalAmount = coverCharge;
                localItem.TotalOriginalMoney = coverChargeOrigin.Value;
                localItem.Datetime = ticket.Datetime;
                ticketItems.Add(localItem);
            }

            return ticketItems;
        }

        /// <summary>
        /// Identifies a box-fee row that is skipped when package items are present: its name equals
        /// a fixed name ignoring case, and both sell price and total are zero or missing.
        /// </summary>
        private static bool IsPackageFeeCompatibilityItem(TicketQuerySearchTicketItemModel item, IEnumerable<TicketQuerySearchTicketPackageItemModel> packageItems)
        {
            if (item == null || packageItems == null || !packageItems.Any())
            {
                return false;
            }

            if (string.Equals(item.Name, "打包盒收费", StringComparison.InvariantCultureIgnoreCase))
            {
                if (item.SellPrice.GetValueOrDefault() == 0)
                {
                    return item.TotalAmount.GetValueOrDefault() == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts guiders, dropping nulls and entries whose uid is missing or 0; returns null
        /// rather than an empty list when nothing remains.
        /// </summary>
        private static List<SaleGuider> ConvertToLocalSaleGuiders(List<TicketQuerySearchSaleGuiderModel> saleGuiderList)
        {
            if (saleGuiderList == null || !saleGuiderList.Any())
            {
                return null;
            }

            List<SaleGuider> guiders = saleGuiderList
                .Where(o => o != null && (o.Uid ?? 0) != 0)
                .Select(o => new SaleGuider
                {
                    GuiderUid = o.Uid ?? 0,
                    GuiderName = o.Name,
                    GuiderJobNumber = o.jobNumber,
                    AppendMode = o.appendMode,
                    GuiderType = o.saleGuiderType
                }).ToList();

            if (!guiders.Any())
            {
                return null;
            }

            return guiders;
        }

        /// <summary>
        /// Converts each non-null payment with a new UId and, as a side effect, sets the ticket's
        /// ChangeMoney to the sum of change amounts. An empty or missing list leaves ChangeMoney
        /// untouched and returns no payments, which makes the caller synthesize one.
        /// </summary>
        private static List<TicketPayment> ConvertToLocalTicketPayments(TicketQuerySearchItemModel item, Ticket ticket)
        {
            var ticketPayments = new List<TicketPayment>();
            if (ticket == null || ticket.UId == 0)
            {
                return ticketPayments;
            }

            if (item?.PaymentList != null && item.PaymentList.Any())
            {
                decimal changeMoney = 0;
                foreach (var payment in item.PaymentList)
                {
                    if (payment == null)
                    {
                        continue;
                    }

                    // The trailing 0 is passed as the last constructor argument, so the payment
                    // carries no value there from the server.
                    var ticketPayment = new TicketPayment(
                        UIdGenerator.CreateNew(),
                        ticket.UId,
                        payment.PayMethod,
                        payment.PayMethodCode,
                        payment.Amount,
                        0);
                    ticketPayment.PayMethodName = payment.PayShowName;
                    ticketPayment.BusiAmount = payment.ReceiptAmount;
                    ticketPayment.BusiReceivedAmount = payment.CustomerCashAmount;
                    // PaymentId is set only when the server's text parses as a long; otherwise it
                    // keeps the constructor's value.
                    long paymentId;
                    if (long.TryParse(payment.PaymentId, out paymentId))
                    {
                        ticketPayment.PaymentId = paymentId;
                    }
                    // Cash and change are applied only when either is given. Example: two payments
                    // with change 20 and 5 give a ChangeMoney of 25.
                    if (payment.CustomerCashAmount != null || payment.CustomerChangeAmount != null)
                    {
                        changeMoney += payment.CustomerChangeAmount ?? 0;
                        ticketPayment.SetCustomerCashAmount(payment.CustomerCashAmount, payment.CustomerChangeAmount ?? 0);
                    }
                    ticketPayments.Add(ticketPayment);
                }
                ticket.ChangeMoney = changeMoney;
            }

            return ticketPayments;
        }

        /// <summary>
        /// Trims the keyword and, only when it is empty, may fill it from a card reader: keyword
        /// type 2 resolves a read card to a customer number, and type 3 to a prepaid card number.
        /// Any other case returns the trimmed text.
        /// </summary>
        private string PreprocessKeyword(string keyword, SearchKeywordType searchKeywordType)
        {
            keyword = keyword?.Trim() ?? string.Empty;
            if (searchKeywordType == null)
            {
                return keyword;
            }

            // Type 2 accepts the read card only if it contains two zeros, sixteen digits and two
            // zeros; the pattern is not anchored, so it may appear anywhere in the string.
            if (searchKeywordType.Index == 2 && string.IsNullOrEmpty(keyword))
            {
                string cardNumber = string.Empty;
                if (ReadCardNumber(out cardNumber) && Regex.IsMatch(cardNumber, "00[0-9]{16}00"))
                {
                    Customer customer = new Customer();
                    // The card number is converted with ToDBC before the customer lookup by
                    // number.
                    cardNumber = PosTouch.StringHelper.ToDBC(cardNumber);
                    PosTouch.CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, cardNumber, out customer);
                    if (customer != null)
                    {
                        // A failed lookup keeps the empty keyword.
                        keyword = customer.Number;
                    }
                }
            }
            else if (searchKeywordType.Index == 3 && string.IsNullOrEmpty(keyword))
            {
                // Type 3 takes whatever card number the reader returns and replaces it with the
                // card number of the prepaid card found.
                string cardNumber = string.Empty;
                if (ReadCardNumber(out cardNumber))
                {
                    string error = "";
                    var result = PosTouch.PrepaidCardManager.QueryPrepaidCard(cardNumber, out error);
                    if (result != null)
                    {
                        keyword = result.cardNumber;
                    }
                }
            }

            return keyword;
        }

        /// <summary>
        /// Offers the two scopes and picks the starting one from a system setting; this sets
        /// TicketDeviceScope without authorization, which happens later in
        /// TryAuthorizeSelectedTicketDeviceScope.
        /// </summary>
        private void InitSearchTicketDeviceScopes()
        {
            SearchTicketDeviceScopes = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(LocalDeviceScope, "本机".Localize()),
                new KeyValuePair<int, string>(AllStoreDeviceScope, "全店".Localize())
            };
            TicketDeviceScope = GetDefaultTicketDeviceScope();
        }

        /// <summary>
        /// Whole-store scope is the default when the ShowQueryCompanyCompletedTicket setting equals
        /// "1"; the third argument passed is "1" when PosClientContext.IsChineseFood is set and "0"
        /// otherwise.
        /// </summary>
        private static int GetDefaultTicketDeviceScope()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var consumptionPreposition = PosClientContext.IsChineseFood ? "1" : "0";
            return systemSettingRepository.EqualsValue(SystemSettingKey.ShowQueryCompanyCompletedTicket, "1", consumptionPreposition)
                ? AllStoreDeviceScope
                : LocalDeviceScope;
        }

        /// <summary>
        /// Asks for a cashier-manager authorization for the whole-store ticket-search permission by
        /// raising the request event and reading IsSuccessed afterwards; any exception is logged
        /// and counts as refused.
        /// </summary>
        private bool AuthorizeSearchAllStoreTicket()
        {
            try
            {
                RequestCashierManagerEventArgs arg = new RequestCashierManagerEventArgs
                {
                    CashierAuthVerify = new CashierAuthVerify(SystemUser.PETICKETQUERYSEARCHTICKET, false, 1L),
                    EnableUseCashierManagerAuth = true
                };
                new RequestCashierManagerEvent().RaiseEvent(arg);
                return arg.IsSuccessed;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("ticketQuery/search auth exception: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Scopes the remote search to this device: the device id is sent only for local scope, and
        /// whole-store scope sends an empty value. Reads the scope captured at search time.
        /// </summary>
        private string GetClientDeviceSN()
        {
            if (_lastTicketDeviceScope != LocalDeviceScope)
            {
                return string.Empty;
            }

            return PosClientContext.DeviceId ?? string.Empty;
        }

        /// <summary>
        /// Reads a card only when the card-reader type setting equals "1"; returns true only for a
        /// non-empty number. The seed returned by the reader is not used.
        /// </summary>
        private bool ReadCardNumber(out string cardNumber)
        {
            cardNumber = string.Empty;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (!systemSettingRepository.EqualsValue(SystemSettingKey.POSCardReaderType, "1", ""))
            {
                return false;
            }

            string seed = string.Empty;
            var localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
            cardNumber = localDeviceServices.ReadCardNumber(out seed);
            return !string.IsNullOrEmpty(cardNumber);
        }

        /// <summary>
        /// The API date text uses year-month-day and a 24-hour time to the second, with no
        /// time-zone part.
        /// </summary>
        private static string FormatApiDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
