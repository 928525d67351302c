/*
 * Identifies a table and a table status record by their uids.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class LockTableStatusRequestModel
    {
        public long TableUid { get; set; }

        public long TableStatusUid { get; set; }
    }
}
