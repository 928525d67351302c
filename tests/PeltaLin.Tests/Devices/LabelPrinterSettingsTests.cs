/*
 * Checks that the label printers saved in the till's posDB settings come out of PrintService as
 * the device framework's label adapters. Each test instance points the domain at a database file
 * under its own new temp folder and takes the settings repository from ObjectsContainer. Dispose
 * closes the PosDb connections and clears the SQLite pools before it deletes that folder, and the
 * Domain database collection keeps these tests from running in parallel with others that share the
 * connection factory.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

    /// <summary>The printer settings of 061's PrintDataProvider (mapped by ObjectInitializer) for a label job:
    /// the label printers saved in the till's posDB settings become the device framework's label adapters.</summary>
    [Collection("Domain database")]
    public class LabelPrinterSettingsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "labelprinters-" + Guid.NewGuid().ToString("N"));
        private readonly ISystemSettingRepository settings;

        public LabelPrinterSettingsTests()
        {
            // Connections that other tests left open on PosDb are closed first, so this test
            // starts from its own database file.
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite connections can keep the database file open, so the pools are cleared
            // before the folder is deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_label_job_gets_the_network_and_usb_label_printers_and_a_d31_usb_printer_turns_the_label()
        {
            const string usbPath = @"\\?\usb#vid_2d37&pid_d31a#5&2e1&0&1#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}";
            settings.Set(SystemSettingKey.TicketPrintAddress, "192.168.1.80");
            settings.Set(SystemSettingKey.UsbPrintRealRegistryKey, usbPath);
            var service = new PrintService();

            // Only an address was saved, so the network label adapter's port comes out as 9100.
            var net = service.PrecheckPrinterAdapter(PrintAction.Label).OfType<NetBarcodePrinter>().Single();
            Assert.Equal("192.168.1.80:9100", net.Address + ":" + net.Port);
            // The USB adapter is taken from CreatePrintersWithSettings, using the
            // IPrintSettingsConfiguration the container maps. Its DevicePath must equal the saved
            // registry path exactly.
            var usb = service.CreatePrintersWithSettings(PrintAction.Label, ObjectsContainer.GetObject<IPrintSettingsConfiguration>()).OfType<UsbBarcodePrinter>().Single();
            Assert.Equal(usbPath, usb.DevicePath);
            // The device path saved for this printer makes the label direction Landscape.
            Assert.Equal((int)PrintDirectionEnum.Landscape, usb.Settings.LabelDirection);
        }
    }
}
