using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Timing of one data report sent to the server.
    /// </summary>
    [Serializable]
    public class DataReportCostCounter
    {
        [NonSerialized]
        private readonly System.Diagnostics.Stopwatch _stopwatch = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Ends the timing (the payment pages stop it once they have loaded).
        /// </summary>
        public void Stop()
        {
            _stopwatch?.Stop();
        }
    }
}
