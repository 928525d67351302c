/*
 * Callback signature that receives one ProgressStep report.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public delegate void ProgressStepDelegate(ProgressStep step);
}
