/*
 * Declares one write that adds a prepaid card refund and reports a bool.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrepaidCardRefundRepository
    {
        bool AddPrepaidCardRefund(PrepaidCardRefund prepaidCardRefund);
    }
}
