/*
 * Maps each Databases value to its file path, password, template resource name and file name, and
 * creates, backs up, removes or renames those files through the SqliteTool base. The static
 * constructor roots all paths at the application base directory and picks a backup folder once.
 * UseBaseDirectory can re-root the main and host paths later, but the path used for PosDbBackup is
 * not recomputed. Most callers go through the five-output GetDb switch, which reads the stored
 * paths, while the appPath overload builds paths for another install folder from constants alone.
 * Creation takes the template stream from the resource manager or, when none is found, builds it
 * from DatabaseSchemas.
 */
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.IO;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 数据库上下文（DatabaseContext）
    /// </summary>
    public sealed class DatabaseContext : SqliteTool
    {
        /// <summary>
        /// 创建数据库的资料
        /// </summary>
        private const string EmptyDBResource = "PosDB.def.empty.db";

        /// <summary>
        /// Template resource used for PosDbBackup.
        /// </summary>
        private const string EmptyBackupDBResource = "PosDB.def.empty_backup.db";

        /// <summary>
        /// 空的用于同步的数据库文件资料。
        /// 当同步客户端请求同步时，如果本地不存在同步数据库文件，则拷贝这个数据库文件（未开始执行同步操作）。
        /// </summary>
        private const string SyncDBResource = "PosDB.Sync.db";

        /// <summary>
        /// Template for AppLog and HostAppLog; these databases use an empty password.
        /// </summary>
        private const string AppDBResource = "PosDB.appLog.db";

        /// <summary>
        /// Template for SyncLogDb, also with an empty password.
        /// </summary>
        private const string SyncLogDBResource = "PosDB.syncLog.db";

        /// <summary>
        /// 数据库的密码
        /// </summary>
        private const string DBPassword = "<database-password>";

        /// <summary>
        /// 实际的数据库文件名。
        /// </summary>
        public const string PosDbFileName = "posDB.db";

        public const string HostDBBackupDir = "host\\Data";
        public const string HostPosCommFileName = "poscomm.db";
        public const string HostPosDbFileName = "posDB.db";
        /// <summary>
        /// File name used for PosRegDb.
        /// </summary>
        private const string EnjoyAccountBackupPosDbFileName = "posDB.reg.db";
        private const string EmptyDbFileName = "empty.db";
        private const string EmptyBackupDbFileName = "empty_backup.db";
        public const string SyncDbFileName = "Sync.db";
        private const string SyncLogDBFileName = "syncLog.db";
        private const string AppDbFileName = "appLog.db";
        private const string PosDbBackupFileName = "posDB_Backup.db";

        /// <summary>
        /// 原来是Database,改动为PosDB
        /// </summary>
        public const string DBRelativePath = "PosDB\\";

        /// <summary>
        /// Passed to SqliteTool.ClearBackupEx by ClearBackupEx.
        /// </summary>
        public const string DBBackupPathPostfix = "_PreDB";

        /// <summary>
        /// Groups the path updates in UseBaseDirectory so that concurrent calls don't interleave;
        /// the getters don't take this lock.
        /// </summary>
        private static readonly Object PathSyncRoot = new object();

        /// <summary>
        /// Runs before first use, so every path has a value even if UseBaseDirectory is never
        /// called. The backup path depends on the drive of the application base directory and is
        /// computed only here.
        /// </summary>
        static DatabaseContext()
        {
            UseBaseDirectory(AppDomain.CurrentDomain.BaseDirectory);
            PsoDbBackupPath = Path.Combine(GetDBBackupPath(), PosDbBackupFileName);
        }

        internal static void UseBaseDirectory(string baseDirectory)
        {
            // Null, empty or whitespace input is rejected before any path changes, so the earlier
            // paths stay in force.
            if (string.IsNullOrWhiteSpace(baseDirectory)) throw new ArgumentException("数据库根目录不能为空。", "baseDirectory");
            // Relative input is resolved against the current directory. Example: C:\Pos gives
            // DBDirectory C:\Pos\PosDB\ and DBFilePath C:\Pos\PosDB\posDB.db.
            string rootDirectory = Path.GetFullPath(baseDirectory);
            lock (PathSyncRoot)
            {
                DBDirectory = Path.Combine(rootDirectory, DBRelativePath);
                DBFilePath = Path.Combine(DBDirectory, PosDbFileName);
                PosRegDBFilePath = Path.Combine(DBDirectory, EnjoyAccountBackupPosDbFileName);
                EmptyDBFilePath = Path.Combine(DBDirectory, EmptyDbFileName);
                EmptyBackupDbFilePath = Path.Combine(DBDirectory, EmptyBackupDbFileName);
                SyncDBFilePath = Path.Combine(DBDirectory, SyncDbFileName);
                AppDBFilePath = Path.Combine(DBDirectory, AppDbFileName);
                SyncLogDBFilePath = Path.Combine(DBDirectory, SyncLogDBFileName);

                // Host files sit in Host\PosDB\ under the same root, for example
                // C:\Pos\Host\PosDB\posDB.db.
                HostDBDirectory = Path.Combine(rootDirectory, "Host\\PosDB\\");
                HostSyncDBFilePath = Path.Combine(HostDBDirectory, SyncDbFileName);
                HostAppDBFilePath = Path.Combine(HostDBDirectory, AppDbFileName);
                HostDBFilePath = Path.Combine(HostDBDirectory, HostPosDbFileName);
            }
        }

        /// <summary>
        /// The backup folder sits at the root of a drive. When the app runs from C:, the first
        /// ready drive other than C: is preferred. For example, C:\Pos gives D:\PeltaLinBackup when
        /// D: is ready. Otherwise it is C:\PeltaLinBackup.
        /// </summary>
        private static string GetDBBackupPath()
        {
            string root = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
            const string dirName = "PeltaLinBackup";
            string primaryPath = Path.Combine(root, dirName);
            string backupPath = primaryPath;

            // Another drive is tried only when the application runs from C:; any other root keeps
            // primaryPath.
            if (root.StartsWith("C:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // Drive enumeration or IsReady may throw; the catch then falls back to the
                    // folder on the same drive.
                    var otherDrive = DriveInfo.GetDrives().FirstOrDefault(d =>
                        d.IsReady && !d.Name.StartsWith("C:", StringComparison.OrdinalIgnoreCase));
                    if (otherDrive != null)
                    {
                        backupPath = Path.Combine(otherDrive.Name, dirName);
                    }
                }
                catch
                {
                    backupPath = primaryPath;
                }
            }

            // If the chosen folder can't be created, the same-drive folder is tried. Its result is
            // not checked, so primaryPath is returned either way.
            if (TryCreateDirectory(backupPath)) return backupPath;

            if (backupPath != primaryPath)
            {
                TryCreateDirectory(primaryPath);
                return primaryPath;
            }

            return primaryPath;
        }

        /// <summary>
        /// Returns true when the folder already exists or was created; any exception yields false.
        /// </summary>
        private static bool TryCreateDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// UseBaseDirectory sets each path below except PsoDbBackupPath, which only the static
        /// constructor sets.
        /// </summary>
        private static string DBFilePath { get; set; }
        private static string PosRegDBFilePath { get; set; }
        private static string EmptyDBFilePath { get; set; }
        private static string EmptyBackupDbFilePath { get; set; }
        private static string SyncDBFilePath { get; set; }
        private static string SyncLogDBFilePath { get; set; }

        private static string AppDBFilePath { get; set; }

        private static string DBDirectory { get; set; }

        private static string HostDBDirectory { get; set; }

        private static string HostAppDBFilePath { get; set; }

        private static string HostSyncDBFilePath { get; set; }

        private static string HostDBFilePath { get; set; }

        private static string PsoDbBackupPath { get; set; }

        /// <summary>
        /// This overload and the ones that follow forward to the five-output GetDb and drop the
        /// outputs they do not return.
        /// </summary>
        internal static void GetDbFile(Databases db, out string dbFile)
        {
            string dbPassword;
            GetDb(db, out dbFile, out dbPassword);
        }

        internal static void GetDbFile(Databases db, out string dbFile, out string dbFileName)
        {
            string dbPassword;
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource, out dbFileName);
        }

        internal static void GetDb(Databases db, out string dbFile, out string dbPassword)
        {
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource);
        }

        internal static void GetDb(Databases db, out string dbFile, out string dbPassword, out string resource)
        {
            string dbFileName;
            GetDb(db, out dbFile, out dbPassword, out resource, out dbFileName);
        }

        /// <summary>
        /// Builds paths under appPath\PosDB\ from constants only, ignoring the stored paths. Here
        /// the host values map to the same files as their plain counterparts, and PosDbBackup lands
        /// in the PosDB folder rather than the backup folder. Example: appPath C:\Other with SyncDb
        /// gives C:\Other\PosDB\Sync.db.
        /// </summary>
        internal static void GetDb(string appPath, Databases db, out string dbFile, out string dbPassword)
        {
            switch (db)
            {
                case Databases.HostAppLog:
                    dbFile = Path.Combine(appPath, DBRelativePath, AppDbFileName);
                    dbPassword = string.Empty;
                    break;

                case Databases.HostPosDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, PosDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.HostSyncDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, SyncDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.SyncLogDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, SyncLogDBFileName);
                    dbPassword = string.Empty;
                    break;

                case Databases.AppLog:
                    dbFile = Path.Combine(appPath, DBRelativePath, AppDbFileName);
                    dbPassword = string.Empty;
                    break;

                case Databases.EmptyDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, EmptyDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.EmptyBackupDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, EmptyBackupDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.SyncDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, SyncDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.PosRegDb:
                    dbFile = Path.Combine(appPath, DBRelativePath, EnjoyAccountBackupPosDbFileName);
                    dbPassword = DBPassword;
                    break;

                case Databases.PosDb:
                default:
                    dbFile = Path.Combine(appPath, DBRelativePath, PosDbFileName);
                    dbPassword = DBPassword;
                    break;

                // Sitting after default does not matter: PosDbBackup still matches its own label,
                // and only values with no label fall through to posDB.db.
                case Databases.PosDbBackup:
                    dbFile = Path.Combine(appPath, DBRelativePath, PosDbBackupFileName);
                    dbPassword = DBPassword;
                    break;
            }
        }

        /// <summary>
        /// Reads the paths set by UseBaseDirectory and the static constructor. The resource output
        /// picks the template CreateDb uses; HostPosDb and PosRegDb share the PosDb template.
        /// </summary>
        internal static void GetDb(Databases db, out string dbFile, out string dbPassword, out string resource, out string dbFileName)
        {
            switch (db)
            {
                case Databases.HostAppLog:
                    dbFile = HostAppDBFilePath;
                    dbPassword = string.Empty;
                    resource = AppDBResource;
                    dbFileName = AppDbFileName;
                    break;

                case Databases.HostSyncDb:
                    dbFile = HostSyncDBFilePath;
                    dbPassword = DBPassword;
                    resource = SyncDBResource;
                    dbFileName = SyncDbFileName;
                    break;

                case Databases.HostPosDb:
                    dbFile = HostDBFilePath;
                    dbPassword = DBPassword;
                    resource = EmptyDBResource;
                    dbFileName = HostPosDbFileName;
                    break;

                case Databases.SyncLogDb:
                    dbFile = SyncLogDBFilePath;
                    dbPassword = string.Empty;
                    resource = SyncLogDBResource;
                    dbFileName = SyncLogDBFileName;
                    break;

                case Databases.AppLog:
                    dbFile = AppDBFilePath;
                    dbPassword = string.Empty;
                    resource = AppDBResource;
                    dbFileName = AppDbFileName;
                    break;

                case Databases.EmptyDb:
                    dbFile = EmptyDBFilePath;
                    dbPassword = DBPassword;
                    resource = EmptyDBResource;
                    dbFileName = EmptyDbFileName;
                    break;

                case Databases.SyncDb:
                    dbFile = SyncDBFilePath;
                    dbPassword = DBPassword;
                    resource = SyncDBResource;
                    dbFileName = SyncDbFileName;
                    break;

                case Databases.PosRegDb:
                    dbFile = PosRegDBFilePath;
                    dbPassword = DBPassword;
                    resource = EmptyDBResource;
                    dbFileName = EnjoyAccountBackupPosDbFileName;
                    break;

                case Databases.PosDbBackup:
                    // The only path outside the PosDB folders: the backup folder chosen by
                    // GetDBBackupPath.
                    dbFile = PsoDbBackupPath;
                    dbPassword = DBPassword;
                    resource = EmptyBackupDBResource;
                    dbFileName = PosDbBackupFileName;
                    break;

                case Databases.PosDb:
                // Any value without its own case resolves to the main database.
                default:
                    dbFile = DBFilePath;
                    dbPassword = DBPassword;
                    resource = EmptyDBResource;
                    dbFileName = PosDbFileName;
                    break;
            }
        }

        public static void CreateDb(Databases db, bool enableAutoBackup = true)
        {
            // A null target means the default path for db.
            CreateDb(db, null, enableAutoBackup);
        }


        internal static void CreateDb(Databases db, string newDbFile, bool enableAutoBackup = true)
        {
            // Only DBDirectory is created here, whatever folder the target file lies in.
            if (!Directory.Exists(DBDirectory))
                Directory.CreateDirectory(DBDirectory);
            string dbFile;
            string dbPassword;
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource);
            // newDbFile only redirects the path; the template still comes from db.
            if (string.IsNullOrEmpty(newDbFile))
                newDbFile = dbFile;
            CreateDb(newDbFile, resource, enableAutoBackup);
        }

        /// <summary>
        /// 按照已有数据库创建新的数据库。
        /// </summary>
        /// <param name="dbFile"></param>
        /// <param name="resource"></param>
        /// <param name="enableAutoBackup"></param>
        internal static void CreateDb(string dbFile, string resource, bool enableAutoBackup = true)
        {
            // After this check, the template stream comes from the resource manager. The fallback
            // template gets an empty password for the app-log and sync-log resources, matching the
            // empty passwords GetDb returns for those databases.
            if (string.IsNullOrEmpty(dbFile) || string.IsNullOrEmpty(resource))
            {
                throw new ArgumentNullException("dbFile or resource is not null!");
            }

            // No part ships the template databases: without one, it is made from the resource's table list.
            SqliteTool.CreateDb(dbFile, PeltaLin.Infrastructure.CommonResourceManager.Current.GetStreamWithDefaultResources(resource)
                ?? DatabaseSchemas.CreateTemplate(resource, resource == AppDBResource || resource == SyncLogDBResource ? string.Empty : DBPassword), enableAutoBackup);
        }

        /// <summary>
        /// Returns true whether or not a file was created. Existence is checked by path only, and a
        /// missing file is built from its template with auto backup on.
        /// </summary>
        public static bool IfNotExitCreateDB(Databases db)
        {
            string dbFile;
            string dbPassword;
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource);
            if (!File.Exists(dbFile))
            {
                CreateDb(dbFile, resource);
            }
            return true;
        }
        /// <summary>
        /// True only when the resolved file exists; the database is not opened.
        /// </summary>
        public static bool Exit(Databases db)
        {
            string dbFile;
            string dbPassword;
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource);
            if (!File.Exists(dbFile))
                return false;
            return true;
        }

        internal static void BackupDb(Databases db)
        {
            string dbFile;
            string dbPassword;
            string resource;
            GetDb(db, out dbFile, out dbPassword, out resource);
            // Resolves the path for db, then passes it with DBDirectory, as the remove and rename
            // helpers below also do.
            BackupDb(dbFile);
        }

        internal static void ClearBackup()
        {
            SqliteTool.ClearBackup(DBDirectory);
        }

        public static void ClearBackupEx()
        {
            // Uses the application base directory, not the root set through UseBaseDirectory,
            // together with the _PreDB postfix.
            SqliteTool.ClearBackupEx(AppDomain.CurrentDomain.BaseDirectory, DBBackupPathPostfix);
        }

        internal static void BackupDb(string dbFile)
        {
            SqliteTool.BackupDb(DBDirectory, dbFile);
        }

        internal static void RemoveDb(Databases db, bool enableAutoBackup = true)
        {
            string dbFile;
            string dbFileName;
            // Resolves the path through the same switch as GetDb; the file-name output is not
            // used.
            GetDbFile(db, out dbFile, out dbFileName);
            RemoveDb(dbFile, enableAutoBackup);
        }

        internal static void RemoveDb(string dbFile, bool enableAutoBackup = true)
        {
            SqliteTool.RemoveDb(DBDirectory, dbFile, enableAutoBackup);
        }

        internal static void RenameDb(string dbFile, string newDbName, bool enableAutoBackup = true)
        {
            SqliteTool.RenameDb(DBDirectory, dbFile, newDbName, enableAutoBackup);
        }
    }
}
