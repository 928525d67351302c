using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace PeltaLin.Infrastructure.IO
{
    /// <summary>
    /// Access rights of the files the till writes (downloads): every local user may read and write
    /// them, so another Windows account running the till can replace them later.
    /// </summary>
    public static class FileHelper
    {
        private static readonly SecurityIdentifier Everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

        /// <summary>Gives everyone full control of the directory and what is created in it.</summary>
        public static void SetFileRole(string directory)
        {
            var info = new DirectoryInfo(directory);
            DirectorySecurity security = info.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(Everyone, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            info.SetAccessControl(security);
        }

        /// <summary>Gives everyone full control of the file.</summary>
        public static void SetAccount(string filePath)
        {
            var info = new FileInfo(filePath);
            FileSecurity security = info.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(Everyone, FileSystemRights.FullControl, AccessControlType.Allow));
            info.SetAccessControl(security);
        }
    }
}
