/*
 * Picks how a guider is shown: job number and name (0), name only, or job number only.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 导购单号显示
    /// </summary>
    [Serializable]
    public enum GuiderTextMode
    {
        JobNumberAndName = 0,
        Name = 1,
        JobNumber = 2
    }
}
