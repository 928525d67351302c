using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// The payment methods the payment page offers an order: as it loads, 044's PaymentMethodsViewModel builds the
        /// entrance's methods (PaymentServices.GetPayments) and keeps those whose Premise holds. The page, the list and
        /// the payment view models derive Bindable (no PresentationFramework under Mono), so the test makes the list's
        /// two calls: cash, the member balance, the bank card and the saved enabled custom method are offered; a device
        /// payment without its terminal is built (a device type no class serves included) and left out.
        /// </summary>
        [Fact]
        public void The_payment_page_offers_cash_and_the_enabled_methods_and_leaves_out_the_payments_without_a_terminal()
        {
            global::PosTouch.DAL.DBHelper.ExecuteCommand("INSERT INTO customPaymethod(enable, uId, code, name) VALUES(1, 71, 1071, '挂账'), (0, 72, 1072, '停用')");

            var payments = new PaymentServices().GetPayments(PaymentEntrance.Default, false, true).ToList();
            string msg;
            var offered = payments.Where(o => o.Premise(out msg)).Select(o => o.GetPaymentCode()).ToList();

            foreach (var code in new[] { 1, 2, 3, 1071 }) // 现金, 储值卡, 银联 (no card reader: recorded by hand), the saved custom method
            {
                Assert.Contains(code, offered);
            }
            Assert.DoesNotContain(payments, o => o.GetPaymentCode() == 1072);
            Assert.Contains(payments, o => o.GetPaymentCode() == 34); // 总公司预付卡: its device type has no class
            Assert.DoesNotContain(34, offered);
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
