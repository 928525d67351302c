/*
 * Declares queries for all brother users and for the customer-share user ids.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IBrotherUserServices : IBaseServices
    {
        IEnumerable<BrotherUser> QueryAllBrotherUsers();

        IEnumerable<string> QueryCustomerShareUserIds();
    }
}
