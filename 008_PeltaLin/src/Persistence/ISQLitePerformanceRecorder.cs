/*
 * Defines a sink that accepts SqlitePerformanceCounter entries one at a time through Add.
 */
using PeltaLin.Persistence.Database;

namespace PeltaLin.Persistence
{
    public interface ISQLitePerformanceRecorder
    {
        void Add(SqlitePerformanceCounter sqlitePerformanceCounter);
    }
}
