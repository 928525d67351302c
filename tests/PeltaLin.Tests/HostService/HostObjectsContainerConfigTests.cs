using System;
using System.Collections;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    using DBConnectionFactory = global::PeltaLin.Domain.Objects.DBConnectionFactory;
    using Databases = global::PeltaLin.Domain.Objects.Databases;
    using DatabaseContext = global::PeltaLin.Domain.Objects.DatabaseContext;

    /// <summary>
    /// The host service's start maps its container (ObjectsContainerConfig.Maps, as App.OnStartup
    /// calls it) over a till posDB: every mapping runs (Maps logs and skips the rest on a throw),
    /// and the host reads a product's supplier, which the till's own ObjectInitializer does not map;
    /// its store requests carry the host's edition and device id.
    /// </summary>
    [Collection("Domain database")]
    public class HostObjectsContainerConfigTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "host-maps-" + Guid.NewGuid().ToString("N"));
        private readonly IDictionary objectsBefore;
        private readonly IDictionary keysBefore;

        public HostObjectsContainerConfigTests()
        {
            // the start replaces the logger, the client context and many mappings: kept and put back
            objectsBefore = Copy("objects");
            keysBefore = Copy("key2keys");
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            DBConnectionFactory.UseBaseDirectory(dir);
            DatabaseContext.IfNotExitCreateDB(Databases.PosDb);
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO product (uid, name, supplierUid) VALUES (901, 'Rice', 71), (902, 'Salt', 72)");
                connection.ExecuteNonQuery("INSERT INTO supplier (uId, name, number, enable) VALUES (71, 'Farm', 'S1', 1), (72, 'Old mill', 'S2', 0)");
            }
        }

        public void Dispose()
        {
            Restore("objects", objectsBefore);
            Restore("key2keys", keysBefore);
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
        public void The_hosts_start_maps_every_repository_and_service_and_reads_a_products_supplier()
        {
            new global::PeltaLin.HostService.ObjectsContainerConfig().Maps();

            Assert.IsType<global::PeltaLin.HostService.HostClientContext>(InstanceFactory.Current.GetInstance<ClientContext>());
            // the last service mapped: no mapping before it threw
            Assert.NotNull(ObjectsContainer.GetObject<IUserConfigServices>());
            // image downloads go through the download service mapped just before them
            Assert.IsAssignableFrom<IDownloadServices>(ObjectsContainer.GetObject<IPeltaLinImageDownloadService>());
            Assert.Equal("AIProductWithAcceleratorCard", ObjectsContainer.GetObject<IAIProductServices>("DirectMode").GetType().Name);

            var suppliers = ObjectsContainer.GetObject<ISupplierRepository>();
            Assert.Equal("Farm", suppliers.GetSupplierListByProductUid(901).Single().name);
            // a disabled supplier is not offered for the product
            Assert.Empty(suppliers.GetSupplierListByProductUid(902));
        }

        [Fact]
        public void The_hosts_question_for_the_stores_host_carries_the_hosts_edition_and_device_id()
        {
            // the host's start over the store listener's posDB: its mapping, then App.OnStartup's system services
            using (var store = new global::PeltaLin.Tests.PosTouch.Members.StoreBackEndListener(dbFile =>
            {
                DBConnectionFactory.UseBaseDirectory(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)));
                DatabaseContext.IfNotExitCreateDB(Databases.PosDb);
                new global::PeltaLin.HostService.ObjectsContainerConfig().Maps();
                InstanceFactory.Current.MapDelegateIfExitReplace<ISystemServices>(() => new global::PeltaLin.HostService.HostClientContext.HostClientServices());
            }))
            {
                // the store's area settings send the host's own paths (pos/v1/HostExtension/...) to the listener as well
                using (var connection = DBConnectionFactory.Create(Databases.PosDb))
                {
                    connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) SELECT 3, areaid, 'pos', '', domain, port, scheme FROM areaDomainConfig WHERE id = 1");
                }
                new AreaDomainServices().ClearAreaDomainCache();

                new global::PeltaLin.Objects.HostServices().GetHost(out _, out _);

                var headers = store.Headers.Single();
                Assert.Equal("PC_HostClient_" + typeof(global::PeltaLin.HostService.HostClientContext).Assembly.GetName().Version, headers["User-Agent"]);
                Assert.EndsWith("HostService", headers["deviceNumber"]);
                Assert.Equal(ObjectsContainer.GetObject<ISystemServices>().GetDeviceId(), headers["deviceNumber"]);
            }
        }

        private static FieldInfo Field(string name)
        {
            return typeof(InstanceFactory).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private static IDictionary Copy(string name)
        {
            var source = (IDictionary)Field(name).GetValue(InstanceFactory.Current);
            var copy = (IDictionary)Activator.CreateInstance(source.GetType());
            foreach (DictionaryEntry entry in source)
            {
                copy.Add(entry.Key, entry.Value);
            }
            return copy;
        }

        private static void Restore(string name, IDictionary saved)
        {
            var target = (IDictionary)Field(name).GetValue(InstanceFactory.Current);
            target.Clear();
            foreach (DictionaryEntry entry in saved)
            {
                target.Add(entry.Key, entry.Value);
            }
        }
    }
}
