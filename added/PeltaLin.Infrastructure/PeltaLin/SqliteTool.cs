using System;
using System.IO;
using System.Linq;

namespace PeltaLin
{
    public partial class SqliteTool
    {
        /// <summary>
        /// Removes the folders under baseDirectory whose names end with backupPathPostfix (copies of
        /// a database kept before it was replaced) once they are more than one month old, as
        /// ClearBackup does for the bak folder.
        /// </summary>
        public static void ClearBackupEx(string baseDirectory, string backupPathPostfix)
        {
            if (!Directory.Exists(baseDirectory))
            {
                return;
            }
            var outOfDate = new DirectoryInfo(baseDirectory).GetDirectories("*" + backupPathPostfix)
                .Where(o => o.Name.EndsWith(backupPathPostfix, StringComparison.OrdinalIgnoreCase) && o.CreationTime <= DateTime.Now.AddMonths(-1))
                .ToList();
            foreach (var dir in outOfDate)
            {
                dir.Delete(true);
            }
        }
    }
}
