using PeltaLin.Persistence.Database;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Explicit values fix each database's number, so reordering or inserting members must not
    /// shift existing values that may be stored or compared elsewhere.
    /// </summary>
    public enum Databases
    {
        PosDb = 0,
        SyncDb = 1,
        SyncLogDb = 2,
        EmptyDb = 3,
        PosRegDb = 4,
        AppLog = 5,
        TempPosDB = 6,
        HostPosDb = 7,
        HostSyncDb = 8,
        HostAppLog = 9,
        EmptyBackupDb = 10,
        PosDbBackup = 11
    }
}
