/*
 * Tracks one pending SQL request, identified by uid, user and source and target device ids, so one
 * thread can block until another thread supplies the response. A caller blocks in Wait, which
 * returns false if the timeout passes first. EndRequest stores the response before setting the
 * event, so Response is already set when Wait returns true.
 */
using System;
using System.Threading;

namespace PeltaLin.HostExtension.Objects
{
    public class ExecuteSqlBlockData : IDisposable
    {
        /// <summary>
        /// The event starts unsignalled. Once set, it stays set, so any later Wait call returns
        /// true at once.
        /// </summary>
        private readonly ManualResetEventSlim manualResetEvent = new ManualResetEventSlim(false);

        public ExecuteSqlBlockData(long uid, int userId, string fromDeviceId, string toDeviceId)
        {
            Uid = uid;
            UserId = userId;
            FromDeviceId = fromDeviceId;
            ToDeviceId = toDeviceId;
            // This is local time, not UTC.
            RequestDateTime = DateTime.Now;
        }

        public long Uid { get; private set; }

        public int UserId { get; private set; }

        public string FromDeviceId { get; private set; }
        
        public string ToDeviceId { get; private set; }

        public DateTime RequestDateTime { get; private set; }

        public ExecuteSqlResponseDto Response { get; private set; }

        public void EndRequest(ExecuteSqlResponseDto response)
        {
            Response = response;
            manualResetEvent.Set();
        }

        public bool Wait(int timeoutMilliseconds)
        {
            return manualResetEvent.Wait(timeoutMilliseconds);
        }

        public void Dispose()
        {
            manualResetEvent.Dispose();
        }
    }
}
