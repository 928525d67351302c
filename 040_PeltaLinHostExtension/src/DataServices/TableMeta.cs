/*
 * Lock metadata that identifies a table by TableUid; TableLockset skips locking when that uid is
 * 0.
 */
namespace PeltaLin.HostExtension.DataServices
{
    public class TableMeta : Meta
    {
        public long TableUid { get; set; }


    }
}
