/*
 * Keeps a queue of sync packages in the SyncPackage table of the client database. Packages are
 * added in batches. They are then read back either one at a time or as an ordered list of uids,
 * taken only from rows with state 0, with fewer retries first and older creation time breaking
 * ties. Update writes back the retry count, state, update time and last message by uid, and Clear
 * deletes state 1 rows whose last update is more than 15 days old. Every method opens and disposes
 * its own connection, and none of them catch exceptions.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using static PeltaLin.Domain.Objects.SyncPackageNotifySubscriber;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class SyncPackageRepository : ISyncPackageRepository
    {
        public void AddRange(IEnumerable<SyncPackage> packages)
        {
            const string sql = @"INSERT INTO SyncPackage (
                            uid,
                            packageId,
                            tableName,
                            syncVersion,
                            businessType,
                            condition,
                            retryCount,
                            state,
                            createdTime,
                            updatedTime
                        )
                        VALUES (
                            @uid,
                            @packageId,
                            @tableName,
                            @syncVersion,
                            @businessType,
                            @condition,
                            @retryCount,
                            @state,
                            @createdTime,
                            @updatedTime
                        );
";
            // All inserts share one transaction that is committed after the loop, so a failure on
            // any package leaves none of the batch stored.
            using (var conn = DBConnectionFactory.Create(Databases.Client))
            using (var trans = conn.BeginTransaction())
            {
                foreach (var package in packages)
                {                    
                    // ToParameters supplies the named parameters for each package. lastMessage is
                    // not part of this insert and is only written by Update.
                    trans.ExecuteNonQuery(sql, package.ToParameters());
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Takes the head of the queue. For example, of two state 0 rows with retryCount 0 and 2,
        /// the row with 0 comes first regardless of age, and among equal counts the earliest
        /// createdTime wins.
        /// </summary>
        public SyncPackage GetNextPackage()
        {
            const string sql = @"SELECT uid,
                           packageId,
                           tableName,
                           syncVersion,
                           businessType,
                           condition,
                           retryCount,
                           state,
                           createdTime,
                           updatedTime,
                           lastMessage
                      FROM SyncPackage where state = 0 order by retryCount,createdTime limit 1;";

            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                var dt = conn.GetDataTable(sql);
                return dt.FirstOrDefault(row => SyncPackage.Create(row));
            }
        }

        public IEnumerable<long> GetPackageQueue()
        {
            const string sql = @"SELECT uid FROM SyncPackage where state = 0 order by retryCount,createdTime";

            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                var dt = conn.GetDataTable(sql);
                // Returns uids in the same order GetNextPackage uses, so the first uid is the
                // package GetNextPackage would return at that moment.
                return dt.ToObjects(row => row.GetValue<long>("uid"));
            }
        }
        public SyncPackage GetPackage(long uid)
        {
            const string sql = @"SELECT uid,
                           packageId,
                           tableName,
                           syncVersion,
                           businessType,
                           condition,
                           retryCount,
                           state,
                           createdTime,
                           updatedTime,
                           lastMessage
                      FROM SyncPackage where uid =@uid";

            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                var dt = conn.GetDataTable(sql,new SQLiteParameter("@uid",uid));
                return dt.FirstOrDefault(row => SyncPackage.Create(row));
            }
        }

        public void Update(SyncPackage package)
        {
            // Only these four columns change; packageId, tableName, syncVersion and the other
            // columns keep their inserted values. A uid with no matching row changes nothing and
            // raises no error.
            const string sql = @"UPDATE SyncPackage
                       SET retryCount = @retryCount,
                           state = @state,
                           updatedTime = @updatedTime,
                           lastMessage = @lastMessage
                     WHERE uid = @uid;";

            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                 conn.ExecuteNonQuery(sql, package.ToParameters());
            }
        }

        public void Clear()
        {
            const string sql = @"DELETE FROM SyncPackage
            WHERE state = 1 AND 
            updatedTime < @updatedTime ";

            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                // DateTime.Today is midnight, so the cutoff is the start of the day 15 days back,
                // whatever time of day this runs. Unlike the downgrade history cleanup, the 15-day
                // window here is fixed and not a parameter.
                conn.ExecuteNonQuery(sql,new SQLiteParameter("@updatedTime",DateTime.Today.AddDays(-15)));
            }
        }
    }
}
