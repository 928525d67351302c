/*
 * Seeds a fresh posDB's tables directly through DBHelper, then drives the stock view models and
 * the pending-document checker as the till does. The template test builds categories, products and
 * selection rules, selects the only enabled template, and checks the counted products, search,
 * counting and going back. The two pending-document tests combine a canned discard-inventory reply
 * with local receive-sheet and sync rows. They check the flags StocktakingPendingDocumentChecker
 * returns and the type StocktakingPendingDocumentPolicy opens first.
 */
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

namespace PeltaLin.Tests.PosTouch.Products
{
    using global::PosTouch.DAL;
    using PeltaLin.Tests.PosTouch.Members;
    using global::PosTouch.ViewModels.Stock;
    using global::PosTouch.ViewModels.Stock.StockTemplate;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    // The till's stock screens over a fresh keyed posDB in a temp folder: the stocktaking-template
    // window (StockTemplateViewModel and its pages) and the check for unfinished documents before a
    // stocktaking. The store's server is a listener on
    // 127.0.0.1 that the posDB's area-domain setting names (StoreBackEndListener).
    [Collection("Domain database")]
    public class StockScreensTests : IDisposable
    {
        /// <summary>
        /// Answers the discard-inventory query that the pending-document check sends and keeps it
        /// in Requests.
        /// </summary>
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public void Dispose()
        {
            store.Dispose();
        }

        /// <summary>
        /// Inserts one product row; enable defaults to 1 and stock to 0, so callers name only what
        /// a case depends on.
        /// </summary>
        private static void Product(long uid, string name, string barcode, long category, int enable = 1, decimal stock = 0)
        {
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, categoryUId, enable, stock) VALUES(@uid, @name, @barcode, @cat, @enable, @stock)",
                new SQLiteParameter("@uid", uid), new SQLiteParameter("@name", name), new SQLiteParameter("@barcode", barcode),
                new SQLiteParameter("@cat", category), new SQLiteParameter("@enable", enable), new SQLiteParameter("@stock", stock));
        }

        /// <summary>
        /// Inserts one selection-rule item, where includeType 1 takes and 2 leaves out, as the
        /// calls below show. The uid is template × 100 + key, so the four rules here get 1131,
        /// 1602, 1700 and 1109, all distinct.
        /// </summary>
        private static void Rule(long template, string entityType, long key, int includeType)
        {
            DBHelper.ExecuteCommand("INSERT INTO stocktakingtemplateselectionruleitem(uid, templateUid, entityType, entityKey, includeType) VALUES(@uid, @t, @type, @key, @inc)",
                new SQLiteParameter("@uid", template * 100 + key), new SQLiteParameter("@t", template), new SQLiteParameter("@type", entityType),
                new SQLiteParameter("@key", key), new SQLiteParameter("@inc", includeType));
        }

        [Fact]
        public void StocktakingTemplate_CountsTheProductsItsRulesTake()
        {
            CategoryService.AddCategory(new Category { uid = 31, name = "Drinks", enable = 1, categoryType = 2 });
            CategoryService.AddCategory(new Category { uid = 32, name = "Snacks", enable = 1, categoryType = 2 });
            Product(501, "Tea", "6901", 31, stock: 4);
            Product(502, "Cola", "6902", 31);
            Product(503, "Chips", "6903", 32);
            // Juice is in category 31, which the category rule takes, so only its enable of 0
            // keeps it out.
            Product(504, "Juice", "6904", 31, enable: 0);
            // Category 32 is taken by no rule, so the nuts come in only through the product rule
            // and the chips stay out.
            Product(600, "Nuts", "6960", 32);
            // No category 33 is added, so the cookies come in only through the brand rule and the
            // productCommonAttribute row that gives product 700 brand 9.
            Product(700, "Cookies", "6970", 33);
            DBHelper.ExecuteCommand("INSERT INTO productCommonAttribute(productUid, brandUid) VALUES(700, 9)");
            // Template 12 has enable 0, so only template 11 is offered.
            DBHelper.ExecuteCommand("INSERT INTO stocktakingtemplate(id, uid, name, enable) VALUES(1, 11, 'Front shelf', 1), (2, 12, 'Old', 0)");
            Rule(11, "category", 31, 1);     // take the drinks ...
            Rule(11, "product", 502, 2);     // ... but not the cola,
            Rule(11, "product", 600, 1);     // the nuts of another category
            Rule(11, "productBrand", 9, 1);  // and what brand 9 makes

            var window = new StockTemplateViewModel();
            var templates = ((StockTemplateSelectViewModel)window.PageData).Templates;
            Assert.Equal(new[] { "Front shelf" }, templates.Select(t => t.Name).ToArray()); // disabled templates are not offered

            templates[0].SelectCommand.Execute(null);
            var page = Assert.IsType<StockTemplateProductSelectViewModel>(window.PageData);
            // Traced through the rules: 501 by category, 502 excluded, 503 in an untaken category,
            // 504 disabled, 600 by product, 700 by brand; the assert also fixes this ascending uid
            // order.
            Assert.Equal(new long[] { 501, 600, 700 }, page.Items.Select(i => i.BelongProduct.uId).ToArray()); // disabled Juice is never counted
            Assert.Equal("Drinks", page.Items[0].CategoryName);

            // Search matches a barcode, and a name regardless of case ("tea" finds Tea); on a hit
            // it returns true and sets SelectedItem.
            Assert.True(page.Search("6960"));
            Assert.Equal(600, page.SelectedItem.BelongProduct.uId);
            Assert.True(page.Search("tea"));
            Assert.Equal(501, page.SelectedItem.BelongProduct.uId);
            // A barcode that exists in product but that the template leaves out is not found, and
            // the failed search clears SelectedItem.
            Assert.False(page.Search("6902"));   // left out by the template
            Assert.Null(page.SelectedItem);

            // Giving one item a new stock marks it counted, and Clean takes every count back, so
            // CountedCount goes 1 then 0.
            page.Items[0].NewStock = 3;
            Assert.Equal(1, page.CountedCount);
            page.Clean();
            Assert.Equal(0, page.CountedCount);

            // Going back replaces PageData with the template list page again.
            page.BackCommand.Execute(null);
            Assert.IsType<StockTemplateSelectViewModel>(window.PageData);
        }

        [Fact]
        public void PendingDocumentCheck_ReportsOpenReceiptsDiscardsAndStockFlows()
        {
            // Two discard inventories, with status 2 and status 1; the second test, with only
            // status 2, finds nothing pending, so status 1 is what raises DiscardInventory.
            store.Reply = ("{\"status\":2,\"data\":[{\"id\":1,\"status\":2,\"createdDateTime\":\"2024-05-01 10:00:00\"},{\"id\":2,\"status\":1,\"createdDateTime\":\"2024-05-02 10:00:00\"}]}");
            // Receive sheet 2 has status '0'; with only status '1' the second test finds nothing,
            // so '0' raises Acceptance.
            DBHelper.ExecuteCommand("INSERT INTO chainstorereceivesheet(uid, status) VALUES(1, '1'), (2, '0')");
            // The row with syncTypeNumber 12 and confirmed 0 raises StockFlow; the second test
            // confirms it, and the unconfirmed type 99 row there raises nothing.
            DBHelper.ExecuteCommand("INSERT INTO sync(id, uid, syncTypeNumber, datetime, confirmed, stockFlowId) VALUES(1, 1, 12, '2024-05-01 10:00:00', 0, 0), (2, 2, 99, '2024-05-01 10:00:00', 0, 0)");

            var result = new StocktakingPendingDocumentChecker().Check();

            Assert.True(result.HasPendingDocument);
            Assert.Equal(StocktakingPendingDocumentType.Acceptance | StocktakingPendingDocumentType.DiscardInventory | StocktakingPendingDocumentType.StockFlow, result.PendingTypes);
            // With these three flags set, Acceptance is the type opened first.
            Assert.Equal(StocktakingPendingDocumentType.Acceptance, StocktakingPendingDocumentPolicy.GetDefaultOpenType(result.PendingTypes));
            // Single fails unless exactly one request went to the discard-inventory query, and its
            // body must carry a startTime.
            var query = store.Requests.Single(r => r.StartsWith("/peltalin-api2/pos/v1/discardInventory/queryDiscardInventories"));
            Assert.Contains("startTime", query);
        }

        [Fact]
        public void PendingDocumentCheck_FinishedDocumentsLeaveNothingPending()
        {
            store.Reply = ("{\"status\":2,\"data\":[{\"id\":1,\"status\":2,\"createdDateTime\":\"2024-05-01 10:00:00\"}]}");
            DBHelper.ExecuteCommand("INSERT INTO chainstorereceivesheet(uid, status) VALUES(1, '1')");
            DBHelper.ExecuteCommand("INSERT INTO sync(id, uid, syncTypeNumber, datetime, confirmed, stockFlowId) VALUES(1, 1, 12, '2024-05-01 10:00:00', 1, 0), (2, 2, 99, '2024-05-01 10:00:00', 0, 0)");

            var result = new StocktakingPendingDocumentChecker().Check();

            Assert.False(result.HasPendingDocument);
            // With no flag set, no type is opened.
            Assert.Equal(StocktakingPendingDocumentType.None, StocktakingPendingDocumentPolicy.GetDefaultOpenType(result.PendingTypes));
        }
    }
}
