/*
 * Runs a payment's pay, refund, cancel and manual-completion steps, reporting progress through
 * ProgressStep callbacks and returning success as a bool.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface IPaymentCallable : IBaseServices
    {
        bool DoPay(Action<ProgressStep> checkProgressCallback);
        bool DoRefund(out string msg);
        bool DoRefund(Action<ProgressStep> checkProgressCallback);
        bool Cannel(Action<ProgressStep> checkProgressCallback);
        bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback);
    }
}
