/*
 * Table metadata plus the status uid and the row version the caller last read; TableStatusLockset
 * compares that version against the stored one.
 */
namespace PeltaLin.HostExtension.DataServices
{
    public class TableStatusMeta : TableMeta
    {
        public long TableStatusUid { get; set; }
        public long TableStatusRowVersion { get; set; }
    }
}
