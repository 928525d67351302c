/*
 * Checks that a web order's kitchen ticket prints the order's day sequence as its table number.
 * The test adds dish 901 to the fixture's posDB and listens on the loopback printer port. It then
 * starts the host and sends a kitchen print request whose ticket data carries the web order. The
 * kitchen print service prints it, and the test decodes the bytes the listener received as
 * GB18030.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostService.Services;
using PeltaLin.HostService.Services.Print;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    using DBConnectionFactory = global::PeltaLin.Domain.Objects.DBConnectionFactory;
    using Databases = global::PeltaLin.Domain.Objects.Databases;

    /// <summary>
    /// A web order's kitchen ticket, as a terminal uploads its ticket data to the host: 033
    /// KitchenTicketController takes the ticket's line-up number from the web order
    /// (ITicketServices.GetLineUp), here its day sequence, and prints it on the kitchen printer at
    /// 127.0.0.1 (set-up of the host kitchen print test).
    /// </summary>
    public partial class HostKitchenTicketPrintTests
    {
        [Fact]
        public void A_web_orders_kitchen_ticket_carries_the_orders_line_up_number()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // The fixture's cate row sends product 901 to printer 31, so this row makes the
                // dish print on the loopback printer.
                connection.ExecuteNonQuery("INSERT INTO product (uId, userId, name, sellPrice, enable) VALUES (901, 1, 'Noodles', 12, 1)");
            }
            var listener = new TcpListener(IPAddress.Loopback, PrinterPort);
            listener.Start();
            try
            {
                var received = ReceiveAsync(listener);
                string msg;
                Assert.True(service.StartServer(out msg), msg);

                // The order's daySeq "M12" is the value checked on the table line below; the
                // ticket's Sn and WebOrderNO carry the same order number, "MT81".
                var order = new SocketOrder { Id = 81, OrderNO = "MT81", OrderSource = "meituan", DeliveryType = 2, daySeq = "M12", Datetime = DateTime.Now };
                var ticket = new Ticket { UId = 801, UserId = 1, Sn = "MT81", WebOrderNO = "MT81", Datetime = DateTime.Now };
                var item = new TicketItem { UId = 8011, TicketUId = 801, ProductUId = 901, Name = "Noodles", Quantity = 2, SellPrice = 12m, TotalAmount = 24m };
                var request = new PrintReceiptRequestModel
                {
                    ClientPrintData = new ClientPrintData { KitchenPrintData = new ClientPrintData_KitchenPrint { TicketPrintData = new ClientPrintData_TicketPrint { Ticket = ticket, Items = new List<TicketItem> { item }, SocketOrder = order } } },
                    UserId = 1,
                    FromDeviceId = "dev-w",
                };
                // Single also asserts that the start registered exactly one service for kitchen
                // print data.
                var kitchen = (KitchenTicketPrintService)PrintReceiptService.GetInstances(request.ClientPrintData).Single();
                var context = new PrintSRContext(request);
                kitchen.AddPrintSRContext(context);
                Assert.True(kitchen.DoKitchenPrint(context, out msg), msg);

                // ReceiveAsync ends after three quiet seconds, so waiting 30 seconds leaves room
                // for the print to arrive.
                Assert.True(received.Wait(TimeSpan.FromSeconds(30)), "no print reached the kitchen printer at 127.0.0.1:" + PrinterPort);
                string text = Encoding.GetEncoding("GB18030").GetString(received.Result);
                Assert.Contains("Noodles", text);
                // the order's number on the table line (after the line's alignment command)
                Assert.Contains("桌号", text);
                // The template's table line ends in a newline right after the number, so "M12\n"
                // would not match a longer number such as "M123".
                Assert.Contains("M12\n", text);
            }
            finally
            {
                // Stopping the listener in finally frees port 9100 for the next test, even when an
                // assertion fails.
                listener.Stop();
            }
        }
    }
}
