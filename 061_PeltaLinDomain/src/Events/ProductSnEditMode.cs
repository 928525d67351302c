/*
 * Enum with two modes for product serial numbers: value 0 only queries, and value 1 queries and
 * may also create.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Orders;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Events
{
    public enum ProductSnEditMode
    {
        QueryOnly = 0,
        QueryAndCreate = 1,
    }
}
