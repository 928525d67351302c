/*
 * Drives the goods-received view models and the stock search dialog over a fresh posDB. A
 * StoreBackEndListener is held for each test and disposed afterwards; its Requests and Reply let
 * the stock test see what was sent to the store and control the answer. The serial number test
 * works only in memory. The submit test reads back what the page stored through
 * ISystemSettingRepository, and the stock search test inserts products with DBHelper before
 * searching.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Products
{
    using global::PosTouch.DAL;
    using global::PosTouch.ViewModels.AddInventory;
    using global::PosTouch.ViewModels.Stock;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Tests.PosTouch.Members;

    // The goods-received pages (the serial numbers of the pieces received, the submit page's
    // choices kept in the system settings) and the stock search dialog, over a fresh posDB set up
    // as the till's start does (ObjectInitializer's repositories).
    [Collection("Domain database")]
    public class InventoryInAndStockSearchTests : System.IDisposable
    {
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void ReceivedSerialNumbers_AreNumbered_AndRenumberedWhenOneIsRemoved()
        {
            // The editor numbers the given serials from 1.
            var editor = new EditorSerialNumberViewModel(new List<string> { "SN1", "SN2" });
            Assert.Equal(new[] { 1, 2 }, editor.SerialNumberList.Select(s => s.Index).ToArray());

            editor.InputSn = "SN3";
            // Adding appends SN3 with the next index, 3.
            editor.AddCommand.Execute(null);
            Assert.Equal(new[] { "SN1", "SN2", "SN3" }, editor.SerialNumberList.Select(s => s.Sn).ToArray());
            Assert.Equal(3, editor.SerialNumberList.Last().Index);
            Assert.Equal(string.Empty, editor.InputSn);   // cleared for the next scan
            Assert.False(editor.IsShowCleanText);

            // A null input is ignored, so the list stays at three.
            editor.InputSn = null;                        // nothing typed: nothing added
            editor.AddCommand.Execute(null);
            Assert.Equal(3, editor.SerialNumberList.Count);

            // Deleting the first serial renumbers the rest from 1, so SN2 and SN3 become 1 and 2.
            editor.SerialNumberList[0].DeleteSerialNumberCommand.Execute(null);
            Assert.Equal(new[] { "SN2", "SN3" }, editor.SerialNumberList.Select(s => s.Sn).ToArray());
            Assert.Equal(new[] { 1, 2 }, editor.SerialNumberList.Select(s => s.Index).ToArray());
        }

        [Fact]
        public void SubmitPage_KeepsItsChoicesInTheSystemSettings()
        {
            var submit = new SubmitInventoryViewModel();
            Assert.False(submit.UpdateSupplier);          // unset reads as off
            Assert.False(submit.IsPrint);

            // Each setter writes its choice straight to the system settings.
            submit.UpdateSupplier = true;
            submit.IsPrint = true;

            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Each default passed is the opposite of the expected value, so the assertion fails if
            // nothing was stored.
            Assert.Equal("1", settings.GetValue(SystemSettingKey.SystemControl_OrderRecordSupplier, "0"));
            Assert.Equal("1", settings.GetValue(SystemSettingKey.System_OrderReceiptAutoPrintIsOpen, "0"));
            // A new page reads both choices back from the settings.
            var next = new SubmitInventoryViewModel();    // the next goods received starts with them
            Assert.True(next.UpdateSupplier);
            Assert.True(next.IsPrint);

            next.IsPrint = false;
            // Turning printing off writes 0; the default of 1 again shows that a stored value is
            // read.
            Assert.Equal("0", settings.GetValue(SystemSettingKey.System_OrderReceiptAutoPrintIsOpen, "1"));
        }

        [Fact]
        public void StockSearch_FindsEnabledProductsWithTheirStock()
        {
            // Two enabled teas with stock 5 and 0, and a disabled one with stock 9.
            foreach (var (uid, name, barcode, enable, stock) in new[] { (701L, "Green tea", "6911", 1, 5m), (702L, "Black tea", "6912", 1, 0m), (703L, "Old tea", "6913", 0, 9m) })
            {
                DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, enable, stock) VALUES(@uid, @name, @barcode, @enable, @stock)",
                    new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@barcode", barcode),
                    new SQLiteParameter("@enable", enable), new SQLiteParameter("@stock", stock));
            }
            // Barcode 6911 finds only Green tea, with its stock of 5.
            var search = new StockSearchViewModel { Keyword = "6911" };
            search.SearchCommand.Execute(null);
            Assert.Equal(new[] { 5m }, search.Products.Select(p => p.stock).ToArray());

            // The name keyword matches all three teas but only enabled products come back; the
            // result order is not asserted, so the uids are sorted.
            search.Keyword = "tea";
            search.SearchCommand.Execute(null);
            Assert.Equal(new long[] { 701, 702 }, search.Products.Select(p => p.uId).OrderBy(u => u).ToArray()); // the disabled one is not found

            // A blank keyword leaves the result list empty.
            search.Keyword = "  ";
            search.SearchCommand.Execute(null);
            Assert.Empty(search.Products);
        }

        [Fact]
        public void StoreStock_IsAskedWithTheAccountsPasswordAsOneJsonString()
        {
            // A backslash in the password has to be escaped in the JSON body, which the parse
            // below checks.
            SecurityContext.Account.Password = @"pa\ss";
            store.Reply = "{\"status\":\"success\",\"productStocks\":[{\"id\":1,\"productUid\":701,\"stock\":7}]}";
            string msg;

            var stocks = global::PosTouch.ProductManagerCommon.GetStock(SecurityContext.Account, out msg);

            // Single also asserts that exactly one request reached the store.
            string request = store.Requests.Single();
            Assert.Contains("/products/get/stock/", request);
            // The recorded request is the path, a space, then the body, so everything after the
            // first space is parsed as JSON.
            var body = Newtonsoft.Json.Linq.JObject.Parse(request.Substring(request.IndexOf(' ') + 1));
            Assert.Equal(@"pa\ss", (string)body["password"]);
            // The reply's productStocks entries come back as the stock of each product uid: 7 for
            // 701.
            Assert.Equal(7m, stocks.Single(o => o.productUid == 701).stock);
        }
    }
}
