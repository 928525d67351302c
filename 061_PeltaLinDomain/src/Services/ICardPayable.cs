/*
 * Declares card payment on top of IPaymentCallable: it reports card reader state, holds the pay
 * cards in use, sets them with an error message, and queries cards by code.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Services
{
    public interface ICardPayable : IPaymentCallable
    {
        bool IsCardReaderLoopReading { get; }
        bool EnableUseCardReader { get; }
        IEnumerable<IPayCard> UsePayCards { get; }
        bool SetUsePayCards(IEnumerable<IPayCard> payCards, out string msg);

        bool QueryCard(string code, out IEnumerable<IPayCard> payCards, out string msg);
    }
}
