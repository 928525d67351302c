/*
 * Declares loading supplier payment-method switches, with the outcome reported through an out
 * message.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface ISupplierPaymentService : IBaseServices
    {
        bool GetPayMethodSwitchs(out List<SupplierPayMethodSwitch> payMethodSwitches, out string msg);
    }
}
