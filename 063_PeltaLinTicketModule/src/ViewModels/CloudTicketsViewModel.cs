/*
 * Searches tickets on the server page by page and turns each returned record into a
 * TicketViewModel3. Search stores the keyword, date range and keyword type and resets the paging
 * token. FetchMoreSearchedDataCore then repeats the same query with the token the previous page
 * returned. Both go through FetchTicketsFromCloud, which stops early when paging is finished or a
 * system setting disables the lookup, drops invalid records and maps the rest onto tickets.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 云端单据搜索器
    /// </summary>
    class CloudTicketsViewModel : TicketSelectorViewModel
    {
        /// <summary>
        /// Paging token handed back by the ticket service. Null means the next request is a first
        /// page, and a token with an empty parameterValue means there are no further pages.
        /// </summary>
        private PostBackParameter _currentPostBackParameter;

        /// <summary>
        /// Criteria of the last Search, replayed by FetchMoreSearchedDataCore so that later pages
        /// match the first.
        /// </summary>
        private string _lastSearchKeyword;
        private DateTime _lastSearchStartDateTime;
        private DateTime _lastSearchEndDateTime;
        private SearchKeywordType _lastSearchKeywordType;

        public CloudTicketsViewModel()
        {
            // Index is sent to the service as searchIndex. The first entry, index 0, is also the
            // value sent when no keyword type is given.
            SearchKeywordTypes.Add(new SearchKeywordType() { Index = 0, Name = LocalizeExtensions.Localize("所有字段") });
            SearchKeywordTypes.Add(new SearchKeywordType() { Index = 1, Name = LocalizeExtensions.Localize("按桌号"), Description = LocalizeExtensions.Localize("桌号") });
            SearchKeywordTypes.Add(new SearchKeywordType() { Index = 2, Name = LocalizeExtensions.Localize("按金额"), Description = LocalizeExtensions.Localize("金额") });
    
            CurrentSearchKeywordType = SearchKeywordTypes.FirstOrDefault();

            // After a search completes, the first ticket of the result is selected.
            SearchCommand = new ActionCommand(() =>
            {
                SearchAsync(() =>
                {
                    Tickets.FirstOrDefault()?.Select();
                });
            });
        }


        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, 
            DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, 
            SearchTicketDateMode dateMode)
        {
            // Reset before fetching so the query starts from the first page instead of continuing
            // a previous search.
            _currentPostBackParameter = null;

            _lastSearchKeyword = keyword;
            _lastSearchStartDateTime = startDateTime;
            _lastSearchEndDateTime = endDateTime;
            _lastSearchKeywordType = searchKeywordType;
          
            return FetchTicketsFromCloud(keyword, startDateTime, endDateTime, searchKeywordType, ref _currentPostBackParameter);
        }

        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            return FetchTicketsFromCloud(_lastSearchKeyword, _lastSearchStartDateTime, _lastSearchEndDateTime, _lastSearchKeywordType, ref _currentPostBackParameter);
        }

        private IEnumerable<TicketViewModel3> FetchTicketsFromCloud(string searchKeyword, DateTime startDateTime, DateTime endDateTime, 
            SearchKeywordType searchKeywordType, ref PostBackParameter postBackParameter)
        {
            // A null keyword is sent as an empty string, and the keyword is trimmed before it goes
            // into the request.
            searchKeyword = searchKeyword ?? string.Empty;
            var ticketViewModels = new List<TicketViewModel3>();
            // Example: once a page returns a token whose parameterValue is empty, the next fetch
            // returns an empty list without calling the service.
            if (postBackParameter != null && string.IsNullOrEmpty(postBackParameter.parameterValue))
                return ticketViewModels;

            // When this setting equals "1", no server search is made and an empty list comes back.
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.DisableBackSearchSellBill, "1", ""))
            {
                return ticketViewModels;
            }


            var ticketService = ObjectsContainer.GetObject<ITicketServices>();
            var queryTicketPagesRequestModel = new Domain.Objects.Tickets.QueryTicketPagesRequestModel
            {
                searchStr = searchKeyword.Trim(),
                startTime = startDateTime,
                endTime = endDateTime,
                postBackParameter = postBackParameter,
                orderByDesc = (int)OrderByReservationTimeEnum.descending_order,
                searchIndex = searchKeywordType?.Index ?? 0,
                needTicketOnTableOpeningTime = (int)YesOrNoEnum.Yes
            };
            // The service writes the token for the next page into postBackParameter. Through ref
            // this updates _currentPostBackParameter, which the next fetch uses.
            var ticketPages = ticketService.QueryTicketPages(queryTicketPagesRequestModel, out postBackParameter);
            if (ticketPages != null && ticketPages.Any())
            {
                var tickets = new List<Domain.Objects.Ticket>();

                foreach (var item in ticketPages)
                {
                    // Records flagged invalid are skipped, so a page can yield fewer tickets than
                    // the service returned.
                    if (item.invalid == (int)YesOrNoEnum.Yes) continue;
                    var ticket = new Domain.Objects.Ticket();
                    ticket.UId = item.uid;
                    ticket.CashierId = item.cashierUid;
                    ticket.Datetime = item.datetime;
                    ticket.Discount = item.discount;
                    ticket.SdkCashier = item.cashier;
                    ticket.Sn = item.sn;
                    ticket.TotalAmount = item.totalAmount;
                    ticket.TakeMoney = item.totalAmount;
                    ticket.TotalProfit = item.totalProfit;
                    // Missing table data leaves the table number null and TableUId at 0. Missing
                    // spend details leave Peoples at 0.
                    ticket.TabletNO = item.ticketOnTable?.tableCardNo;
                    ticket.TableUId = item.ticketOnTable?.tableUid ?? 0;
                    ticket.Peoples = item.ticketSpendDetail?.peopleNum ?? 0;
                    ticket.ServiceFee = item.serviceFee;
                    ticket.TicketMealFee = item.ticketMealFee;
                    // Only the ticket type SELL_RETURN marks the ticket as a refund; other types
                    // leave Refund unset.
                    if (item.ticketType == "SELL_RETURN")
                    {
                        ticket.Refund = (int)YesOrNoEnum.Yes;
                    }
                    // For a sale tied to a table opening, the opening time becomes the hang time
                    // and the ticket time is replaced by the finish time. When the finish time is
                    // missing, the ticket time is kept.
                    if (item.ticketOnTableOpeningTime != null)
                    {
                        ticket.HangOrderTime = item.ticketOnTableOpeningTime.openingTime;
                        ticket.Datetime = item.ticketOnTableOpeningTime.finishedTime ?? ticket.Datetime;
                    }
                    tickets.Add(ticket);
                }
                // Tickets become view models after the loop, in the order the service returned
                // them.
                tickets.ForEach(o => ticketViewModels.Add(new TicketViewModel3(o)));
            }
            return ticketViewModels;
        }
    }
}
