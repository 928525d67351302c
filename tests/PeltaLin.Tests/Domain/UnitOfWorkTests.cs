using System;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Domain.Objects;

    [Collection("Domain database")]
    public class UnitOfWorkTests
    {
        [Fact]
        public void UnitOfWorkCommitsAllStepsOrNone()
        {
            var dir = Path.Combine(Path.GetTempPath(), "domain-uow-" + Guid.NewGuid().ToString("N"));
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            var dbFile = DBConnectionFactory.CreateConnectionStringByDir(Databases.AppLog, dir);
            Directory.CreateDirectory(Path.GetDirectoryName(dbFile));

            using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.AppLog))
            {
                // not a program table: the unit of work's own test table for its commit-all-or-none
                uow.ExecuteCommand("CREATE TABLE t (a INTEGER PRIMARY KEY)");
                uow.ExecuteCommand("INSERT INTO t (a) VALUES (1)");
                Assert.True(uow.SaveChanges());
            }
            using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.AppLog))
            {
                uow.ExecuteCommand("INSERT INTO t (a) VALUES (2)");
                uow.ExecuteCommand("INSERT INTO t (a) VALUES (1)");
                Assert.ThrowsAny<Exception>(() => uow.SaveChanges());
            }
            using (var conn = DBConnectionFactory.Create(Databases.AppLog))
            {
                Assert.Equal(1L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM t")));
            }
            DBConnectionFactory.CloseConnections(Databases.AppLog);
        }
    }
}
