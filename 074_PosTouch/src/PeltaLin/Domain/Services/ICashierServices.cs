/*
 * Declares cashier result upload and sign-in; updateCashierResultState is true when the caller
 * leaves it out.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface ICashierServices : IBaseServices
    {
        void UploadCashierResult();

        void CashierSignIn(CashierResult cashierResult, bool updateCashierResultState = true);
    }
}
