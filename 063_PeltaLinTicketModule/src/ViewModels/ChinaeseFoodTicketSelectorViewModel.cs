/*
 * Combines a local history selector and a cloud selector behind one search interface. A search
 * with an empty keyword goes to the local selector, and any other keyword goes to the cloud
 * selector with the chosen keyword type. Whichever selector returned tickets is remembered, so
 * requests for more pages are forwarded to it. The keyword types offered are copied from the cloud
 * selector.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.TicketModule.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    ///餐饮单据搜索选择器，本地 + 云端
    /// </summary>
    class ChinaeseFoodTicketSelectorViewModel : TicketSelectorViewModel
    {
        /// <summary>
        /// 云端单据选择器
        /// </summary>
        private CloudTicketsViewModel _cloudTicketSelector;
        /// <summary>
        /// 本地单据选择器
        /// </summary>
        private LocalHistoricalTicketsViewModel3 _localTicketSelector;
        /// <summary>
        /// 当前激活的单据选择器
        /// </summary>
        private TicketSelectorViewModel _currentActivateSelector;

        public ChinaeseFoodTicketSelectorViewModel()
        {
            _cloudTicketSelector = new CloudTicketsViewModel();
            _localTicketSelector = new LocalHistoricalTicketsViewModel3(false);

            // Copied once at construction, so later changes to the cloud selector's list do not
            // show up here.
            if(_cloudTicketSelector.SearchKeywordTypes != null && _cloudTicketSelector.SearchKeywordTypes.Any())
            {
                SearchKeywordTypes.AddRange(_cloudTicketSelector.SearchKeywordTypes);
            }
        }

        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, SearchTicketDateMode dateMode)
        {
            // Cleared first so that a search finding nothing leaves no active selector.
            // FetchMoreSearchedDataCore then yields an empty list instead of paging a stale
            // earlier search.
            _currentActivateSelector = null;
            if (string.IsNullOrEmpty(keyword))
            {
                // The keyword type is passed as null on the local path, and a null result is
                // turned into an empty list.
                var localTickets = _localTicketSelector.Search(ref keyword, ticketUserId, startDateTime, endDateTime, null, dateMode) ?? new List<TicketViewModel3>();
                if(localTickets != null && localTickets.Any())
                {
                    _currentActivateSelector = _localTicketSelector;
                }
                return localTickets;
            }
            else
            {
                // Any change the cloud selector makes to keyword flows back to the caller through
                // ref.
                var cloudTickets = _cloudTicketSelector.Search(ref keyword, ticketUserId, startDateTime, endDateTime, searchKeywordType, dateMode);
                if (cloudTickets != null && cloudTickets.Any())
                {
                    _currentActivateSelector = _cloudTicketSelector;
                }
                return cloudTickets;
            }
            
        }

        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            // Example: a keyword search that returned 10 cloud tickets makes this call page the
            // cloud. An empty local search leaves no active selector, and this returns an empty
            // list.
            return _currentActivateSelector?.FetchMoreSearchedDataCore() ?? new List<TicketViewModel3>();
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // Runs the first search on load when the command allows it, then selects the first
            // ticket found.
            if (SearchCommand.CanExecute(null))
            {
                SearchAsync(() =>
                {
                    Tickets.FirstOrDefault()?.Select();
                });
            }
        }
    }
}
