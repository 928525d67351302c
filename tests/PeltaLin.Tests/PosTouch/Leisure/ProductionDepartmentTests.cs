/*
 * Tests which production departments a cake order can be sent to, against a local listener that
 * gives a set JSON reply and records every request path. The constructor maps IAppointmentServices
 * only when nothing is mapped yet and remembers whether it did. Dispose then removes that mapping
 * only if this class added it, so a mapping from elsewhere stays.
 */
using System;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Leisure
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Tests.PosTouch.Members;
    using global::PosTouch.ViewModels;

    /// <summary>
    /// The production departments a cake order can be sent to (ProductOrderProductionDepartmentHelper), against the
    /// store back end of the till's area on 127.0.0.1, with the services mapped as the program's start maps them.
    /// </summary>
    [Collection("Domain database")]
    public class ProductionDepartmentTests : IDisposable
    {
        private readonly StoreBackEndListener store = new StoreBackEndListener();
        private readonly bool mappedAppointments;

        public ProductionDepartmentTests()
        {
            // True only when no IAppointmentServices was mapped before this test; the lookup
            // passes true as its second argument and the result is compared with null.
            mappedAppointments = InstanceFactory.Current.GetInstance<IAppointmentServices>(null, true) == null;
            InstanceFactory.Current.MapDelegateIfNotExit<IAppointmentServices>(() => new AppointmentServices());
        }

        public void Dispose()
        {
            if (mappedAppointments) InstanceFactory.Current.RemoveMap<IAppointmentServices>(null);
            store.Dispose();
        }

        [Fact]
        public void WithoutReceivingStoreConfig_DepartmentsAreTheSiblingStores_PleaseSelectFirst_CurrentStoreAdded()
        {
            // The back end answers with one sibling store, id 7.
            store.Reply = "{\"status\":\"success\",\"data\":[{\"userId\":7,\"company\":\"Branch Seven\"}]}";

            int defaultUid;
            var departments = ProductOrderProductionDepartmentHelper.BuildWebOrderProductionDepartmentShop(out defaultUid);

            Assert.Equal(0, defaultUid);
            // The first entry, 0, is the please-select choice, which is also the default; 42 is
            // the till's own store, added although the reply holds only store 7, and 7 comes last.
            Assert.Equal(new object[] { 0, 42, 7 }, departments.Select(o => o.Value).ToArray());
            Assert.Equal(new[] { "Store One", "Branch Seven" }, departments.Skip(1).Select(o => o.Text).ToArray());
            Assert.Contains(store.Requests, r => r.StartsWith("/peltalin-api2/pos/v1/user/queryAllBrotherUsers"));
        }

        [Fact]
        public void SiblingStoresRefusedWithoutData_AreAnEmptyList()
        {
            // An error reply that has messages but no data.
            store.Reply = "{\"status\":\"error\",\"messages\":[\"busy\"]}";

            var stores = new BrotherUserServices().QueryAllBrotherUsers();

            // The sibling store query returns an empty list, not null, when the back end refuses.
            Assert.NotNull(stores);
            Assert.Empty(stores);
        }
    }
}
