/*
 * Contract for order mailing addresses: list them by date range, nullable status and keyword;
 * confirm mailing; cancel or delete them by ticketSN plus address uids. Each call returns success
 * as a bool and puts its message in msg.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IOrderAddressService
    {
        bool GetOrderAddressList(DateTime startDate, DateTime endDate, OrderAddressStatus? orderStatus,string keyword, out IEnumerable<OrderAddress> orderAddresses, out string msg);
        bool SureMailing(SureMailingRequestModel sureMailingRequestModel, out string msg);
        bool Cancel(string ticketSN, IEnumerable<long> addressUids, out string msg);
        bool DelMailingAddressList(string ticketSN, IEnumerable<long> addressUids, out string msg);
    }
}
