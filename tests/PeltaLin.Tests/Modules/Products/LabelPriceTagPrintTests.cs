/*
 * Checks label printing from the label and price-tag window over a fresh posDB, following the
 * steps its pages take. The constructor builds the posDB in a temp folder, sets the account's
 * company and seeds three products. Product 901 has attribute1 Red, 902 has the flag y and 903 has
 * none. It also sets a 40*30 label size. The print test stands up a fake network label printer on
 * loopback port 9100. It builds labels for two products through LabelPricePrintHelper and
 * ProductLabelPrinterTemp, queues them on AppPrinter, and checks the TSPL text that arrives. The
 * other tests cover attribute filtering and the create-date count and query.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    using global::PosTouch;
    using global::PosTouch._Common.Printer.Template;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.LabelPriceTagModule;

    /// <summary>
    /// Label printing of the LabelPriceTag window over a till posDB, through the steps its pages
    /// take under their (WPF) view models: the batch page's product query (ModuleRepository), the
    /// print helper's label fields (LabelPricePrintHelper.GetProductNewAttribute), the product label
    /// renderer (ProductLabelPrinterTemp, label-print type) and the tag printers
    /// (AppPrinter.AddTagItem, TagPrinter to the network label printer of the settings, port 9100).
    /// </summary>
    [Collection("Domain database")]
    public class LabelPriceTagPrintTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "label-print-" + Guid.NewGuid().ToString("N"));

        public LabelPriceTagPrintTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The company set here becomes the StoreName on each label model.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Company = "Corner Shop" });
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, FullBarcode, sellPrice, customerPrice, stock, enable, attribute1) VALUES" +
                "(901, 'Cola', '6901', '6901', 3.5, 3, 10, 1, 'Red'), (902, 'Soda', '6902', '6902', 2.8, 2.5, 10, 1, 'y'), (903, 'Tea', '6903', '6903', 5, 5, 10, 1, NULL)");
            // The SIZE 40 mm,30 mm line at the head of each label comes from this paper-size
            // setting.
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.LablePagerSize, "40*30", "");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Two_chosen_products_go_to_the_label_printer_as_TSPL_labels()
        {
            // label jobs other tests queued go out before the label printer is pointed here
            Assert.True(AppPrinter.getAppPrinter().AddTagItem(new List<string>(), null, "", null).Wait(10000));
            // The printer IP changes only after the queue has drained, so jobs queued by earlier
            // tests never reach this listener.
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.LabelPrinterIP, "127.0.0.1", "");
            var listener = new TcpListener(IPAddress.Loopback, 9100);
            listener.Start();
            try
            {
                // The receiving task starts before the labels are queued. It waits for exactly two
                // connections.
                var received = ReceiveLabels(listener, 2);

                // the two products the page chose (the third is not printed)
                var products = new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, new long[] { 901, 902 }, null, null);
                var labels = new List<string>();
                // Ordering by uId queues Cola before Soda, which is the order sent[0] and sent[1]
                // are checked in.
                foreach (var product in products.OrderBy(p => p.uId))
                {
                    string barcode, color, rule;
                    // This gives 901 the barcode 6901 and the colour Red. The attribute test
                    // checks these same outputs.
                    LabelPricePrintHelper.GetProductNewAttribute(product, out barcode, out color, out rule);
                    var model = new ProductLabelPrinterTempModel
                    {
                        Barcode = barcode,
                        Color = color,
                        Rule = rule,
                        ProductName = product.name,
                        SellPrice = product.sellPrice,
                        CustomerPrice = product.customerPrice,
                        Qty = 1,
                        TimeOfPrint = DateTime.Now,
                        StoreName = SecurityContext.Account.Company,
                        P = product
                    };
                    // The label-print type picks the layout that GetPrintContext renders into TSPL
                    // commands for a single label.
                    labels.Add(new ProductLabelPrinterTemp(model, new ProductLabelPrintParams { PrintType = PrintTypeEnum.LABEL_LABEL_PITN }).GetPrintContext());
                }
                // The empty lists and image list go along with the labels. Wait blocks until the
                // job finishes or ten seconds pass.
                Assert.True(AppPrinter.getAppPrinter().AddTagItem(labels, new List<string>(), "", new List<Dictionary<string, Image>>()).Wait(10000));

                Assert.True(received.Wait(10000));
                var sent = received.Result;
                Assert.Equal(2, sent.Count);
                // The price is formatted to two decimals, so the seeded 3.5 prints as 3.50 and 2.8
                // as 2.80.
                Assert.StartsWith("SIZE 40 mm,30 mm\r\nGAP 2 mm,0 mm\r\n", sent[0]);
                Assert.Contains("TEXT 10,35,\"TSS24.BF2\",0,1,1,\"品名:Cola\"\r\n", sent[0]);
                Assert.Contains("TEXT 10,60,\"TSS24.BF2\",0,1,1,\"价格:3.50\"\r\n", sent[0]);
                Assert.Contains("BARCODE 10,85,\"128\",48,1,0,2,2,\"6901\"\r\n", sent[0]);
                Assert.EndsWith("PRINT 1\r\n", sent[0]);
                Assert.Contains("\"品名:Soda\"", sent[1]);
                Assert.Contains("\"价格:2.80\"", sent[1]);
                Assert.Contains("\"6902\"", sent[1]);
                // Product 903 was not among the chosen uids, so no received label may name it.
                Assert.DoesNotContain(sent, s => s.Contains("Tea"));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Colour_and_size_attributes_that_are_flags_are_left_off_the_label()
        {
            var products = new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, new long[] { 901, 902 }, null, null).OrderBy(p => p.uId).ToList();
            string barcode, color, rule;
            LabelPricePrintHelper.GetProductNewAttribute(products[0], out barcode, out color, out rule);
            // The colour Red from 901 stays on the label. The flag y from 902 yields an empty
            // colour.
            Assert.Equal("6901|Red", barcode + "|" + color);
            LabelPricePrintHelper.GetProductNewAttribute(products[1], out barcode, out color, out rule);
            Assert.Equal("6902|", barcode + "|" + color);
        }

        [Fact]
        public void Create_date_filter_counts_the_enabled_products_created_in_the_range()
        {
            // 901 and 902 get the same earlier day and 903 a day three days later. 904 is added
            // disabled on that earlier day.
            DBHelper.ExecuteCommand("UPDATE product SET createdDatetime = '2026-03-02 09:30:00' WHERE uId IN (901, 902)");
            DBHelper.ExecuteCommand("UPDATE product SET createdDatetime = '2026-03-05 10:00:00' WHERE uId = 903");
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, enable, createdDatetime) VALUES (904, 'Old', 0, '2026-03-02 11:00:00')");

            // the count the create-date filter checks before it loads the products
            Assert.Equal(2, ProductService.GetProductCountByCreateDatetime(new DateTime(2026, 3, 2), new DateTime(2026, 3, 3).AddSeconds(-1)));
            // The month-long range adds 903, giving 3. 904 is still left out.
            Assert.Equal(3, ProductService.GetProductCountByCreateDatetime(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            // and the batch page's query for the same range lists the same three
            var created = new ModuleRepository().GetProductForLabelPriceTagPrint(new[] { new DateTime(2026, 3, 1), new DateTime(2026, 3, 31) }, null, null, null, null);
            // Both sides are sorted so the check does not depend on the query's row order.
            Assert.Equal(new long[] { 903, 901, 902 }.OrderBy(u => u), created.Select(p => p.uId).OrderBy(u => u));
        }

        /// <summary>Reads the given number of connections, one label each, as the printer gets them.</summary>
        private static Task<List<string>> ReceiveLabels(TcpListener listener, int count)
        {
            // This runs on a pool thread, so the test can queue the labels while this task blocks
            // in AcceptTcpClient.
            return Task.Run(() =>
            {
                var result = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var memory = new MemoryStream())
                    {
                        // CopyTo reads until the sender closes the connection, so each connection
                        // yields one complete label.
                        stream.CopyTo(memory);
                        result.Add(Encoding.Default.GetString(memory.ToArray()));
                    }
                }
                return result;
            });
        }
    }
}
