using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.PosTouch.TicketOperations
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// What the ticket module's history asks the till for, as the till's start subscribes it, over a till
    /// posDB holding a sale (tea and cake, paid in cash): the reprint of the sale (063 TicketPrintViewModel
    /// raises StartPrintTicketEvent), queued on the till's print path to the store's network ticket printer
    /// on 127.0.0.1 (a TCP listener on its port takes the ESC/POS bytes), and the change of the paid sale
    /// (063 ChangeTicketViewModel raises ChangeOrderEvent), whose context the payment module's page settles.
    /// The page, its request (StoreOrderRequestPaymentArgs, a window owner) and the submit (on the WPF
    /// dispatcher) are WPF, which Mono cannot load: the context the answer builds is saved here as the
    /// page's completion saves it.
    /// </summary>
    [Collection("Domain database")]
    public class TicketReprintAndChangeTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ticket-ops-" + Guid.NewGuid().ToString("N"));
        private readonly Ticket sale = new Ticket { UId = 1001, Sn = "20240501123000001", Datetime = new DateTime(2024, 5, 1, 12, 30, 0), TotalAmount = 30M, Discount = 100M, IsComplete = 1 };
        private readonly List<TicketItem> items = new List<TicketItem>
        {
            new TicketItem { UId = 2001, TicketUId = 1001, ProductUId = 701, Name = "Tea", Quantity = 2, SellPrice = 12.5M, RealPrice = 12.5M, Discount = 100M, TotalAmount = 25M },
            new TicketItem { UId = 2002, TicketUId = 1001, ProductUId = 702, Name = "Cake", Quantity = 1, SellPrice = 5M, RealPrice = 5M, Discount = 100M, TotalAmount = 5M },
        };
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly List<TicketPayment> payments = new List<TicketPayment> { new TicketPayment { UId = 3001, TicketUId = 1001, PayMethod = "现金", PayMethodCode = 1, Amount = 30M } };

        public TicketReprintAndChangeTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO userOption (userId, selectedKitchenPrinterTemplate, selectedTicketPrinterTemplate) VALUES (1, 80, 80)");
            }
            ((PeltaLin.Domain.Repositories.Implementations.UserOptionRepository)ObjectsContainer.GetObject<IUserOptionRepository>()).ClearCache();
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");
            Assert.True(ObjectsContainer.GetObject<ITicketRepository>().AddTicket(sale, payments, items));
            // the signed-in store account (the receipt's template reads it)
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { UserId = "1" });
        }

        public void Dispose()
        {
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void A_saved_ticket_reprinted_from_the_history_reaches_the_network_ticket_printer_and_without_one_answers_its_error()
        {
            var request = new StartPrintTicketEventArgs { Ticket = sale, TicketItems = items, TicketPayment = payments, DoPrintPaymentTicket = true };
            StartPrintTicketEvent.Current.RaiseEvent(request);
            Assert.False(request.Success);
            Assert.Equal("未设置小票打印机", request.ErrorMessage);

            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.CashierNetPrintAddress, "127.0.0.1");
            var listener = StartPrinter();
            try
            {
                var received = Receive(listener);
                request = new StartPrintTicketEventArgs { Ticket = sale, TicketItems = items, TicketPayment = payments, DoPrintPaymentTicket = true };
                StartPrintTicketEvent.Current.RaiseEvent(request);
                Assert.True(request.Success, request.ErrorMessage);

                Assert.True(received.Wait(TimeSpan.FromSeconds(60)));
                var text = Encoding.GetEncoding("GB18030").GetString(received.Result);
                Assert.Contains("\u001b@", text); // ESC @, the printer reset
                Assert.Contains("20240501123000001", text);
                Assert.Contains("Tea", text);
                Assert.Contains("【补打单】", text);
                Assert.Contains("支付方式：现金:30", text); // the cash payment and its amount, not the type's name
                Assert.DoesNotContain("TicketPayment", text);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void A_reprint_of_the_labels_sends_one_cashier_label_per_sold_unit_to_the_label_printer()
        {
            // label jobs other tests queued go out before the label printer is pointed here
            Assert.True(global::PosTouch.AppPrinter.getAppPrinter().AddTagItem(new List<string>(), null, "", null).Wait(10000));
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.LabelPrinterIP, "127.0.0.1", "");
            // the products of the lines, as the history loads them (none is flagged in attribute1, and the
            // setting to label only flagged products is left at its default)
            foreach (var item in items)
            {
                item.SdkProduct = new Product { uId = item.ProductUId, name = item.Name };
            }
            var listener = StartPrinter();
            try
            {
                var received = ReceiveLabels(listener, 3);
                var request = new StartPrintTicketEventArgs { Ticket = sale, TicketItems = items, TicketPayment = payments, DoPrintTag = true };
                StartPrintTicketEvent.Current.RaiseEvent(request);
                Assert.True(request.Success, request.ErrorMessage);

                Assert.True(received.Wait(TimeSpan.FromSeconds(60)));
                Assert.Equal(2, received.Result.Count(l => l.Contains("品名:Tea")));
                Assert.Equal(1, received.Result.Count(l => l.Contains("品名:Cake")));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void A_change_of_the_paid_sale_is_saved_in_posDB_as_a_new_ticket_of_the_sold_lines_and_the_paid_payments()
        {
            var change = new ChangeOrderEventArgs
            {
                Ticket = sale,
                TicketItems = items,
                ChangeOrderInfo = new ChangeOrderInfo(sale, payments, new List<ChangeOrderConsumedCouponInfo>())
            };
            // the context the till's answer to ChangeOrderEvent hands to the payment page, and the save the
            // page's completion makes before it submits the change (the submit waits on the WPF dispatcher)
            var context = global::PosTouch.ViewModels.Payments.ChangeOrderRequest.CreateContext(change);
            Assert.Equal(30M, context.OrderAmount);
            string message;
            Assert.True(context.OnCompletedBefore(out message), message);

            var repository = ObjectsContainer.GetObject<ITicketRepository>();
            var changed = repository.GetByTicketUid(context.Ticket.UId);
            Assert.NotEqual(sale.UId, changed.UId);
            Assert.Equal(30M, changed.TotalAmount);
            Assert.Equal(new[] { "Tea 2 25", "Cake 1 5" }, repository.GetTicketItemByTicketId(changed.UId).Select(o => o.Name + " " + o.Quantity.ToString("0.##") + " " + o.TotalAmount.ToString("0.##")));
            // the original sale's cash counts as paid on the new ticket
            var payment = Assert.Single(repository.GetTicketPaymentByTicketId(changed.UId));
            Assert.Equal(1, payment.PayMethodCode);
            Assert.Equal(30M, payment.Amount);
            Assert.NotEqual(1, repository.GetByTicketUid(sale.UId).Reversed);
        }

        /// <summary>The ticket printer's port (9100), once no other run on this machine holds it (three minutes at most).</summary>
        private static TcpListener StartPrinter()
        {
            for (int i = 0; ; i++)
            {
                var listener = new TcpListener(IPAddress.Loopback, 9100);
                try
                {
                    listener.Start();
                    return listener;
                }
                catch (SocketException) when (i < 180)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }

        /// <summary>The label printer: the given number of connections, one label each, as it gets them.</summary>
        private static Task<List<string>> ReceiveLabels(TcpListener listener, int count)
        {
            return Task.Run(() =>
            {
                var result = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        result.Add(Encoding.Default.GetString(memory.ToArray())); // as the label printer sends it (NetTagPrinter)
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// The ticket printer: the bytes of the connections the till opens, each read until it goes quiet,
        /// until none comes for a few seconds after the first; it answers each real-time status request
        /// (DLE EOT n) with "online, no error" (0x12).
        /// </summary>
        private static Task<byte[]> Receive(TcpListener listener)
        {
            return Task.Run(() =>
            {
                var buffer = new MemoryStream();
                var wait = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < wait)
                {
                    if (!listener.Pending())
                    {
                        System.Threading.Thread.Sleep(50);
                        continue;
                    }
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var chunk = new byte[4096];
                        client.ReceiveTimeout = 3000;
                        try
                        {
                            int n;
                            while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                for (int i = 0; i + 1 < n; i++)
                                {
                                    if (chunk[i] == 0x10 && chunk[i + 1] == 0x04)
                                    {
                                        stream.WriteByte(0x12);
                                    }
                                }
                            }
                        }
                        catch (IOException)
                        {
                        }
                    }
                    wait = DateTime.Now.AddSeconds(3);
                }
                return buffer.ToArray();
            });
        }
    }
}
