/*
 * Time sync response: status, messages and error code wrap a result that holds a DateTime and a
 * flag.
 */
using System;

namespace PeltaLin.Domain.Objects.DataReport
{
    [Serializable]
    public class SyncResponseData
    {
        public DateTime dt;
        public int flag;
    }

    public class TimeSyncResponseModel
    {
        public string status;
        public string[] messages;
        public SyncResponseData result;
        public int errorCode;
    }
}
