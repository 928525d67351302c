/*
 * Exposes a settable cancellation token so a single-step executor's work can be cancelled.
 */
using System.Threading;

namespace PosTouch.ViewModels
{
    public interface ISyncSingleStepExecutorToken
    {
        CancellationToken CancellationToken { get; set; }
    }
}
