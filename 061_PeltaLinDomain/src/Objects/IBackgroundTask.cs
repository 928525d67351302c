/*
 * An ITask that also exposes an int TaskLevel.
 */
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public interface IBackgroundTask : ITask
    {
        int TaskLevel { get; }
    }
}
