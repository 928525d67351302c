using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using global::PosTouch.ViewModels.Appointment.ChineseFood;

    /// <summary>
    /// The table booking of the restaurant edition (AddAppointmentViewModel) over the till's posDB: the areas'
    /// tables, and the tables already booked around the booking's time (open bookings within two hours) marked
    /// and counted per area.
    /// </summary>
    [Collection("Domain database")]
    public class TableBookingTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-booking-" + Guid.NewGuid().ToString("N"));

        public TableBookingTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name, areaType, sortNo) VALUES(1, 'Hall', 0, 1), (2, 'Terrace', 0, 2)");
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType) VALUES(11, 1, 'A1', 1, 0), (12, 1, 'A2', 1, 0), (13, 1, 'A3', 1, 0), (21, 2, 'T1', 1, 0)");
                // A1 booked at 18:30 (open), A2 booked at 18:00 but already seated, A3 booked for 22:00, T1 booked at 19:30
                connection.ExecuteNonQuery("INSERT INTO appointmentTableStatus(tableUid, appointmentUid, appointmentTime, isCompleted, peopleCount) VALUES" +
                    "(11, 1, '2026-05-01 18:30:00', 0, 4), (12, 2, '2026-05-01 18:00:00', 1, 2), (13, 3, '2026-05-01 22:00:00', 0, 6), (21, 4, '2026-05-01 19:30:00', 0, 2)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Tables_with_an_open_booking_within_two_hours_are_marked_booked_and_counted_per_area()
        {
            var booking = new AddAppointmentViewModel(new DateTime(2026, 5, 1, 18, 0, 0));

            // A1 (18:30) and T1 (19:30) are within two hours; A2 is seated already, A3 (22:00) is too far
            Assert.Equal(new[] { "A1", "T1" }, booking.TableItems.Where(o => o.IsBooked).Select(o => o.Name).OrderBy(o => o).ToArray());
            Assert.Equal(2, booking.Areas[0].BookedTableCount); // the "all" tab
            Assert.Equal(1, booking.Areas.Single(o => o.CurrentArea?.UId == 1).BookedTableCount);
            Assert.Equal(4, booking.Tables.Count);               // the "all" tab lists every table

            booking.ReloadData(new DateTime(2026, 5, 1, 22, 0, 0)); // later: only A3 (22:00) is near, T1 (19:30) is past two hours
            Assert.Equal(new[] { "A3" }, booking.TableItems.Where(o => o.IsBooked).Select(o => o.Name).ToArray());

            booking.RefreshArea(booking.Areas.Single(o => o.CurrentArea?.UId == 2));
            booking.Tables.Single().IsSelected = true;
            Assert.Equal("T1", booking.OrderTableCount);
            Assert.Equal(1, booking.Areas.Single(o => o.CurrentArea?.UId == 2).SelectedTableCount);
        }
    }
}
