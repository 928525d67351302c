using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    // Paying by a scanned payment code on the till's scan-pay device (PaymentModule
    // OKCashierScanCodePayment over LocalScanCodeRecordPayment): the device's answer is stored in the
    // till's posDB (unionPayResult, the repository the host maps) and, when approved, its certificate
    // goes on the ticket. The device can't be had here: a stand-in answers for it.
    [Collection("Domain database")]
    public class ScanCodeDevicePaymentTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "scan-pay-" + Guid.NewGuid().ToString("N"));

        // Stand-in of the scan-pay device: approves a code starting with "13" as a WeChat payment.
        private class Device : IPayDevice
        {
            public readonly List<PayDeviceRequest> Requests = new List<PayDeviceRequest>();

            public bool Enable => true;

            public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
            {
                Requests.Add(request);
                var approved = request.QRCCode != null && request.QRCCode.StartsWith("13");
                result = new PayDeviceResult
                {
                    RetCode = approved ? "00" : "05",
                    Message = approved ? "交易成功" : "用户余额不足",
                    Amount = request.Amount.ToString("0.00"),
                    CertificateNumber = approved ? "C000123" : null,
                    PaymentMode = approved ? "微信" : null,
                };
                return approved;
            }
        }

        private readonly Device device = new Device();

        public ScanCodeDevicePaymentTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // the terminal under the name the device framework gives it
            InstanceFactory.Current.MapDelegate<IPayDevice>(() => device, "PayDevice" + PayDeviceType.OK_CASHIER);
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private bool Pay(PaymentRulesTests.Cart cart, OKCashierScanCodePayment payment, string code, out string progress)
        {
            cart.OnPaymentSelected(payment, out _);
            cart.RequestPayAmount = cart.PayableAmount;
            Assert.True(payment.Caculate(cart, out var msg), msg);
            Assert.True(payment.SetScanCode(code, out msg), msg);
            string last = null;
            var paid = payment.DoPay(step => last = step.Message);
            progress = last;
            return paid;
        }

        private long Rows(string where)
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM unionPayResult WHERE " + where;
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        [Fact]
        public void ScannedCode_ApprovedByTheDevice_PaysTheOrder_AndPutsTheCertificateOnTheTicket()
        {
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = new OKCashierScanCodePayment(61, "扫码支付", "okcashier");

            Assert.True(Pay(cart, payment, "134567890123456789", out var progress), progress);

            Assert.Equal(PayStatus.Paid, payment.PayStatus);
            Assert.Equal(70m, device.Requests[0].Amount);
            Assert.Equal("C000123", cart.OKPayInfo?.CertificateNumber);
            Assert.Equal("微信", payment.PaymentName);
            Assert.Equal(1L, Rows("certificateNumber = 'C000123' AND orderUId = '1'"));
        }

        // The customer's first code is refused and another is scanned: the second charge goes to the device
        // under a trade number of its own, not again under the refused one's.
        [Fact]
        public void AnotherCode_AfterARefusal_IsChargedUnderANewTradeNumber()
        {
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = new OKCashierScanCodePayment(61, "扫码支付", "okcashier");
            Assert.False(Pay(cart, payment, "289999999999999999", out _));

            Assert.True(Pay(cart, payment, "134567890123456789", out var progress), progress);

            Assert.Equal(2, device.Requests.Count);
            Assert.False(string.IsNullOrEmpty(device.Requests[1].MerchantTradeNumber));
            Assert.NotEqual(device.Requests[0].MerchantTradeNumber, device.Requests[1].MerchantTradeNumber);
        }

        [Fact]
        public void ScannedCode_RefusedByTheDevice_LeavesTheOrderUnpaid()
        {
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = new OKCashierScanCodePayment(61, "扫码支付", "okcashier");

            Assert.False(Pay(cart, payment, "289999999999999999", out var progress));

            Assert.Equal(PayStatus.Error, payment.PayStatus);
            Assert.Contains("余额不足", progress);
            Assert.Null(cart.OKPayInfo);
            Assert.Equal(1L, Rows("retCode = '05'"));   // the refusal is kept too, for a later void or query
        }
    }
}
