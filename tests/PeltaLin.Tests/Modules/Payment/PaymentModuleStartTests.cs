using System;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    /// <summary>
    /// The payment module as the till maps it: PosTouch's start (Program.InitializeDomain on an empty folder)
    /// and the module's services (ModuleMain.MapServices, run at ApplicationInitialized).
    /// </summary>
    [Collection("Domain database")]
    public class PaymentModuleStartTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pay-start-" + Guid.NewGuid().ToString("N"));

        public PaymentModuleStartTests()
        {
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            PeltaLin.PaymentModule.ModuleMain.MapServices();
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The print mode the cashier saves for the payment page (PaymentSettingsViewModel.Save, through the mapped
        /// settings service) is the one a refund prints by (DefaultRefundProcess.InitPrintTicket reads the mapped
        /// service's settings). The refund process (DefaultRefundProcess, which PaymentPageViewModel.StartRefund runs)
        /// and the page derive PeltaLin.Core.Bindable, whose constructor reads System.Windows.Application.Current:
        /// constructing either under Mono fails loading PresentationFramework, so the test makes the two service
        /// calls they make.
        /// </summary>
        [Fact]
        public void The_print_mode_saved_for_the_payment_page_is_the_one_a_refund_reads()
        {
            var settings = ObjectsContainer.GetObject<IPaymentSettingsService>(false).GetSettings();
            Assert.Equal(PrintTicketMode.NoPrint, settings.CurrentPrintTicketMode);
            settings.CurrentPrintTicketMode = PrintTicketMode.ManualPrint;
            Assert.True(ObjectsContainer.GetObject<IPaymentSettingsService>(false).SaveSettings(settings));

            Assert.Equal(PrintTicketMode.ManualPrint, ObjectsContainer.GetObject<IPaymentSettingsService>().GetSettings().CurrentPrintTicketMode);
        }

        /// <summary>A device payment whose terminal's library is not installed is refused before paying.</summary>
        [Fact]
        public void A_device_payment_without_its_terminal_reports_the_device_unavailable()
        {
            var payment = new LianDiA8PosPayment(PayDeviceType.LianDiA8POS, -1325, "联迪A8", "LianDiA8");

            Assert.False(payment.Premise(out var msg));
            Assert.Contains("不可用", msg);
            Assert.False(payment.DoPay(null));
        }
    }
}
