/*
 * Boots the till's domain on a throwaway SQLite file for each test. It then checks the repository
 * mappings that the start creates, and the two HostPrintHelper prints. Each test swaps the host
 * client action for RecordingHostAction, so the helper's requests land in an in-memory list and
 * the built request can be inspected. The "Domain database" collection keeps these tests from
 * running in parallel with others that share the same static containers and database connections.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using global::PosTouch;
    using global::PosTouch.ViewModels.ChineseFoodPage.Print;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.HostExtension.Objects;
    using PeltaLin.HostExtension.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;

    /// <summary>
    /// The table screens at the till's start (the program maps the repositories they read) and their host
    /// prints: the kitchen display order and the table bill go to the host's print action (HostPrintHelper).
    /// </summary>
    [Collection("Domain database")]
    public class TableHostPrintTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID folder under the temp path for each test instance. Dispose deletes it from
        /// two levels above the file, which removes PosDB and the folder together.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "cf-print-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");
        // the host client action the prints go through: the till maps its BaseClientAction, which reads the floor's host
        // link (ChineseFoodSpaceManageViewModel, whose WPF brush fields Mono cannot load); here one that records them
        private static RecordingHostAction currentHost;
        private readonly RecordingHostAction host = new RecordingHostAction();

        public TableHostPrintTests()
        {
            Program.InitializeDomain(dbFile);
            // The static field is set before mapping, and the mapped delegate reads it at resolve
            // time. Every resolve therefore returns the recorder of the test now running.
            currentHost = host;
            InstanceFactory.Current.MapDelegateIfExitReplace<IBaseClientAction>(() => currentHost);
        }

        public void Dispose()
        {
            // Pooled connections can still hold the database file. Clearing them first lets the
            // recursive delete remove it.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        [Fact]
        public void The_start_maps_the_repositories_the_table_screens_read()
        {
            Assert.IsType<TableStatusRepository>(ObjectsContainer.GetObject<ITableStatusRepository>());
            Assert.IsType<PendingOrderRepository>(ObjectsContainer.GetObject<IPendingOrderRepository>());
            Assert.IsType<ThirdCouponInfoRepository>(ObjectsContainer.GetObject<IThirdCouponInfoRepository>());
            Assert.IsType<ServiceBellRepository>(ObjectsContainer.GetObject<IServiceBellRepository>());
            Assert.IsType<TableStatusLockRepository>(ObjectsContainer.GetObject<ITableStatusLockRepository>());
            Assert.IsType<AppointmentTableStatusRepository>(ObjectsContainer.GetObject<IAppointmentTableStatusRepository>());
        }

        [Fact]
        public void A_kitchen_order_goes_to_the_hosts_kitchen_display_printer()
        {
            var order = new KitchenOrder { OrderSn = "A-12" };
            string msg;

            // One call makes exactly one common request with one print item. That item carries the
            // KDSPrint action, printer 77, the very same order object (not a copy) and the data
            // string unchanged.
            Assert.True(HostPrintHelper.DoKDS(77, order, "{\"items\":[]}", out msg));

            var item = host.CommonRequests.Single().PrintItems.Single();
            Assert.Equal(PrintAction.KDSPrint, item.Action);
            Assert.Equal(77, item.PrinterUId);
            Assert.Same(order, item.KDSNoticeModel.KitchenOrder);
            Assert.Equal("{\"items\":[]}", item.KDSNoticeModel.Data);
        }

        [Fact]
        public void A_kitchen_order_without_data_is_not_sent()
        {
            string msg;
            // Empty data is refused before any request is made. The message is set, and the
            // recorder stays empty.
            Assert.False(HostPrintHelper.DoKDS(77, new KitchenOrder(), "", out msg));
            Assert.Equal("KDS厨打数据不能为空", msg);
            Assert.Empty(host.CommonRequests);
        }

        [Fact]
        public void A_table_bill_goes_to_the_host_with_its_template_at_least_once()
        {
            // Starts from the till's bill template, then sets the queue number and people count
            // the bill shows.
            var bill = global::PosTouch.P.BillTemp.GetTemplate();
            bill.LineUp = "A1";
            bill.PeopleQty = 4;
            string msg;

            // A count of 0 is passed, yet the item asserts PrintCount 1, so the helper raises the
            // count to at least one. The description passes through as given.
            Assert.True(HostPrintHelper.BillPrint(bill, 0, "压桌单", out msg), msg);

            var item = host.CommonRequests.Single().PrintItems.Single();
            Assert.Equal(PrintAction.BillTicket, item.Action);
            Assert.Equal(1, item.PrintCount);
            Assert.Equal("压桌单", item.Description);
            Assert.False(string.IsNullOrEmpty(item.Template));
        }

        /// <summary>
        /// Fake host action. Print succeeds without recording anything. CommonPrint, the path both
        /// helpers use, keeps every request it is given.
        /// </summary>
        private class RecordingHostAction : IBaseClientAction
        {
            public List<PrintReceiptCommonRequestModel> CommonRequests { get; } = new List<PrintReceiptCommonRequestModel>();

            public bool Print(PrintReceiptRequestModel printReceiptRequestModel, out string msg)
            {
                msg = string.Empty;
                return true;
            }

            public bool CommonPrint(PrintReceiptCommonRequestModel printReceiptCommonRequestModel, out string msg)
            {
                msg = string.Empty;
                CommonRequests.Add(printReceiptCommonRequestModel);
                return true;
            }
        }
    }
}
