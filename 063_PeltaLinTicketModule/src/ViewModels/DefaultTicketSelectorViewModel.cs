/*
 * Searches tickets in the local database through a wrapped LocalHistoricalTicketsViewModel3. When
 * that search finds nothing for a default-type keyword, it looks the keyword up in the cloud as a
 * ticket serial number. A cloud hit is converted to a local Ticket, saved locally together with
 * its refund tickets, and returned as the only result. Paging and keyword types come from the
 * wrapped selector, so its Index values drive both the local query and the cloud check.
 */
using PeltaLin.TicketModule.Models;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.UIKit;
using PeltaLin.Core;
using System.Windows;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 默认订单选择界面的选择 ViewModel
    /// </summary>
    internal class DefaultTicketSelectorViewModel : TicketSelectorViewModel
    {
        // 搜索窗口连接本地内存中的订单，进行搜索
        private LocalHistoricalTicketsViewModel3 _localTicketSelector;

        // 基础服务
        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
        private ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public DefaultTicketSelectorViewModel()
        {
            // false means the wrapped selector searches all local tickets, not only offline ones.
            // Its keyword types and current type are copied so that the type handed to Search
            // carries the Index values the local switch expects.
            _localTicketSelector = new LocalHistoricalTicketsViewModel3(false);
            SearchKeywordTypes.AddRange(_localTicketSelector.SearchKeywordTypes);
            this.CurrentSearchKeywordType = _localTicketSelector.CurrentSearchKeywordType;
        }

        /// <summary>
        /// The cloud lookup runs only when the local result is empty, the keyword is not empty, the
        /// type's Index is 0, and the EnablePastCloudDataAutoSearch setting does not equal "1".
        /// keyword passes by ref through the local search, so a card number resolved there is what
        /// gets sent.
        /// </summary>
        protected internal override IEnumerable<TicketViewModel3> Search(ref string keyword, long? ticketUserId, DateTime startDateTime, DateTime endDateTime, SearchKeywordType searchKeywordType, SearchTicketDateMode dateMode)
        {
            // 搜索指定时间范围内的满足搜索关键字的订单
            // 搜索结果，先搜索本地数据库，本地数据库没有找到，去云端继续搜索
            IEnumerable<TicketViewModel3> ticketsFound = _localTicketSelector.Search(ref keyword, ticketUserId, startDateTime, endDateTime, searchKeywordType, dateMode) ?? new List<TicketViewModel3>();

            // 现在只针对【单据号快捷搜索】进行云端查询
            if (!ticketsFound.Any() && !string.IsNullOrEmpty(keyword) && searchKeywordType.Index == 0
                && !_systemSettingRepository.EqualsValue(SystemSettingKey.EnablePastCloudDataAutoSearch, "1"))
            {
                Ticket cloudSearchResult = SearchCloudTicket(keyword, ticketUserId);

                if (cloudSearchResult != null)
                {
                    return new List<TicketViewModel3> { new TicketViewModel3(cloudSearchResult) };
                }
            }

            return ticketsFound;
        }

        protected internal override IEnumerable<TicketViewModel3> FetchMoreSearchedDataCore()
        {
            // Delegates to the wrapped selector, which keeps the paging state of the last local
            // search.
            return _localTicketSelector?.FetchMoreSearchedDataCore() ?? new List<TicketViewModel3>();
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // 如果搜索命令可用，则执行之，以加载历史单据
            if (this.SearchCommand.CanExecute(null))
            {
                SearchAsync(() =>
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
        /// A null result or a uid of 0 means no ticket was found. A result with reversed == 1 is a
        /// placeholder ticket and yields null. Otherwise the ticket is converted with its items and
        /// payments. Only when the converted ticket has a non-zero UId is it saved locally and its
        /// refund tickets pulled, so a later local search can find it.
        /// </summary>
        internal Ticket SearchCloudTicket(string keyword, long? ticketUserId)
        {
            string message = "";
            QueryTicketDetailRequestModel request = new QueryTicketDetailRequestModel(0L, keyword);
            request.ticketUserId = ticketUserId;
            request.requireItemUid = true;

            var ticketResult = ObjectsContainer.GetObject<ICustomerServices>().GetTicketItemHistory(request, out message);
            if (ticketResult != null && ticketResult.uid != 0)
            {
                if (ticketResult.reversed == 1)
                {
                    // 占位单
                    return null;
                }
                else
                {
                    var service = new TicketService();
                    List<TicketItem> items = null;
                    List<TicketPayment> payments = null;
                    Ticket localTicket = service.ConvertCloudTicketToLocalTicket(ticketResult, out items, out payments, true);

                    if (localTicket != null && localTicket.UId != 0)
                    {
                        service.SaveLocalTicket(localTicket, items, payments);
                        service.PullAndSaveRefundTickets(localTicket.UId);
                    }

                    return localTicket;
                }
            }
            return null;
        }
    }
}
