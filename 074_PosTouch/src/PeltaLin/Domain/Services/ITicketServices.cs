/*
 * Converts tickets into an add request, submits tickets with an optional customer-point flag, and
 * pages reminder tickets from a start date across days.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface ITicketServices : IBaseServices
    {
        TicketAddRequestModel ConvertTicketsToRequest(List<Ticket> tickets, bool isUsingCustomerPoint);
        bool SubmitTicket_new(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint = false);
        IEnumerable<NeedRemindTicketSimpleInfo> QueryNeedRemindTickets(DateTime startDate, int days, int pageNum, int pageSize, out int count);
    }
}
