using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// The cake-order drafts (read by AppointmentTempViewModel, kept by AppointmentDetailViewModel.SaveTemp)
    /// go through the appointment repository the till's start maps (ObjectInitializer): it gives back the
    /// orders kept as drafts in the till's appointment table, not the booked ones. (The drafts' row view
    /// model needs WPF, so the list itself is not built here.)
    /// </summary>
    [Collection("Domain database")]
    public class CakeOrderDraftsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cakedrafts-" + Guid.NewGuid().ToString("N"));

        public CakeOrderDraftsTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void The_drafts_list_shows_the_kept_drafts_only()
        {
            var repository = ObjectsContainer.GetObject<IAppointmentRepository>(false);
            string msg;
            Assert.True(repository.SaveAppointment(new AppointmentModel { uid = 7001, customerName = "Li", customerTel = "13800000001", customerUid = 55, isTemp = true, createdDatetime = DateTime.Now }, out msg), msg);
            Assert.True(repository.SaveAppointment(new AppointmentModel { uid = 7002, customerName = "Wang", customerTel = "13800000002", isTemp = false, createdDatetime = DateTime.Now }, out msg), msg);

            var draft = Assert.Single(repository.GetTempAppointmentForDB());
            Assert.Equal(7001, draft.uid);
            Assert.Equal(55, draft.customerUid);
            Assert.Equal("Li", draft.customerName);
            Assert.Equal("13800000001", draft.customerTel);
        }
    }
}
