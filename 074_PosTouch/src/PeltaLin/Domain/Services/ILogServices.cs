/*
 * Declares uploading an event log entry and removing log files.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface ILogServices : IBaseServices
    {
        bool UploadEventLog(EventLogAddRequestModel model);

        void RemoveLogFile();
    }
}
