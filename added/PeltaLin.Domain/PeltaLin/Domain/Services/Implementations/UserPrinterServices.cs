using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The store's printers: their backup and restore (IUserPrinterBackupRepository keeps the
    /// backups) are called by no built file.
    /// </summary>
    public class UserPrinterServices : IUserPrinterServices
    {
        public void Backup() { throw new NotSupportedException("called by no built file"); }

        public void Restore() { throw new NotSupportedException("called by no built file"); }
    }
}
