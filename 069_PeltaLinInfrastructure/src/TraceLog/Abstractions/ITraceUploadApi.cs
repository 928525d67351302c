/*
 * Declares sending trace log entries as one batch under a batch id, returning a bool.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure.TraceLog.Models;

namespace PeltaLin.Infrastructure.TraceLog.Abstractions
{
    public interface ITraceUploadApi
    {
        bool UploadBatch(string batchId, IEnumerable<TraceLogEntry> entries);
    }
}
