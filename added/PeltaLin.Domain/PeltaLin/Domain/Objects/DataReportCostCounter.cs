using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Timing of one data report sent to the server.
    /// </summary>
    [Serializable]
    public class DataReportCostCounter
    {
    }
}
