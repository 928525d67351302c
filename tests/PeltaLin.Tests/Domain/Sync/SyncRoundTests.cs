/*
 * Runs sync rounds through the client's own container mapping and the store API client, against a
 * sync server on a free loopback port served by a background thread. SyncConfiguration is narrowed
 * to the category, product and label-template tables the test database has, and the area-domain
 * mapping sends every path to the local listener. Each test sets `answer`, which builds the
 * server's JSON reply from the parsed request, and all request bodies are kept in `requests`. The
 * tests cover a first sync that pages through products and removes a category the server no longer
 * has, a data package that updates one row, and a refused first sync. They also cover a pushed
 * change set written through the SQL executor after a Received filter took its own items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain.Sync
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// A sync round through the client's own mapping (ObjectInitializer), SyncConfiguration's maps and
    /// the store API client, against a sync server on 127.0.0.1 (the area-domain service points the
    /// sync path there): the first sync fills the till database's tables page by page with its
    /// filters, then a data package fetches the rows that changed.
    /// </summary>
    [Collection("Domain database")]
    public class SyncRoundTests : IDisposable
    {
        /// <summary>
        /// Only requests to this path are answered by `answer`; any other path gets a status-0
        /// "unknown path" reply.
        /// </summary>
        private const string SyncPath = "/peltalin-api2/pos/v1/sync/sync";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "domain-sync-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Every request body, parsed as JSON, in arrival order; it is written under a lock on the
        /// server thread.
        /// </summary>
        private readonly List<JObject> requests = new List<JObject>();
        /// <summary>
        /// A background thread, so it cannot keep the test process alive if the listener is never
        /// closed.
        /// </summary>
        private readonly Thread serving;
        /// <summary>
        /// Set on the test thread and read on the server thread, hence volatile; a test may swap it
        /// between rounds, as the first-sync test does before the data package.
        /// </summary>
        private volatile Func<JObject, string> answer;

        public SyncRoundTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The plan of this client: SyncConfiguration's own maps of the tables the test database has.
            InstanceFactory.Current.MapSingleton<SyncConfiguration>(new PosDbTablesSyncConfiguration());

            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Category 99 exists only locally; a successful first sync must remove it, while a
                // refused one leaves it in place.
                conn.ExecuteNonQuery("INSERT INTO category (uId, userId, parentId, name, enable) VALUES (99, 1, 0, 'deleted on the server', 1)");
            }

            // Port 0 makes the OS pick a free port, which is read and released before the
            // HttpListener takes it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            InstanceFactory.Current.MapDelegateIfExitReplace<IAreaDomainServices>(() => new AreaDomains(new Uri("http://127.0.0.1:" + port)));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The server loop runs from construction, so it is ready before any test sends a
            // request.
            serving = new Thread(Serve) { IsBackground = true };
            serving.Start();
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContext throw, which ends the Serve loop.
            listener.Close();
            InstanceFactory.Current.RemoveMap<IAreaDomainServices>(null);
            // The SyncConfiguration singleton is removed, so filters and processors a test added
            // do not carry over to the next test.
            InstanceFactory.Current.RemoveMap<SyncConfiguration>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            DBConnectionFactory.CloseConnections(Databases.SyncDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private void Serve()
        {
            // Loops until the listener is closed; the exception from GetContext is the normal way
            // out.
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Reads the whole body and parses it as JSON before answering.
                var body = JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                lock (requests) requests.Add(body);
                string reply = ctx.Request.Url.AbsolutePath == SyncPath ? answer(body) : "{\"status\":0,\"msg\":\"unknown path\"}";
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Builds a successful sync reply (status 2) with one execute result listing the field
        /// names and each row's values. Values become invariant-culture strings and nulls stay
        /// null, so 2.5m is always sent as "2.5".
        /// </summary>
        private static string Rows(string entityName, string[] fields, params object[][] rows)
        {
            var result = new JObject
            {
                ["entityName"] = entityName,
                ["success"] = true,
                ["selectResult"] = new JObject
                {
                    ["fields"] = new JArray(fields.Select(o => new JObject { ["name"] = o })),
                    ["rowResults"] = new JArray(rows.Select(r => new JObject { ["values"] = new JArray(r.Select(v => v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))) }))
                }
            };
            return new JObject { ["status"] = 2, ["data"] = new JObject { ["syncDefinitionItemExecuteResults"] = new JArray(result) } }.ToString();
        }

        /// <summary>
        /// The first item of the request's syncDefinition; the tests read one entity per request
        /// through it.
        /// </summary>
        private static JObject Item(JObject request)
        {
            return (JObject)request["syncDefinition"]["syncDefinitionItems"][0];
        }

        [Fact]
        public void FirstSync_FillsTheTablesPageByPageWithItsFilters_ThenAPackageUpdatesTheChangedRows()
        {
            // The singleton mapped in the constructor, narrowed to the three tables.
            var config = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            // The label-template filter is added for both normal and first sync; after the first
            // sync it has stored the default template in the settings.
            config.AddSyncAndFirstSyncFilter(new SyncLabelPrintingTemplateFilter());
            // The client's own page size, so the first product page is exactly full.
            int pageSize = FirstSyncMap.DefaultBatchCount;
            answer = request =>
            {
                var item = Item(request);
                switch ((string)item["entityName"])
                {
                    case "SyncCategory":
                        // Category 32 names its parent by the field parentUid; the first sync must
                        // store it in the parentId column.
                        return Rows("SyncCategory", new[] { "uid", "userId", "parentUid", "name", "enable" },
                            new object[] { 31, 1, 0, "Drinks", 1 }, new object[] { 32, 1, 31, "Tea", 1 });
                    case "SyncProduct":
                        // a full first page, then the rest: the client asks for the next page itself
                        int start = (int)item["limitStart"];
                        // A request at limitStart 0 gets a full page of pageSize rows, and the
                        // next one gets 2 rows, a short page that ends the paging. Row i has uid
                        // 1000+i and barcode "69"+i, so uid 1501 carries "69501".
                        var rows = Enumerable.Range(start, start == 0 ? pageSize : 2)
                            .Select(i => new object[] { 1000 + i, 1, "p" + i, "69" + i, 2.5m, 32, 1, "ignored" }).ToArray();
                        return Rows("SyncProduct", new[] { "uid", "userId", "name", "barcode", "sellPrice", "categoryUid", "enable", "notAColumn" }, rows);
                    case "SyncLabelPrintingTemplate":
                        // Template 72 has isDefault 1, so its uid is what the filter stores as the
                        // default.
                        return Rows("SyncLabelPrintingTemplate", new[] { "uid", "name", "isDefault", "labelType" },
                            new object[] { 71, "shelf", 0, 1 }, new object[] { 72, "price", 1, 1 });
                    default:
                        // Any other entity gets a successful answer with no rows.
                        return Rows((string)item["entityName"], new[] { "uid" });
                }
            };
            var steps = new List<ProgressStep>();
            var services = ObjectsContainer.GetObject<ISyncServices>();

            string message;
            // DoFirstSync reports progress steps through the callback and its failure reason
            // through the out message.
            bool done = services.DoFirstSync(new Owner("shop01", "secret"), s => steps.Add(s), out message);

            // The message is passed to the assert, so a failure shows the sync's own reason.
            Assert.True(done, message);
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // the category's parentUid is stored in parentId; the row the server no longer has is gone
                Assert.Equal(31L, Convert.ToInt64(conn.ExecuteScalar("SELECT parentId FROM category WHERE uId = 32")));
                // Only categories 31 and 32 remain, so category 99 was removed.
                Assert.Equal(2L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM category")));
                // A full page plus the 2 rows of the short page.
                Assert.Equal(pageSize + 2L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM product")));
                Assert.Equal("69501", Convert.ToString(conn.ExecuteScalar("SELECT barcode FROM product WHERE uId = 1501")));
            }
            // the label-template filter took the default template into the system settings
            Assert.Equal("72", ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.PrintPagerDefaultTemplateUid));
            // The limitStart values of the product requests show the client fetched exactly two
            // pages, starting at 0 and at pageSize.
            var productPages = requests.Select(Item).Where(o => (string)o["entityName"] == "SyncProduct").Select(o => (int)o["limitStart"]).ToList();
            Assert.Equal(new[] { 0, pageSize }, productPages);
            // The first request of the round is a select action.
            Assert.Equal("select", (string)Item(requests[0])["actionName"]);
            // The last progress step reports success.
            Assert.True(steps.Last().IsSuccess);

            // a data package: the server names the table and the rows (by uid) that changed
            answer = request => Rows("SyncProduct", new[] { "uid", "userId", "name", "barcode", "sellPrice", "categoryUid", "enable" },
                new object[] { 1001, 1, "p1 renamed", "691", 3.75m, 31, 1 });
            // The package names the local table and a uid condition for 1001; filedName is the
            // field's name as the package type spells it.
            var package = new SyncPackageNotifySubscriber.SyncPackage
            {
                tableName = "product",
                condition = new[] { new SyncPackageNotifySubscriber.SyncPackageConditionRuleItem { filedName = "uid", values = new object[] { 1001L } } }
            };

            // DownloadSyncPackage fetches the rows named by the package and writes them, with its
            // reason in the out message.
            Assert.True(services.DownloadSyncPackage(package, out message), message);

            // The package's condition goes out as a multiple-values condition, with 1001L sent as
            // the string "1001".
            var condition = requests.Last()["syncDefinition"]["dynamicCondition"]["multipleValuesConditions"][0];
            Assert.Equal("uid", (string)condition["filedName"]);
            Assert.Equal("1001", (string)condition["values"][0]);
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                Assert.Equal("p1 renamed", Convert.ToString(conn.ExecuteScalar("SELECT name FROM product WHERE uId = 1001")));
                Assert.Equal(3.75m, Convert.ToDecimal(conn.ExecuteScalar("SELECT sellPrice FROM product WHERE uId = 1001")));
                // The row count is unchanged, so the package updated product 1001 in place instead
                // of inserting a new row.
                Assert.Equal(pageSize + 2L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM product")));
            }
        }

        [Fact]
        public void RefusedFirstSync_StopsAtTheFirstTable_AndSaysWhy()
        {
            // Every sync request gets a status-1 refusal carrying the server's message.
            answer = request => "{\"status\":1,\"msg\":\"account locked\"}";

            string message;
            // A null progress callback is accepted.
            bool done = ObjectsContainer.GetObject<ISyncServices>().DoFirstSync(new Owner("shop01", "secret"), null, out message);

            Assert.False(done);
            Assert.Contains("account locked", message);
            // The round stopped after its first request.
            Assert.Single(requests);
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Only the seeded category 99 is left, so the refusal deleted nothing.
                Assert.Equal(1L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM category")));
            }
        }

        [Fact]
        public void PushedChangeSet_IsWrittenThroughTheSqlExecutor_AfterTheReceivedFiltersTookTheirStatements()
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Category 40 is deleted by the change set, and product 501's price is updated
                // from 3.5.
                conn.ExecuteNonQuery("INSERT INTO category (uId, userId, parentId, name, enable) VALUES (40, 1, 0, 'Old', 1)");
                conn.ExecuteNonQuery("INSERT INTO product (uId, userId, name, sellPrice, enable) VALUES (501, 1, 'tea', 3.5, 1)");
            }
            var config = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            // Registers the processor for content of sync type 140, the type both the content and
            // the message carry.
            config.AddProcessor(new Sync140ContentProcessor());
            var taken = new List<string>();
            // a filter that takes over the statements on the label templates (they never reach the database)
            config.AddSyncFilter(ActionSyncFilter.Create<cn.dalrerio.peltalin.sync.entity.SyncLabelPrintingTemplate>(SyncState.Received, item => { taken.Add(item.actionName); return true; }));
            // Four items: insert category 41 under 40; update product 501's price to 4.25 plus an
            // unknown column, matched by uid "501" typed Long; delete category 40; and insert
            // label template 9, which the filter takes.
            var changes = new JObject
            {
                ["syncDefinitionItems"] = new JArray(
                    new JObject { ["actionName"] = "insert", ["entityName"] = "SyncCategory", ["assignExpressions"] = new JArray(
                        Assign("uid", 41), Assign("userId", 1), Assign("parentUid", 40), Assign("name", "New"), Assign("enable", 1)) },
                    new JObject { ["actionName"] = "update", ["entityName"] = "SyncProduct", ["assignExpressions"] = new JArray(Assign("sellPrice", 4.25), Assign("notAColumn", "x")),
                        ["condition"] = new JObject { ["conditionExpressions"] = new JArray(Assign("uid", "501", "Long")) } },
                    new JObject { ["actionName"] = "delete", ["entityName"] = "SyncCategory",
                        ["condition"] = new JObject { ["conditionExpressions"] = new JArray(Assign("uid", 40)) } },
                    new JObject { ["actionName"] = "insert", ["entityName"] = "SyncLabelPrintingTemplate", ["assignExpressions"] = new JArray(Assign("uid", 9)) })
            };
            // One content row of type 140 whose JSON holds the whole change set.
            var content = new SyncContent { Id = 7, SyncTypeNumber = 140, Json = changes.ToString() };

            // The handler is called directly with a type-140 message and the content, without
            // going through the listener.
            new SyncHandler().Process(new FenlaTra.Entity.NotifyMessage { MessageType = 140 }, new[] { content });

            // The filter saw only the label-template insert, and only once.
            Assert.Equal(new[] { "insert" }, taken);
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Category 41 keeps parentId 40 even though the same change set deletes category
                // 40 afterwards.
                Assert.Equal(40L, Convert.ToInt64(conn.ExecuteScalar("SELECT parentId FROM category WHERE uId = 41")));
                // Category 40 is gone after the delete item.
                Assert.Equal(0L, Convert.ToInt64(conn.ExecuteScalar("SELECT count(*) FROM category WHERE uId = 40")));
                // The price is 4.25 although the same update also named notAColumn.
                Assert.Equal(4.25m, Convert.ToDecimal(conn.ExecuteScalar("SELECT sellPrice FROM product WHERE uId = 501")));
            }
        }

        /// <summary>
        /// Builds one expression of the form field = parameter. For example, Assign("uid", "501",
        /// "Long") gives parameter "501" with parameterType Long; without a type, no parameterType
        /// key is written.
        /// </summary>
        private static JObject Assign(string field, object value, string type = null)
        {
            var expression = new JObject { ["field"] = new JObject { ["name"] = field }, ["operator"] = "=", ["parameter"] = JToken.FromObject(value) };
            if (type != null) expression["parameterType"] = type;
            return expression;
        }

        /// <summary>
        /// SyncConfiguration's own maps, of the tables this test's database has.
        /// </summary>
        private class PosDbTablesSyncConfiguration : SyncConfiguration
        {
            /// <summary>
            /// The tables the test's posDB has; maps for any other table are dropped.
            /// </summary>
            private static readonly string[] Tables = { "category", "product", "labelPrintingTemplate" };

            public override IEnumerable<SyncMap> GetSyncMaps()
            {
                // Table names match without regard to case, and the result is materialised with
                // ToList so the filter runs once per call.
                return base.GetSyncMaps().Where(o => Tables.Contains(o.TableName, StringComparer.OrdinalIgnoreCase)).ToList();
            }
        }

        private class AreaDomains : IAreaDomainServices
        {
            private readonly Uri host;
            public AreaDomains(Uri host) { this.host = host; }
            /// <summary>
            /// Every path goes to the local host, including the sync path and any other path the
            /// client asks for.
            /// </summary>
            public List<Uri> DispatchAreaDomains(string forApiUrl) { return new List<Uri> { host }; }
            public bool RequestAreaDomainConfig(string account, out string msg) { msg = null; return false; }
            public void ClearAreaDomainCache() { }
            public void InitPath() { }
            public string GetStoreWebSizeFullDomain() { return null; }
        }
    }
}
