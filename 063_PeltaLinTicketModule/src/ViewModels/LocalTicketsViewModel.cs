/*
 * Lists tickets kept in the local repository. Search passes the keyword and date range to the
 * repository, sorts the returned tickets newest first and converts them to request tickets.
 * OnPageLoaded runs the first search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.ViewModels
{
    class LocalTicketsViewModel:TicketPageViewModel2
    {
        private ITicketServices _ticketService = ObjectsContainer.GetObject<ITicketServices>();
        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

        protected override IEnumerable<Domain.Objects.TicketAddRequestModel.Ticket> Search(string keyword, DateTime startDateTime, DateTime endDateTime)
        {
            var result = _ticketRepository.GetTicketListPager(keyword, startDateTime, endDateTime, 0, int.MaxValue);

            if (result!=null && result.Any())
            {
                // Sorted by Datetime descending before conversion; a null or empty fetch returns
                // an empty list instead.
                result = result.OrderByDescending(item => item.Datetime).ToList();
                return _ticketService.ConvertTicketsToRequest(result, true)?.tickets ?? new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
            else 
            {
                return new List<Domain.Objects.TicketAddRequestModel.Ticket>();
            }
        }

        public override void OnPageLoaded()
        {
            base.OnPageLoaded();
            if (this.SearchCommand.CanExecute(null))
            {
                // Recode mode narrows the range to today, from midnight to now; other modes keep
                // the inherited range.
                if (TicketEnum == Domain.Events.TicketEnum.Recode)
                {
                    this.StartDateTime = DateTime.Today;
                    this.EndDateTime = DateTime.Now;
                }
                this.SearchCommand.Execute(null);
            }
        }
    }
}
