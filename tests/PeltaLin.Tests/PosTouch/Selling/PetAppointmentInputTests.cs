using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Selling
{
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// The pet appointment's way into the till's cart (074 _Model/PetAppointmentInput with its context): a
    /// boarding appointment keeps the booked quantities and the booked price of a consumption product; boarding
    /// appointments merged into one ticket count each other product once, at the list price, and add up their
    /// prepayments; a product the store no longer has stops the conversion. Products are read from a posDB
    /// through the repositories ObjectInitializer maps.
    /// </summary>
    [Collection("Domain database")]
    public class PetAppointmentInputTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pet-appointment-" + Guid.NewGuid().ToString("N"));
        private readonly ShoppingcartInstance cart;

        public PetAppointmentInputTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(901, 'Bath', 60, 0, 100, 1), (902, 'Snack', 8, 3, 100, 1)");
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        private static AppointmentModel Appointment(long uid, decimal? prepay, params AppointmentProduct[] products)
        {
            return new AppointmentModel { uid = uid, prepayAount = prepay, beginDateTime = new DateTime(2026, 5, 1, 10, 0, 0), products = products.ToList() };
        }

        [Fact]
        public void Boarding_keeps_booked_quantities_and_price_merged_boarding_counts_once_at_list_price_and_sums_prepayments()
        {
            var input = new PetAppointmentInput(cart);
            V_Ticket ticket;
            string msg;

            // one boarding appointment: 3 baths as booked, the snack (a consumption product) at its booked 5.50
            var single = PetAppointmentInput.CreatePetFosterageAppointment(
                Appointment(71, 20M, new AppointmentProduct(901, 3), new AppointmentProduct(902, 2) { productType = 2, appointAmount = 5.50M }), 7001);
            Assert.True(input.TryBuildVTicket(single, out ticket, out msg), msg);
            Assert.Equal(7001L, ticket.AppointmentTicketUId);
            Assert.Equal(71L, ticket.AppointmentUid);
            Assert.True(ticket.isPetFoster);
            Assert.Equal(new[] { 3M, 2M }, ticket.Items.Select(o => o.Quantity).ToArray());
            Assert.Equal(5.50M, ticket.Items[1].Price);

            // two boarding appointments on one ticket: each product once, list price, prepayments added up
            var merged = PetAppointmentInput.CreatePetFosterageMergeAppointment(new[]
            {
                Appointment(72, 20M, new AppointmentProduct(901, 3)),
                Appointment(73, null, new AppointmentProduct(902, 2) { productType = 2, appointAmount = 5.50M }),
            }, 7002);
            Assert.True(input.TryBuildVTicket(merged, out ticket, out msg), msg);
            Assert.Equal(0L, ticket.AppointmentUid);
            Assert.Equal(20M, ticket.Deposit);
            Assert.Equal(new[] { 1M, 1M }, ticket.Items.Select(o => o.Quantity).ToArray());
            Assert.Equal(8M, ticket.Items[1].Price);
            Assert.Same(ticket.Items.Last(), ticket.SelectedItem);

            // a product the store no longer has stops the conversion with its uid in the message
            var gone = PetAppointmentInput.CreatePetAppointment(Appointment(74, null, new AppointmentProduct(999, 1)), 7003);
            Assert.False(input.TryBuildVTicket(gone, out ticket, out msg));
            Assert.Contains("999", msg);
        }
    }
}
