/*
 * Resolves each Databases value to a file path under a PosDB folder in the application base
 * directory, a password and the name of an embedded template resource. It also wraps the
 * SqliteTool create, backup, remove and rename helpers, so callers pass only a Databases value or
 * a file path. The static constructor builds every path once, before any static member runs, so
 * later calls read fixed values. Every GetDbFile and GetDb overload funnels into the five-output
 * GetDb switch. The create path then opens the template resource as a stream and hands it to the
 * base class.
 */
using System;
using System.IO;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// PosDb has no case of its own in GetDb; it, and any value not listed there, falls to the
    /// default branch.
    /// </summary>
    public enum Databases
    {
        PosDb,
        SyncDb,
        SyncLogDb,
        EmptyDb,
        PosRegDb,
        /// <summary>
        /// 日志数据库
        /// </summary>
        AppLog
    }

    /// <summary>
    /// posDB_0.empty.db本地数据库结构
    /// </summary>
    public sealed class DatabaseContext : SqliteTool
    {
        /// <summary>
        /// Template resource shared by EmptyDb, PosRegDb and the default PosDb branch, so those
        /// three files are created from the same stream.
        /// </summary>
        private const string EmptyDBResource = @"PosDB.def.empty.db";

        private const string SyncDBResource = @"PosDB.Sync.db";

        static DatabaseContext()
        {
            // DBDirectory ends with a separator, and every file path below is combined from it,
            // e.g. PosDbFileName gives the base directory plus PosDB\posDB.db.
            DBDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"PosDB\"); 
            DBFilePath = Path.Combine(DBDirectory, PosDbFileName);
            PosRegDBFilePath = Path.Combine(DBDirectory, EnjoyAccountBackupPosDbFileName);
            EmptyDBFilePath = Path.Combine(DBDirectory, EmptyDbFileName);
            SyncDBFilePath = Path.Combine(DBDirectory, SyncDbFileName);
            AppDBFilePath = Path.Combine(DBDirectory, AppDbFileName);
            SyncLogDBFilePath = Path.Combine(DBDirectory, SyncLogDBFileName);
        }

        private static string DBFilePath { get; set; }

        private static string PosRegDBFilePath { get; set; }

        private static string EmptyDBFilePath { get; set; }

        private static string SyncDBFilePath { get; set; }

        private static string SyncLogDBFilePath { get; set; }

        private static string AppDBFilePath { get; set; }

        private static string DBDirectory { get; set; }

        /// <summary>
        /// Returned as the password for EmptyDb, SyncDb, PosRegDb and the default branch, while
        /// SyncLogDb and AppLog get an empty string instead.
        /// </summary>
        private const string DBPassword = @"<DB_PASSWORD>";

        private const string PosDbFileName = @"posDB.db";

        private const string EnjoyAccountBackupPosDbFileName = @"posDB.reg.db";

        private const string EmptyDbFileName = @"empty.db";

        private const string SyncDbFileName = @"Sync.db";

        //日志库
        private const string SyncLogDBFileName = @"syncLog.db";

        private const string SyncLogDBResource = @"PosDB.syncLog.db";

        private const string AppDBResource = @"PosDB.appLog.db";

        private const string AppDbFileName = @"appLog.db";

        /// <summary>
        /// The shorter overloads discard the outputs they do not expose and all delegate to the
        /// five-output GetDb.
        /// </summary>
        internal static void GetDbFile(Databases db, out string dbFile)
        {
            string resource;
            GetDb(db, out dbFile, out resource);
        }

        internal static void GetDbFile(Databases db, out string dbFile, out string dbFileName)
        {
            string resource;
            string dbPassword;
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

        internal static void GetDb(Databases db, out string dbFile, out string dbPassword, out string resource, out string dbFileName)
        {

            // Each branch assigns all four outputs, as out parameters require. Example:
            // Databases.PosRegDb gives the path of posDB.reg.db, the shared password and the
            // EmptyDBResource template, so it is created from the same stream as the main
            // database.
            switch (db)
            {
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
                // Reached by PosDb and by any integer cast to Databases outside the named cases,
                // which then all point at posDB.db.
                default:
                    dbFile = DBFilePath;
                    dbPassword = DBPassword;
                    resource = EmptyDBResource;
                    dbFileName = PosDbFileName;
                    break;
            }
        }

        /// <summary>
        /// Public entry point that passes a null target, so the file is created at the default path
        /// for db.
        /// </summary>
        public static void CreateDb(Databases db, bool enableAutoBackup = true)
        {
            CreateDb(db, null, enableAutoBackup);
        }

        internal static void CreateDb(Databases db, string newDbFile, bool enableAutoBackup = true)
        {
            // Makes sure the folder exists before any file path inside it is written.
            if (!Directory.Exists(DBDirectory))
            {
                Directory.CreateDirectory(DBDirectory);
            }

            string dbFile;
            string password, resource;
            GetDb(db, out dbFile, out password, out resource);
            // A null or empty newDbFile falls back to the default path; otherwise the file goes to
            // the given path while still using the template resource chosen for db.
            if (string.IsNullOrEmpty(newDbFile))
            {
                newDbFile = dbFile;
            }
            CreateDb(newDbFile, resource, enableAutoBackup);
        }

        internal static void CreateDb(string dbFile, string resource, bool enableAutoBackup = true)
        {
            // Both values are required; an empty one throws ArgumentNullException, with the text
            // given here used as its parameter name.
            if (string.IsNullOrEmpty(dbFile) || string.IsNullOrEmpty(resource))
            {
                throw new ArgumentNullException("dbFile or resource is not null!");
            }

            // ResourceManager turns the resource name into a stream, and the base CreateDb
            // receives it together with dbFile and the backup flag.
            CreateDb(dbFile, ResourceManager.GetStreamWithDefaultResources(resource), enableAutoBackup);
        }

        internal static void BackupDb(Databases db)
        {
            string dbFile, password, resource;
            // Only the path is used; the password and resource outputs are discarded.
            GetDb(db, out dbFile, out password, out resource);
            BackupDb(dbFile);
        }

        /// <summary>
        /// These wrappers pin every clear, backup, remove and rename to DBDirectory, so callers
        /// never pass a folder themselves.
        /// </summary>
        internal static void ClearBackup()
        {
            ClearBackup(DBDirectory);
        }

        internal static void BackupDb(string dbFile)
        {
            BackupDb(DBDirectory, dbFile);
        }

        internal static void RemoveDb(Databases db, bool enableAutoBackup = true)
        {
            string resource, dbFile;
            // With two outputs this resolves to the overload whose second output is the file name;
            // only dbFile is passed on.
            GetDbFile(db, out dbFile, out resource);
            RemoveDb(dbFile, enableAutoBackup);
        }

        internal static void RemoveDb(string dbFile, bool enableAutoBackup = true)
        {
            RemoveDb(DBDirectory, dbFile, enableAutoBackup);
        }

        internal static void RenameDb(string dbFile, string newDbName, bool enableAutoBackup = true)
        {
            RenameDb(DBDirectory, dbFile, newDbName, enableAutoBackup);
        }

    }
}
