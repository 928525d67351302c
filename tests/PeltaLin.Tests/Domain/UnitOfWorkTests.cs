/*
 * Checks that a unit of work commits its commands together or not at all, against a log database
 * created in a new directory. One unit inserts a row and saves; a second inserts a new row and
 * then a duplicate key; afterwards only the first row is counted.
 */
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
            // This name is new on each run and becomes the base directory below, so no rows from
            // earlier runs reach the count.
            var dir = Path.Combine(Path.GetTempPath(), "domain-uow-" + Guid.NewGuid().ToString("N"));
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            // the log database as the program creates it (its InfoLog table keyed by id)
            DatabaseContext.IfNotExitCreateDB(Databases.AppLog);

            using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.AppLog))
            {
                uow.ExecuteCommand("INSERT INTO InfoLog (id, message) VALUES (1, 'a')");
                Assert.True(uow.SaveChanges());
            }
            using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.AppLog))
            {
                uow.ExecuteCommand("INSERT INTO InfoLog (id, message) VALUES (2, 'b')");
                // Id 1 is already stored, so SaveChanges throws. The insert of id 2 must be undone
                // with it for the count below to stay at 1.
                uow.ExecuteCommand("INSERT INTO InfoLog (id, message) VALUES (1, 'c')");
                Assert.ThrowsAny<Exception>(() => uow.SaveChanges());
            }
            using (var conn = DBConnectionFactory.Create(Databases.AppLog))
            {
                Assert.Equal(1L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM InfoLog")));
            }
            DBConnectionFactory.CloseConnections(Databases.AppLog);
        }
    }
}
