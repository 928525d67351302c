/*
 * Checks that a refund request built by the LANDI AxPOS A8S device from an earlier QR sale carries
 * that sale's ticket number to the terminal. A background task plays the terminal: it accepts one
 * HTTP request on a free loopback port, keeps the raw body, answers with REJCODE 00 and hands the
 * body back through its Result. The device is pointed at that port, builds the refund with
 * CreateRefundRequest and sends it with CallDevice.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    /// <summary>
    /// The LANDI AxPOS A8S terminal of the device framework, driven over HTTP against a terminal on
    /// the loopback: a QR refund built from the stored payment names the original ticket.
    /// </summary>
    [Collection("Domain database")]
    public class LANDIAxPOSA8SDeviceTests : IDisposable
    {
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public void Dispose()
        {
            till.Dispose();
        }

        [Fact]
        public void A_QR_refund_built_from_the_payment_sends_the_original_ticket_number()
        {
            // Port 0 makes the OS hand out a free port. The probe listener is stopped so that
            // HttpListener can bind the same port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + port + "/");
                listener.Start();
                var terminal = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }
                    // A REJCODE of 00 is the reply this test treats as success, which is why
                    // CallDevice is expected to return true.
                    var reply = Encoding.UTF8.GetBytes("{\"REJCODE\":\"00\"}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                    return body;
                });

                var device = new LANDIAxPOSA8SDevice { DeviceIP = IPAddress.Loopback.ToString(), Port = port };
                // The stored payment is a QR sale with ticket T20240305001; the refund built from
                // it must name that ticket as the original.
                var paid = new PayDeviceResult { RetCode = "00", Amount = "12.34", Currency = "156", PaymentMode = LANDIAxPOSA8SDevice.BusinessIds.SALE_QR, TransTicketNo = "T20240305001" };
                var request = ((IPayDeviceRequestFactory)device).CreateRefundRequest(paid);

                PayDeviceResult result;
                Assert.True(device.CallDevice(request, out result));
                // Result blocks until the terminal task has read the whole body. The key=value
                // pair is matched as a substring, so other fields may surround it.
                Assert.Contains("ORIG_TRANS_TICKET_NO=T20240305001", terminal.Result);
            }
        }
    }
}
