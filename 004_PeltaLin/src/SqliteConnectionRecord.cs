/*
 * Per-file state the factory keeps: connection string and open-connection count.
 */
namespace PeltaLin
{
    public class SqliteConnectionRecord
    {
        public string DbFile { get; set; }

        public string ConnectionString { get; set; }

        public int CurrentConnectionCount { get; set; }
    }
}
