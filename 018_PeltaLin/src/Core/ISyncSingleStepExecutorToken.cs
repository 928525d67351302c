/*
 * Carries the CancellationToken that a single-step executor observes.
 */
namespace PeltaLin.Core
{
    using System.Threading;

    public interface ISyncSingleStepExecutorToken
    {
        CancellationToken CancellationToken { get; set; }
    }
}
