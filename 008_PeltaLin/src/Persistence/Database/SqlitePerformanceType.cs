/*
 * Lists four measurement categories, each given an explicit integer value from zero to three.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Persistence.Database
{
    public enum SqlitePerformanceType
    {
        SqlTimeSpent = 0,
        ConnectionDuration = 1,
        ConnectionOpenTimeSpent = 2,
        EntityTimeSpent = 3
    }
}
