using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.IO;
using Newtonsoft.Json;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using global::PosTouch;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.HostExtension;
    using PeltaLin.HostExtension.Communication.Entity;
    using PeltaLin.HostExtension.Communication.Common;
    using PeltaLin.HostExtension.Objects;
    using PeltaLin.Tests.HostService;
    using PeltaLin.Tests.PosTouch.Members;

    /// <summary>
    /// The till's link to its host from its start (Program.ConnectHost after the account's sign-in): the store's
    /// RegisterExtension names a host server on 127.0.0.1, the client built from the answer connects to it, and a
    /// table opened through the client is stored in the host's database; a refused registration builds no client; the
    /// host client's tables on the till go to its posDB (the start's ClientConnectionStringManager), where the floor reads
    /// them. The floor's hook (SetFloorExtensionClient) touches the WPF view model: here the test takes the client and
    /// answers the replies as the floor does.
    /// </summary>
    [Collection("Domain database")]
    public class HostConnectionTests
    {
        [Fact]
        public void The_till_connects_to_the_host_the_store_names_and_a_table_it_opens_is_stored_by_the_host()
        {
            using (var store = Store())
            using (var host = new HostSocketTests.Host())
            {
                store.Reply = JsonConvert.SerializeObject(new
                {
                    status = 2,
                    data = new { keydata = host.PublicKey, hostIpList = "127.0.0.1", hostPort = host.Port, isOnline = false }
                });
                // the token the store's sign-in saved
                ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.AccessToken, "till-token");
                var notices = new BlockingCollection<NotifyInformation>();
                ExtensionClient floor = null;
                var client = Program.ConnectHost(c =>
                {
                    floor = c;
                    c.ActionCallBack = n => { (n.callbackParam as ActionRequestCallbackData)?.EndRequest(n); notices.Add(n); };
                });
                try
                {
                    Assert.Same(client, floor);
                    Assert.Contains(store.Requests, r => r.StartsWith("/pos/v1/HostExtension/RegisterExtension"));
                    // the host's first snapshot: the till is logged in
                    NotifyInformation notice;
                    while (notices.TryTake(out notice, 10000) && notice.notifyType != 1) { }
                    Assert.Equal(1, notice?.notifyType);

                    var open = new KaiTaiRequestModel
                    {
                        Uid = 5501, RegionUid = 1, TableUid = 55, CashierUid = 7, PeopleCount = 3,
                        Status = new PeltaLin.HostExtension.Objects.TableStatus { Uid = 5501, UserId = 1, RegionUid = 1, TableUid = 55, CashierUid = 7, PeopleCount = 3 }
                    };
                    var callback = new ActionRequestCallbackData();
                    string msg;
                    Assert.True(client.SendActionRequest(ActionCodes.KaiTai, open, callback, out msg), msg);
                    Assert.True(callback.CheckResponseData(), (callback.ResponseData?.data as ActionResponse)?.Message);
                    Assert.Equal(55L, Convert.ToInt64(HostDatabase.Scalar("select tableUid from tableStatus where uid = 5501")));
                    Assert.Equal(3L, Convert.ToInt64(HostDatabase.Scalar("select peopleCount from tableStatus where uid = 5501")));
                }
                finally
                {
                    client?.Client.Dispose();
                }
            }
        }

        [Fact]
        public void A_table_the_host_client_stores_on_the_till_is_read_by_the_floor_from_posDB()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cf-host-" + Guid.NewGuid().ToString("N"));
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            HostDatabase.UseClientConfiguration(); // the HostDB connection setting, which Mono loses after a store call
            try
            {
                // as the client's KaiTai action stores the table the host opened
                new TableStatusService().Add(new PeltaLin.HostExtension.Objects.TableStatus { Uid = 5601, UserId = 1, RegionUid = 1, TableUid = 56, CashierUid = 7, PeopleCount = 2 });

                var table = ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByTableUid(56);
                Assert.Equal(5601L, table.Uid);
                Assert.Equal(2, table.PeopleCount);
            }
            finally
            {
                DBConnectionFactory.CloseConnections(Databases.PosDb);
                SQLiteConnection.ClearAllPools();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void A_refused_registration_builds_no_client()
        {
            using (var store = Store())
            {
                store.Reply = "{\"status\":\"fail\",\"messages\":[\"未开通主机服务\"]}";
                bool handedOn = false;

                Assert.Null(Program.ConnectHost(c => handedOn = true));
                Assert.False(handedOn);
                Assert.Contains(store.Requests, r => r.StartsWith("/pos/v1/HostExtension/RegisterExtension"));
            }
        }

        /// <summary>The store listener over the till's start; its area settings send the store's pos/v1/HostExtension paths to it too.</summary>
        private static StoreBackEndListener Store()
        {
            var store = new StoreBackEndListener();
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) SELECT 3, areaid, 'pos', '', domain, port, scheme FROM areaDomainConfig WHERE id = 1");
            }
            new PeltaLin.Domain.Services.AreaDomainServices().ClearAreaDomainCache();
            return store;
        }
    }
}
