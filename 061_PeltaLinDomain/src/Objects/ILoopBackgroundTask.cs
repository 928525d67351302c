/*
 * A repeating ITask with an enable flag, a next execute time and a settable Finish flag.
 */
using System;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public interface ILoopBackgroundTask : ITask
    {
        bool Enable { get; }

        DateTime NextExecuteTime { get; }

        bool Finish { get; set; }
    }
}
