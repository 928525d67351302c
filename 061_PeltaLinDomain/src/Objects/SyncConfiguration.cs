/*
 * Holds one client's sync setup: the table map registry, plus lists of finish callbacks,
 * notification subscribers, sync filters, first-sync filters and content processors that other
 * code registers and later queries. Configure runs once, under a lock, and fills the shared
 * SyncConfigurationContainer.instance with a logger, a SQLite dialect, a consumer, a parameter
 * converter and the table map of every entry from GetSyncMaps. Every map query in the
 * FirstSyncMaps region calls Configure before it reads maps, so the container is filled before any
 * map set is handed out. GetSyncMaps builds its list on first use and caches it in syncMaps. From
 * that cache, maps go into the container and into the first-sync selections, which filter by
 * group, table name, remote table name or entity name. The Add methods ignore null input and keep
 * registration order, and lookups run against the lists as they are at call time.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.configuration;
using cn.dalrerio.peltalin.sync.sqlbuilder;
using cn.dalrerio.peltalin.sync.subscription;
using cn.dalrerio.peltalin.sync.entity;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Plain instance class with no constructor logic, so all lists start empty. Configure is the
    /// only step that touches the process-wide container. Two instances would each try to register
    /// their maps into that same singleton, because the isConfiguredSync guard is per instance.
    /// </summary>
    public class SyncConfiguration
    {       
        /// <summary>
        /// Set to true only as the last step of a successful Configure. If any registration call
        /// throws first, the flag stays false and the next Configure call runs the whole block
        /// again.
        /// </summary>
        private bool isConfiguredSync = false;
        /// <summary>
        /// Cache for GetSyncMaps, null until the first call. It is protected so a subclass that
        /// overrides GetSyncMaps can fill or reuse it. Once set, it is never cleared by this class,
        /// so later calls reuse the same SyncMap objects.
        /// </summary>
        protected IEnumerable<SyncMap> syncMaps = null;

        /// <summary>
        /// Dedicated lock object for Configure. Because it is private, code outside this class
        /// cannot take the same lock by accident.
        /// </summary>
        private object configureLock = new object();

        /// <summary>
        /// Idempotent setup. The first call registers the components and maps into the container,
        /// and later calls return after a cheap flag check under the lock. Callers do not need to
        /// call it before the first-sync queries, since each of those calls it itself.
        /// </summary>
        public void Configure()
        {
            // The check and the set of isConfiguredSync both happen inside this lock. Two threads
            // calling at once therefore cannot both pass the check and register the maps twice.
            lock (configureLock)
            {
                if (isConfiguredSync == false)
                {
                    // Chained setters on the singleton container, each returning the container so
                    // the next call can follow. They run before the maps are added, so the logger,
                    // dialect and converter are already in place when the mapping collection
                    // receives its entries.
                    SyncConfigurationContainer.instance
                        .setExceptionLogger(new SyncExceptionLogger())
                        .setDialect(new SQLiteDialect())
                        .addConsumer(new SyncConsumer())
                        .setParameterConverter(new SyncJsonParameterConverter());

                    // Goes through the virtual GetSyncMaps, so a subclass override decides which
                    // maps reach the container. ToList makes the conversion to table maps run
                    // here, inside the lock, rather than later inside the container.
                    var maps = GetSyncMaps()
                    .Select(o => o.GetTableMap())
                    .ToList();

                    // Every cached map is added here, including those in groups None, Manual and
                    // DisableManualDataSync. The group only matters to the first-sync selections
                    // further down, not to this registration.
                    SyncConfigurationContainer.instance.mappingCollection
                                                   .addRange(maps, false);

                    // Marked done only after both the component setup and the map registration
                    // succeeded.
                    isConfiguredSync = true;
                }
            }
        }

        /// <summary>
        /// 同步结束时的回调函数集合。
        /// </summary>
        private readonly List<SyncFinishProcessor> syncFinishProcessors = new List<SyncFinishProcessor>();

        /// <summary>
        /// 增加同步完成后的回调接口
        /// </summary>
        /// <typeparam name="TSyncEntity"></typeparam>
        /// <param name="callBack"></param>
        public void AddFinishProcessor<TSyncEntity>(Action<SyncDefinitionItem> callBack)            
        {
            // Wraps the callback with SyncFinishProcessor.Create for the given entity type and
            // passes the result through the overload below. A processor that comes back without an
            // entity name or handler is therefore dropped there.
            AddFinishProcessor(SyncFinishProcessor.Create<TSyncEntity>(callBack));
        }

        /// <summary>
        /// Accepts a processor only if it has a non-null Handler and a non-empty EntityName.
        /// Otherwise it is ignored without an error, so a caller cannot tell from here whether
        /// registration took effect.
        /// </summary>
        public void AddFinishProcessor(SyncFinishProcessor processor)
        {
            if (processor != null && !string.IsNullOrEmpty(processor.EntityName) && processor.Handler != null)
            {
                // Duplicates are allowed. Registering two processors for one entity means both are
                // returned by GetFinishProcessors for that name.
                syncFinishProcessors.Add(processor);
            }
        }

        /// <summary>
        /// Returns a snapshot list of names in registration order. A name appears once per
        /// registered processor, so an entity with two processors is listed twice.
        /// </summary>
        public IEnumerable<string> GetFinishSyncEntitieNames()
        {
            return syncFinishProcessors.Select(o => o.EntityName).ToList();
        }

        public IEnumerable<SyncFinishProcessor> GetFinishProcessors(string entityName)
        {
            // Matches with == (ordinal, case-sensitive), unlike the filter lookups below, which
            // ignore case. The result has no ToList, so it is evaluated when enumerated and sees
            // processors added after this call.
            return syncFinishProcessors.Where(o => o.EntityName == entityName);
        }

        /// <summary>
        /// Subscribers are grouped by TypeNumber only at lookup time. The list itself keeps every
        /// accepted subscriber in registration order, including several for the same number.
        /// </summary>
        private readonly List<ISystemNotificationSubscriber> subscribers = new List<ISystemNotificationSubscriber>();
        /// <summary>
        /// Convenience overload that wraps the type number and callback in a
        /// SystemNotificationSubscriber and passes it on.
        /// </summary>
        public void AddSubscriber(int typeNumber, Action<cn.dalrerio.peltalin.sync.entity.SyncSystemNotification> callback)
        {
            AddSubscriber(new SystemNotificationSubscriber(typeNumber,callback));
        }

        /// <summary>
        /// Null subscribers are ignored. No duplicate check is made, so adding the same instance
        /// twice makes GetSubscribers return it twice.
        /// </summary>
        public void AddSubscriber(ISystemNotificationSubscriber subscriber)
        {
            if (subscriber != null)
            {
                subscribers.Add(subscriber);
            }
        }

        public IEnumerable<ISystemNotificationSubscriber> GetSubscribers(int typeNumber)
        {
            // ToList returns a copy. Subscribers added while the caller is iterating the result do
            // not appear in it and cannot disturb that iteration.
            return subscribers.Where(o => o.TypeNumber == typeNumber).ToList();
        }

        #region NewRegion
        /// <summary>
        /// 添加数据过滤器
        /// </summary>
        /// <param name="filter"></param>
        public void AddSyncFilter(ISyncFilter filter)
        {
            // Null filters are ignored. The filter's entity names and FilterInState are read only
            // at filtering time, not here.
            if (filter != null)
            {
                syncFilters.Add(filter);
            }
        }
        /// <summary>
        /// The constraint requires one object implementing both filter interfaces. The same
        /// instance goes into both lists, so any state it keeps is shared between the normal and
        /// first-sync passes.
        /// </summary>
        public void AddSyncAndFirstSyncFilter<TSyncFilter>(TSyncFilter filter)where TSyncFilter:ISyncFilter,IFirstSyncFilter
        {
            AddSyncFilter(filter);
            AddFirstSyncFilter(filter);
        }
        /// <summary>
        /// 数据过滤器集合。
        /// </summary>
        private readonly List<ISyncFilter> syncFilters = new List<ISyncFilter>();
        /// <summary>
        /// 过滤器。
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="state">同步当前状态</param>
        public void FilterSyncs(SyncContent sync, IList<SyncDefinitionItem> datas, SyncState state)
        {
            // Nothing to filter on null or empty input, and the list is left untouched.
            if (datas == null || datas.Count == 0) return;

            // Narrows the registered filters to those whose names hit at least one entity name
            // present in this batch and whose FilterInState equals the given state. For example, a
            // batch with entity names Product and Category and a filter naming only product, for
            // the same state, selects that filter.
            var filters = GetSyncFilters(state, datas.Select(o => o.entityName).ToArray());

            if (filters != null && filters.Any())
            {
                // Iterates a copy, because items are removed from datas inside the loop. Removing
                // from the list being enumerated would throw or skip items.
                var removeDatas = datas.ToList();
                foreach (var item in removeDatas)
                {
                    // Each item is checked against every selected filter in registration order. A
                    // filter picked for one entity in the batch still has to name this item's own
                    // entity before it runs on it.
                    foreach (var filter in filters)
                    {
                        // Same case-insensitive name match as in GetSyncFilters, but per item. In
                        // the example above, the product filter runs for the Product item and is
                        // skipped for the Category item.
                        if (filter != null && filter.FilterSyncEntitieNames!=null && filter.FilterSyncEntitieNames.Any(T => T.Equals(item.entityName, StringComparison.OrdinalIgnoreCase)))
                        {
                            var fullFilter = filter as IFullSyncDataFilter;
                            if (fullFilter != null)
                            {
                                // A full-data filter gets the whole SyncContent before it judges
                                // an item. This happens once per matching item, not once per
                                // batch, so InitContent runs as many times as the filter runs.
                                fullFilter.InitContent(sync);
                            }
                            // A true result means drop the item. The remaining filters in the
                            // inner loop still run on the same item, and a second removal of an
                            // item that is already gone changes nothing in datas.
                            if (filter.Filter(item))
                            {
                                datas.Remove(item);
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<ISyncFilter> GetSyncFilters(SyncState state, params string[] syncEntityNames)
        {
            // Returns a snapshot list, so FilterSyncs works on a fixed set even if filters are
            // added meanwhile. Both the entity name match and the state match must hold.
            return syncFilters.Where(o => o.FilterSyncEntitieNames.Any(j => syncEntityNames.Any(p => p.Equals(j, StringComparison.OrdinalIgnoreCase))) && o.FilterInState == state).ToList();
        }
        #endregion


        #region 首次数据同步器

        /// <summary>
        /// 添加数据过滤器
        /// </summary>
        /// <param name="filter"></param>
        public void AddFirstSyncFilter(IFirstSyncFilter filter)
        {
            // Null filters are ignored. Filters are kept in registration order and later applied
            // in that order.
            if (filter != null)
            {
                firstSyncFilters.Add(filter);
            }
        }

        /// <summary>
        /// 首次数据过滤器集合。
        /// </summary>
        private readonly List<IFirstSyncFilter> firstSyncFilters = new List<IFirstSyncFilter>();
        /// <summary>
        /// Runs the first-sync filters for one entity over a query result. The rows are handed to
        /// each filter as they are, so any change a filter makes is seen by the next filter and by
        /// the caller.
        /// </summary>
        public void FilterFirstSyncs(SyncEntry entry, string syncEntityName, cn.dalrerio.peltalin.sync.query.SelectResult rows, SyncState state)
        {
            // Returns early when there is no result, no field list or no row. Filters therefore
            // never see an empty SelectResult.
            if (rows == null || rows.fields == null || rows.fields.Count == 0 || rows.rowResults == null || rows.rowResults.Count == 0) return;

            // Only filters naming this entity, compared case-insensitively, and registered for the
            // given state are used.
            var filters = GetFirstSyncFilters(syncEntityName, state);

            if (filters != null && filters.Any())
            {
                foreach (var item in filters)
                {
                    if (item != null)
                    {
                        // The entry is assigned to the filter instance just before its Filter
                        // call. The instance keeps the last assigned entry after the call, and
                        // that value is shared by every caller using the same filter.
                        item.SyncEntry = entry;
                        // Any result of Filter is not read here. The filter acts on the rows it is
                        // given.
                        item.Filter(syncEntityName, rows);
                    }
                }
            }
        }

        private IEnumerable<IFirstSyncFilter> GetFirstSyncFilters(string syncEntityName, SyncState state)
        {
            // Snapshot of matching first-sync filters for a single entity name, in registration
            // order.
            return firstSyncFilters.Where(o => o.FilterSyncEntitieNames.Any(p => p.Equals(syncEntityName, StringComparison.OrdinalIgnoreCase)) && o.FilterInState == state).ToList();
        }

        #endregion

        #region NewRegion

        /// <summary>
        /// 内容处理器集合。
        /// </summary>
        private readonly List<ISyncContentProcessor> syncContentProcessors = new List<ISyncContentProcessor>();

        /// <summary>
        /// 增加内容处理器
        /// </summary>
        /// <param name="processor"></param>
        public void AddProcessor(ISyncContentProcessor processor)
        {
            // Null processors are ignored, and there is no duplicate check.
            if (processor != null)
            {
                syncContentProcessors.Add(processor);
            }
        }

        public IEnumerable<ISyncContentProcessor> GetSyncContentProcessors()
        {
            // Returns a copy, so callers can enumerate it while processors are still being added.
            return syncContentProcessors.ToList();
        }

        #endregion


        #region FirstSyncMaps

        internal IEnumerable<FirstSyncMap> GetFirstSyncMaps()
        {
            // Ensures the container is configured before any map set leaves this class. The same
            // call opens every query in this region.
            Configure();
            // Includes all maps except those in groups None and Manual, converts each to its
            // first-sync form, and sorts by SortNumber with the highest first. OrderByDescending
            // is stable, so maps with equal numbers keep registration order. The SyncUserConfig
            // map, set to 99999, comes before any map with a smaller number.
            return GetSyncMaps().Where(o => o.Group != SyncGroupType.None && o.Group != SyncGroupType.Manual).Select(o => o.GetFirstSyncMap()).OrderByDescending(o => o.SortNumber).ToList();
        }

        /// <summary>
        /// 兼容老数据库结构，获取本地缺失字段的表进行首次同步
        /// </summary>
        /// <param name="oldDatabaseSchema"></param>
        /// <returns></returns>
        internal IEnumerable<FirstSyncMap> GetFirstSyncMaps(System.Data.DataTable oldDatabaseSchema)
        {
            Configure();
            // Cached maps after the first call. Only the conversion and sorting below run again on
            // each call.
            var maps = GetSyncMaps();

            var mapsMissing = new List<SyncMap>();

            foreach (var map in maps)
            {
                // None and Manual maps never take part in this schema-driven first sync.
                if (map.Group == SyncGroupType.None || map.Group == SyncGroupType.Manual) continue;

                // Each local column name the map defines is looked up in the given schema table.
                // The first missing one is enough to select the map.
                foreach (var filedName in map.FieldMapping.filedNamesOfTable)
                {
                    // DataTable.Select with a row filter on TABLE_NAME and COLUMN_NAME. The table
                    // must have columns with those names, or Select throws. For example, if map
                    // table product defines uid and name but the schema only has a row for product
                    // and uid, the name lookup returns zero rows.
                    var rows = oldDatabaseSchema.Select(string.Format("TABLE_NAME='{0}' and COLUMN_NAME='{1}'", map.TableName, filedName));
                    if (rows == null || rows.Length == 0)
                    {
                        // A table with any missing column is queued for a first sync, so its data
                        // can be fetched into the new columns.
                        mapsMissing.Add(map);
                        // Stops at the first missing column, so each map is added at most once
                        // however many columns it lacks.
                        break;
                    }
                }
            }


            // Same conversion and SortNumber descending order as the parameterless overload,
            // applied only to the maps found incomplete.
            var values = mapsMissing.Select(o => o.GetFirstSyncMap()).OrderByDescending(o => o.SortNumber).ToList();



            return values;
        }

        /// <summary>
        /// Selects the first-sync maps for an explicit list of local table names, skipping None and
        /// Manual maps.
        /// </summary>
        internal IEnumerable<FirstSyncMap> GetFirstSyncMapsWithTables(IEnumerable<string> tables)
        {
            Configure();
            var maps = GetSyncMaps();

            var mapsMissing = new List<SyncMap>();

            foreach (var map in maps)
            {
                if (map.Group == SyncGroupType.None || map.Group == SyncGroupType.Manual) continue;

                // The loop variable holds table names from the argument. The comparison ignores
                // case, so a given table name in any casing selects the map whose TableName
                // matches it.
                foreach (var filedName in tables)
                {
                    if (string.Equals(filedName, map.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        mapsMissing.Add(map);
                        // Break keeps a map from being added twice when its table name appears
                        // more than once in the input.
                        break;
                    }
                }
            }


            // Sorted by SortNumber, highest first, like the other first-sync selections.
            var values = mapsMissing.Select(o => o.GetFirstSyncMap()).OrderByDescending(o => o.SortNumber).ToList();



            return values;

        }

        /// <summary>
        /// The only public map query here. Besides None and Manual it also skips
        /// DisableManualDataSync maps, so the quick-menu maps in that group are never returned even
        /// if their group is requested.
        /// </summary>
        public IEnumerable<FirstSyncMap> GetFirstSyncMapsWithSyncGroupTypes(IEnumerable<SyncGroupType> syncGroupTypes)
        {
            Configure();
            var maps = GetSyncMaps();

            var mapsMissing = new List<SyncMap>();

            foreach (var map in maps)
            {
                if (map.Group == SyncGroupType.None || map.Group == SyncGroupType.Manual || map.Group == SyncGroupType.DisableManualDataSync) continue;

                // Keeps a map when its group is one of the requested groups. For example, passing
                // Product and Print returns the maps registered with those two groups, with
                // DisableManualDataSync excluded either way.
                if (syncGroupTypes.Any(o => o == map.Group)) mapsMissing.Add(map);
            }

            var values = mapsMissing.Select(o => o.GetFirstSyncMap()).OrderByDescending(o => o.SortNumber).ToList();
            return values;
        }

        /// <summary>
        /// Returns the raw SyncMap, not a FirstSyncMap, for the table named in a sync package. It
        /// returns null when nothing matches, so callers must check for null.
        /// </summary>
        internal SyncMap GetFirstSyncMapsWithSyncPackage(SyncPackageNotifySubscriber.SyncPackage package)
        {
            Configure();
            var maps = GetSyncMaps();

            var mapsMissing = new List<FirstSyncMap>();

            foreach (var map in maps)
            {
                //按远程表名称来匹配
                if (map.Group == SyncGroupType.None || map.Group == SyncGroupType.Manual) continue;
                // Matches the package's table name to RemoteTableName, ignoring case. The first
                // match in registration order wins, so a later map with the same remote name is
                // never returned by this method.
                if (package.tableName.Equals(map.RemoteTableName, StringComparison.OrdinalIgnoreCase))
                {
                    return map;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns SyncMap objects in registration order with no sorting, skipping None and Manual
        /// maps.
        /// </summary>
        internal IEnumerable<SyncMap> GetSyncMapsWithRemoteTableNames(IEnumerable<string> remoteTableNames)
        {
            Configure();
            var maps = GetSyncMaps();

            var mapsMissing = new List<SyncMap>();

            foreach (var map in maps)
            {
                if (map.Group == SyncGroupType.None || map.Group == SyncGroupType.Manual) continue;

                // Uses == here, so remote names match only with exactly the same casing, unlike
                // the case-insensitive package lookup above.
                if (remoteTableNames.Any(o => o == map.RemoteTableName)) mapsMissing.Add(map);
            }

            var values = mapsMissing.ToList();
            return values;

        }

        /// <summary>
        /// Selects by entity type name and excludes only group None. Manual maps, such as the
        /// shortcut key map, can therefore be returned here, although the other first-sync
        /// selections skip them.
        /// </summary>
        internal IEnumerable<FirstSyncMap> GetFirstSyncMapsWithSyncEntityNames(IEnumerable<string> entityNames)
        {
            Configure();
            var maps = GetSyncMaps();

            var mapsMissing = new List<SyncMap>();

            foreach (var map in maps)
            {
                if (map.Group == SyncGroupType.None) continue;

                // SyncEntityType is compared to each given name with exact, case-sensitive ==.
                if (entityNames.Any(o => o == map.SyncEntityType)) mapsMissing.Add(map);
            }

            // Sorted by SortNumber descending, like the other FirstSyncMap selections.
            var values = mapsMissing.Select(o => o.GetFirstSyncMap()).OrderByDescending(o => o.SortNumber).ToList();
            return values;
        }

        #endregion

        /// <summary>
        /// 获取数据同步映射。
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<SyncMap> GetSyncMaps()
        {
            // Builds the list only when the cache is empty. A subclass that fills syncMaps itself
            // before the first call skips this default list entirely.
            if (syncMaps == null)
            {

                // Maps are collected in a local list and published to syncMaps only at the end. If
                // any Map call throws, the cache stays null and the next call starts over.
                var maps = new List<SyncMap>();

                // One empty column schema object is shared by every map built below.
                var emptySchema = SqliteDbSchema.GetEmptyColumnsSchema();


                // Each entry binds an entity type to a descriptive name, the shared schema and a
                // SyncGroupType. The group decides which first-sync selections the map can appear
                // in. Registration order is the tie-break order for equal SortNumbers and the
                // search order for the remote table name lookup.
                maps.Add(SyncMap.Map<SyncCaseProductItem>("原材料配方表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncCaseProductItemExt>("原材料配方扩展表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncCaseProductItemForRetail>("零售版组装拆分", emptySchema, SyncGroupType.Product));


                // CustomFieldMapping arguments pass pairs of field names to SyncMap.Map for this
                // entity. Their effect on the table map is defined there.
                maps.Add(SyncMap.Map<SyncCategory>("商品分类", emptySchema, SyncGroupType.Product, new CustomFieldMapping("parentUid", "parentId")));
                maps.Add(SyncMap.Map<SyncCategoryOption>("商品分类配置", emptySchema, SyncGroupType.Product, new CustomFieldMapping("categoryUid", "categoryId")));
                maps.Add(SyncMap.Map<SyncCategoryPointRule>("商品分类积分配置", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncCategoryPrinter>("商品分类默认厨打设备设置", emptySchema, SyncGroupType.Product));

                maps.Add(SyncMap.Map<SyncProduct>("商品", emptySchema, SyncGroupType.Product));

                maps.Add(SyncMap.Map<SyncPassProductPromotion>("套盒促销", emptySchema, SyncGroupType.Product));


                maps.Add(SyncMap.Map<SyncProductAttribute>("商品属性", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductAttributeMapping>("商品属性配置", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncFlavorProduct>("口味消耗商品配置", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductAttributePackage>("商品属性组", emptySchema, SyncGroupType.Product));

                //新零售5
                maps.Add(SyncMap.Map<SyncProductBatch>("商品批次", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductBrand>("商品品牌", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductImage>("商品图片", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductOption>("商品配置", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductCommonAttribute>("商品公用属性", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductUnit>("单位规格", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductUnitExchange>("商品单位关联", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncCate>("商品相关关联配置", emptySchema, SyncGroupType.Product));

                maps.Add(SyncMap.Map<SyncProductNutrient>("商品的营养成分", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncNutrient>("门店的营养物质", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductPrice>("最新进货价", emptySchema, SyncGroupType.Product));


                maps.Add(SyncMap.Map<SyncProductReminder>("周期性商品", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductReminderCycle>("多周期性商品", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductReminderProduct>("规则关联商品表", emptySchema, SyncGroupType.Product));

                //商品标签
                maps.Add(SyncMap.Map<SyncProductTagGroup>("商品标签组", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductPriceSchedule>("商品调价单", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductPriceScheduleDetail>("商品调价单明细", emptySchema, SyncGroupType.Product));
                //商品颜色尺码
                maps.Add(SyncMap.Map<SyncProductColorSize>("商品颜色尺码", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductColorSizeGroup>("商品颜色尺码组", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductColorSizeBase>("门店颜色尺码库", emptySchema, SyncGroupType.Product));
                //商品标签3.9.95
                maps.Add(SyncMap.Map<SyncProductTag>("商品标签信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductTagMapping>("商品关联标签", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductTagExt>("商品标签扩展信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncSupplier>("商品供应商", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductExtBarcodes>("商品条码拓展表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductSN>("商品序列号表", emptySchema, SyncGroupType.Product));
                //多服务
                maps.Add(SyncMap.Map<SyncProductAttributeForClothing>("服装商品属性信息表", emptySchema, SyncGroupType.Product));
                //商品供应商关联
                var dynCondition = new cn.dalrerio.peltalin.sync.DynamicCondition
                {
                    multipleValuesConditions = new List<cn.dalrerio.peltalin.sync.MultipleValuesCondition>() {
                        new cn.dalrerio.peltalin.sync.MultipleValuesCondition{ filedName="isDefault",
                        values= new List<string>(){ "1" }
                        }
                    }
                };
                // This map gets an extra string argument and a DynamicCondition. The condition
                // holds one MultipleValuesCondition for field isDefault with the single value "1",
                // built just above.
                maps.Add(SyncMap.Map<SyncProductSupplierRange>("商品设置过的供应商列表", emptySchema, SyncGroupType.Product, "productsupplierrange", dynCondition));
                //混售组装品项
                maps.Add(SyncMap.Map<SyncCombProductItem>("混售、捆绑商品关联表", emptySchema, SyncGroupType.Product));
                //商品特征
                maps.Add(SyncMap.Map<SyncAttributeCustom>("商品特征设置的名称", emptySchema, SyncGroupType.Product));

                //盘点模板
                maps.Add(SyncMap.Map<SyncStockTakingTemplate>("盘点模板", emptySchema, SyncGroupType.Product));
                // Overload with an extra string argument after the group and no field mappings.
                maps.Add(SyncMap.Map<SyncStockTakingTemplateSelectionRuleItem>("盘点模板-商品范围", emptySchema, SyncGroupType.Product, "stocktakingtemplateselectionruleitem"));

                maps.Add(SyncMap.Map<SyncSemiFinishedProduct>("生产制作商品", emptySchema, SyncGroupType.Product));

                //商品包装
                maps.Add(SyncMap.Map<SyncProductPackage>("商品包装信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductPackageMapping>("商品包装关联商品", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductPackageOption>("商品包装扩展信息", emptySchema, SyncGroupType.Product));
                //商品溯源码
                maps.Add(SyncMap.Map<SyncProductTraceabilityCode>("商品溯源码信息", emptySchema, SyncGroupType.Product));
                //商品分割
                maps.Add(SyncMap.Map<SyncSeparableProduct>("商品分割信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncSeparableProductItem>("商品分割明细信息", emptySchema, SyncGroupType.Product));

                //m4.1
                maps.Add(SyncMap.Map<SyncProductSpuImage>("多颜色尺码商品spu图片", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductRestaurantTable>("商品关联桌台", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncRfidProductBinding>("RFID商品绑定", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncUserProductAttributeConfig>("门店口味相关配置", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductProduceCipher>("菜品暗码配置表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductProduceCipherGroup>("菜品暗码组配置表", emptySchema, SyncGroupType.Product));
                // Passes a dedicated UhfRfidProductBindingMap object where the other entries pass
                // CustomFieldMapping pairs.
                maps.Add(SyncMap.Map<SyncUhfRfidProductBinding>("uhfRFID商品绑定", emptySchema, SyncGroupType.Product, new UhfRfidProductBindingMap()));

                maps.Add(SyncMap.Map<SyncProductLimitStockSetting>("商品库存小于0禁售信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductLimitStockSettingItem>("商品库存小于0禁售明细信息", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncUserLocalization>("用户多语言文本映射表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncPromotionComboShowTable>("套餐关联桌台", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductProduceCipherLimitRule>("菜品暗码排除规则表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncPeriodtimeMenu>("时段菜单", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncPeriodtimeMenuHideProduct>("时段菜单隐藏商品", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductAIQualityControlReminder>("质检菜品配置表", emptySchema, SyncGroupType.Product));
                maps.Add(SyncMap.Map<SyncProductUniqueCodeRule>("云端商品唯一码规则", emptySchema, SyncGroupType.Product));

              
                // Maps in the Table group. As with every group other than None, Manual and
                // DisableManualDataSync, they take part in all first-sync selections.
                maps.Add(SyncMap.Map<SyncRestaurantArea>("餐厅区域", emptySchema, SyncGroupType.Table));
                maps.Add(SyncMap.Map<SyncRestaurantTable>("桌号", emptySchema, SyncGroupType.Table));
                maps.Add(SyncMap.Map<SyncRestaurantOpenTableRule>("开台必点规则", emptySchema, SyncGroupType.Table));
                maps.Add(SyncMap.Map<SyncRestaurantOpenTableArea>("开台必点桌台", emptySchema, SyncGroupType.Table));
                maps.Add(SyncMap.Map<SyncRestaurantOpenTableProduct>("开台必点商品", emptySchema, SyncGroupType.Table));
                //排队等位
                maps.Add(SyncMap.Map<SyncQueueTableRuleItemRelate>("排队等位桌型关联桌号", emptySchema, SyncGroupType.Table));

                // Payment group maps start here. Membership in a group is set only by the third
                // argument, not by where the line sits in the list.
                maps.Add(SyncMap.Map<SyncUserFixedPayMethod>("支付排序", emptySchema, SyncGroupType.Payment));
                maps.Add(SyncMap.Map<SyncCustomPayMethod>("自定义支付", emptySchema, SyncGroupType.Payment));
                maps.Add(SyncMap.Map<SyncPayMethodSwitch>("支付开关", emptySchema, SyncGroupType.Payment));

                //第三方支付合并配置
                maps.Add(SyncMap.Map<SyncPaymethodMergeSetting>("第三方被扫支付合并设置", emptySchema, SyncGroupType.Payment));
                maps.Add(SyncMap.Map<SyncPaymethodMergeSettingItem>("银行直连通道合并设置", emptySchema, SyncGroupType.Payment));

                //第三方通用券
                maps.Add(SyncMap.Map<SyncCouponPaySwitch>("第三方通用券", emptySchema, SyncGroupType.Payment));

                // This map is registered with group Customer, so a group query for Payment does
                // not return it.
                maps.Add(SyncMap.Map<SyncCustomPayMethodAssignCashier>("自定义支付方式支持限定工号可用", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncPromotionAssignCashier>("通用券码支持限定工号可用", emptySchema, SyncGroupType.Payment));

                maps.Add(SyncMap.Map<SyncCustomerPointPaySwitch>("外部积分支付", emptySchema, SyncGroupType.Payment));

                maps.Add(SyncMap.Map<SyncAlipayTouchDeviceWhiteList>("支付宝碰一下设备白名单", emptySchema, SyncGroupType.Payment));

                maps.Add(SyncMap.Map<SyncPosShowCustomCodeRule>("通用券码快捷按钮", emptySchema, SyncGroupType.Payment));
                //会员
                maps.Add(SyncMap.Map<SyncCustomerPointRule>("会员积分规则", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerCategoryFestivalPointRule>("特殊节日多倍积分", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerCategoryPointRule>("会员分类积分规则", emptySchema, SyncGroupType.Customer));
                //v3.5.65 商品/分级/会员-会员标签
                maps.Add(SyncMap.Map<SyncCustomerTagGroup>("会员标签分组", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncProductCustomerPrice>("多级会员价", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerTag>("会员标签", emptySchema, SyncGroupType.Customer));
                //3.5.66 会员管理制度
                maps.Add(SyncMap.Map<SyncCustomerManagement>("会员管理制度", emptySchema, SyncGroupType.Customer));
                //多级积分抵现商品
                maps.Add(SyncMap.Map<SyncCustomerPointExchangeProduct>("积分兑换商品配置", emptySchema, SyncGroupType.Customer));
                //4.1微会员卡配置
                maps.Add(SyncMap.Map<SyncWxCardConfig>("微会员卡配置", emptySchema, SyncGroupType.Customer));
                //4.1服务项目类型
                maps.Add(SyncMap.Map<SyncServiceProjectType>("服务项目类型", emptySchema, SyncGroupType.Customer));
                //4.1 商品/分级/会员-多级积分抵现
                maps.Add(SyncMap.Map<SyncCustomerPointExchangeAmount>("多级积分抵现", emptySchema, SyncGroupType.Customer));
                //极速会员 v3.5.82 会员商品分类折扣
                maps.Add(SyncMap.Map<SyncCustomerCategoryDiscount>("会员商品分类折扣", emptySchema, SyncGroupType.Customer));
                //同步会员信息分类
                maps.Add(SyncMap.Map<SyncCustomercategory>("会员分类规则", emptySchema, SyncGroupType.Customer));
                //会员宝宝
                maps.Add(SyncMap.Map<SyncCustomerBabyTag>("宝宝标签", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerBabyTagGroup>("宝宝标签组", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerBabyTagMapping>("宝宝标签映射", emptySchema, SyncGroupType.Customer));
                //会员权益卡
                maps.Add(SyncMap.Map<SyncCustomerPrivilegeCardRule>("会员权益卡规则", emptySchema, SyncGroupType.Customer));
                maps.Add(SyncMap.Map<SyncCustomerPrivilegeCardRuleItem>("会员权益卡规则项", emptySchema, SyncGroupType.Customer));

                maps.Add(SyncMap.Map<SyncTravelToCustomerRule>("散客转会员设置", emptySchema, SyncGroupType.Customer));
                //会员新增项配置
                maps.Add(SyncMap.Map<SyncUserCustomerAttribute>("会员新增项配置", emptySchema, SyncGroupType.Customer));
                //会员押金
                maps.Add(SyncMap.Map<SyncCustomerDepositRule>("会员押金规则", emptySchema, SyncGroupType.Customer));


                //支付宝碰一下
                maps.Add(SyncMap.Map<SyncAlipayBPaasNfcMemberSetting>("支付宝碰一下会员服务对接", emptySchema, SyncGroupType.Customer));
                //次卡
                maps.Add(SyncMap.Map<SyncPassProduct>("次卡", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncPassProductItem>("多服务次卡", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncPrepaidCardRule>("预付卡规则", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncPrepaidCardProductSelectionRuleItem>("预付卡规则", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncShoppingCardProductSelectionRuleItem>("购物卡应用项目", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncShoppingCardProductSelectionRule>("购物卡应用项目", emptySchema, SyncGroupType.Card));
                maps.Add(SyncMap.Map<SyncShoppingCardBasis>("购物卡应用项目", emptySchema, SyncGroupType.Card));
                //新购物卡
                maps.Add(SyncMap.Map<SyncShoppingCardRule>("购物卡消费规则", emptySchema, SyncGroupType.Card));
                //充值送组合
                maps.Add(SyncMap.Map<SyncChargeRuleGiftItem>("充值赠送多种组合", emptySchema, SyncGroupType.Card));
                // 充值规则
                maps.Add(SyncMap.Map<SyncChargeRule>("充值规则", emptySchema, SyncGroupType.Card));
                // 充值规则会员等级
                maps.Add(SyncMap.Map<SyncChargeRuleCustomerCategory>("充值规则会员等级", emptySchema, SyncGroupType.Card));

                // Promotion group maps begin here and run through the intelligent recommendation
                // rules.
                maps.Add(SyncMap.Map<SyncPromotionCashBack>("返现促销", emptySchema, SyncGroupType.Promotion));
                //组合套餐
                maps.Add(SyncMap.Map<SyncPromotionOptionPackage>("组合套餐促销", emptySchema, SyncGroupType.Promotion));
                //套餐提示
                maps.Add(SyncMap.Map<SyncPromotionCombo>("套餐促销", emptySchema, SyncGroupType.Promotion));
                //v3.5.57 集团优惠规则一步到位
                maps.Add(SyncMap.Map<SyncPromotionComboGroup>("套餐促销", emptySchema, SyncGroupType.Promotion));
                //套餐分类 v4.3.2
                maps.Add(SyncMap.Map<SyncPromotionComboCategory>("套餐分类", emptySchema, SyncGroupType.Promotion));

                //优惠券
                maps.Add(SyncMap.Map<SyncPromotionCouponCode>("券促销", emptySchema, SyncGroupType.Promotion));
                //通用券分类
                maps.Add(SyncMap.Map<SyncPromotionCouponCustomCodeCategory>("通用券分类", emptySchema, SyncGroupType.Promotion));

                maps.Add(SyncMap.Map<SyncPromotionCoupon>("券促销", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionGift>("赠送促销", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionProductDiscount>("打折与特价促销", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionProductRedemption>("换购促销", emptySchema, SyncGroupType.Promotion));

                //促销通用规则 v3.3
                maps.Add(SyncMap.Map<SyncPromotionRule>("促销规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionSecondProductHalfPrice>("第二件半价", emptySchema, SyncGroupType.Promotion, new CustomFieldMapping("promotionSecondProductHalfPriceGroupUid", "groupUid")));
                maps.Add(SyncMap.Map<SyncPromotionSecondProductHalfPriceGroup>("第二件半价", emptySchema, SyncGroupType.Promotion));

                //满额返现规则
                maps.Add(SyncMap.Map<SyncPromotionProductSelectionRule>("满额返现扩展规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionProductSelectionRuleItem>("满额返现参与的商品", emptySchema, SyncGroupType.Promotion));

                //阶梯折扣
                maps.Add(SyncMap.Map<SyncPromotionGradientDiscount>("阶梯折扣设置", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionGradientDiscountItem>("阶梯折扣设置子项目", emptySchema, SyncGroupType.Promotion));

                //v3.5.64 商户联盟任务
                maps.Add(SyncMap.Map<SyncPromotionCouponAlliance>("商户联盟任务", emptySchema, SyncGroupType.Promotion, "promotionCouponCommission", new CustomFieldMapping("promotionCouponCommissionUid", "uid"), new CustomFieldMapping("template", "couponTemplate")));
                //换购分组促销
                maps.Add(SyncMap.Map<SyncPromotionProductRedemptionGroup>("换购信息", emptySchema, SyncGroupType.Promotion));
                //换购分组促销 v4.4.4
                maps.Add(SyncMap.Map<SyncPromotionProductRedemptionNew>("换购信息", emptySchema, SyncGroupType.Promotion));
                //v3.5.80 会员促销规则分类
                maps.Add(SyncMap.Map<SyncPromotionRuleCustomerCategory>("会员促销规则分类", emptySchema, SyncGroupType.Promotion));
                //场景营销规则
                maps.Add(SyncMap.Map<SyncSceneMarketingRule>("场景营销规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncSceneMarketingProductSelectionRuleItem>("场景营销商品选择规则", emptySchema, SyncGroupType.Promotion));

                //优惠券叠加规则
                maps.Add(SyncMap.Map<SyncPromotionStackableRule>("优惠券叠加规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionStackableRuleItem>("叠加优化规则明细", emptySchema, SyncGroupType.Promotion));
                //代金券规则
                maps.Add(SyncMap.Map<SyncCashCouponRule>("代金券规则", emptySchema, SyncGroupType.Promotion));
                //商品-元包 v3.5.58
                maps.Add(SyncMap.Map<SyncGiftPackage>("礼品包规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncGiftPackageItem>("礼品包详情", emptySchema, SyncGroupType.Promotion));

                //口味组参与新的促销
                maps.Add(SyncMap.Map<SyncProductAttributePackagePaticipateRule>("口味组参与促销设置", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncProductAttributePackagePaticipateRuleItem>("口味组参与促销设置详情", emptySchema, SyncGroupType.Promotion));

                maps.Add(SyncMap.Map<SyncProductSelectionRule>("商品范围选择", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncProductSelectionRuleItem>("商品范围选择明细", emptySchema, SyncGroupType.Promotion));

                maps.Add(SyncMap.Map<SyncPromotionSuperRule>("自定义叠加规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionSuperRuleItem>("自定义叠加规则明细", emptySchema, SyncGroupType.Promotion));

                maps.Add(SyncMap.Map<SyncPromotionShareRule>("自定义共享规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionShareRuleExclusion>("自定义共享规则排除对象", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionShareRuleOrder>("自定义共享规则订单级", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionShareRuleProduct>("自定义共享规则商品级", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionShareRuleProductSet>("自定义共享规则商品级组合", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncProductBatchPrice>("批次价格表", emptySchema, SyncGroupType.Promotion));



                maps.Add(SyncMap.Map<SyncPromotionSortRule>("自定义排序规则", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncPromotionSortRuleItem>("自定义排序规则明细", emptySchema, SyncGroupType.Promotion));
                //优惠智能推荐
                maps.Add(SyncMap.Map<SyncIntelligentPromotionRecommendRule>("优惠智能推荐", emptySchema, SyncGroupType.Promotion));
                maps.Add(SyncMap.Map<SyncIntelligentPromotionRecommendRuleItem>("优惠智能推荐明细", emptySchema, SyncGroupType.Promotion));

                //门店
                maps.Add(SyncMap.Map<SyncUser>("用户", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncUserBrandNoRule>("用户牌号规则", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncUserOption>("用户配置", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncUserOptionExt>("用户配置拓展信息", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncUserOperationReason>("用户操作原因参数", emptySchema, SyncGroupType.Store_User_AccountSetting));
                // SetFirstSyncMapSortNumber returns the map, so it can be chained inside Add. With
                // 99999, this map sorts ahead of any map with a smaller number in the first-sync
                // selections.
                maps.Add(SyncMap.Map<SyncUserConfig>("用户全局配置", emptySchema, SyncGroupType.Store_User_AccountSetting).SetFirstSyncMapSortNumber(99999));
                maps.Add(SyncMap.Map<SyncCashier>("收银员", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncCashierAuth>("收银员权限", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncCashierExt>("收银扩展信息", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncIncomeExpensesType>("现金收支类型", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncDiscardReason>("报损理由", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuider>("导购员", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderProductSelectionRuleItem>("导购员限制可导购商品范围", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderTag>("导购员标签", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderTagGroup>("导购员标签组", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderPosition>("导购员工位", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderTagMapping>("导购员标签映射", emptySchema, SyncGroupType.Store_User_AccountSetting));


                //v3.5.60 新的生产制作 2017-09-28
                maps.Add(SyncMap.Map<SyncProducer>("生产人员", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //商家摊位信息
                maps.Add(SyncMap.Map<SyncStoreInfo>("商家摊位信息", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //v3.5.75商家承诺书
                maps.Add(SyncMap.Map<SyncStoreCommitment>("商家承诺书", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncEshopRemind>("商家公告", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //班次规则
                maps.Add(SyncMap.Map<SyncGuiderScheduleRule>("班次规则", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderScheduleRuleItem>("班次规则明细", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncGuiderScheduleSetting>("导购员班次规则", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //新供应链配置
                maps.Add(SyncMap.Map<SyncVipUser>("新供应链配置", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //PELTALINMain_UserOption.EmployeeId 收银员默认导购员
                maps.Add(SyncMap.Map<SyncEmployee>("收银员默认导购员", emptySchema, SyncGroupType.Store_User_AccountSetting));
                //预约
                maps.Add(SyncMap.Map<SyncAppointmentPlan>("预约计划", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncAppointmentPlanPeriod>("预约计划预约时段", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncAppointmentPlanProduct>("预约计划关联服务商品", emptySchema, SyncGroupType.Store_User_AccountSetting));

                maps.Add(SyncMap.Map<SyncCashierProductAuth>("收银员商品分类权限", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncCashierDailySummaryConfig>   ("日结计划表配置", emptySchema, SyncGroupType.Store_User_AccountSetting));

                // DisableManualDataSync maps are registered with the container and can appear in
                // the other first-sync selections. Only the public group-type query leaves them
                // out.
                maps.Add(SyncMap.Map<SyncClientMenuShortCutSetting>("快捷菜单配置", emptySchema, SyncGroupType.DisableManualDataSync));
                maps.Add(SyncMap.Map<SyncClientMenu>("快捷菜单", emptySchema, SyncGroupType.DisableManualDataSync));
                //爱宠AiPet
                maps.Add(SyncMap.Map<SyncPetType>("宠物类型", emptySchema, SyncGroupType.Pet));
                maps.Add(SyncMap.Map<SyncPetHospitalGroup>("宠物医院组合处方组", emptySchema, SyncGroupType.Pet));


                //排队自助下单
                maps.Add(SyncMap.Map<SyncSelfServiceOrder>("排队自主订单", emptySchema, SyncGroupType.None));
                maps.Add(SyncMap.Map<SyncSelfServiceOrderItem>("排队自主订单", emptySchema, SyncGroupType.None));
                maps.Add(SyncMap.Map<SyncSelfServiceOrderItemAttribute>("排队自主订单", emptySchema, SyncGroupType.None));
                //排队自助支付信息
                maps.Add(SyncMap.Map<SyncSelfServiceOrderPayInfo>("排队自主订单支付信息", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncSelfServiceSetting>("排队自主订单配置", emptySchema, SyncGroupType.Order));
                // 销售单标签
                maps.Add(SyncMap.Map<SyncUserTicketTag>("销售单据标签", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncUserTicketTagGroup>("销售单据标签分组", emptySchema, SyncGroupType.Order));
                // Group None with an extra string argument. It takes part only through the
                // container registration done in Configure.
                maps.Add(SyncMap.Map<SyncProductOrderEx>("网单更新", emptySchema, SyncGroupType.None, "socketOrder"));
                maps.Add(SyncMap.Map<SyncProductOrderExt>("网单状态子表", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncOrderNoteQuickPhrases>("单据备注快速输入", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncDebtUser>("挂账主体信息", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncInvoiceUserSetting>("电子发票开票设置", emptySchema, SyncGroupType.Order));
                //服务费
                maps.Add(SyncMap.Map<SyncUserServiceFeeConfig>("服务费", emptySchema, SyncGroupType.Order));
                maps.Add(SyncMap.Map<SyncUserServiceFeeForTable>("服务费-桌台设置", emptySchema, SyncGroupType.Order));
                //网点
                maps.Add(SyncMap.Map<SyncSelfTakeLocation>("网点信息", emptySchema, SyncGroupType.Order));

                //挂单支付信息
                maps.Add(SyncMap.Map<SyncHangOrderOnline>("挂单线上支付信息", emptySchema, SyncGroupType.None));
                //v3.5.75 单据反结账退货自主输入原因
                maps.Add(SyncMap.Map<SyncUserTicketRefundReversedReason>("反结账退货时输入原因", emptySchema, SyncGroupType.Order));

                //付款码
                maps.Add(SyncMap.Map<SyncPeltalinH5Pay>("付款码单据", emptySchema, SyncGroupType.Order));
                //v3.5.75 单据反结账退货自主输入原因
                maps.Add(SyncMap.Map<SyncUserTicketRefundReversedReason>("反结账退货时输入原因", emptySchema, SyncGroupType.Order));


                // Print group maps. Three of them pass an extra string argument after the group.
                maps.Add(SyncMap.Map<SyncUserPrinter>("打印设备", emptySchema, SyncGroupType.Print, "userPrinterEx"));
                //	小票打印机小票附加信息
                maps.Add(SyncMap.Map<SyncPrinterImage>("小票图片信息", emptySchema, SyncGroupType.Print));
                maps.Add(SyncMap.Map<SyncUserLabelPrinter>("标签打印机管理", emptySchema, SyncGroupType.Print, "userLabelPrinterEx"));
                maps.Add(SyncMap.Map<SyncLabelPrintingTemplate>("标签打印模板", emptySchema, SyncGroupType.Print));
                maps.Add(SyncMap.Map<SyncUserPrintTemplate>("标签打印模板", emptySchema, SyncGroupType.Print));

                maps.Add(SyncMap.Map<SyncClientPrintTemplate>("新打印模板", emptySchema, SyncGroupType.Print));
                maps.Add(SyncMap.Map<SyncClientPrinter>("小票机打印设备", emptySchema, SyncGroupType.Print, "clientPrinterEx"));


                // CustomerScreen group, with a single map.
                maps.Add(SyncMap.Map<SyncSecondScreenAD>("副屏广告", emptySchema, SyncGroupType.CustomerScreen));

                //订货记录表
                maps.Add(SyncMap.Map<SyncProductRequest>("在线模板订货记录", emptySchema, SyncGroupType.None, "productRequest", new CustomFieldMapping("id", "uid"), new CustomFieldMapping("uid", "ProductRequestUId"),
                        new CustomFieldMapping("status", "state"), new CustomFieldMapping("createdDatetime", "datetime"), new CustomFieldMapping("remarks", "remark")
                                ));
                //订货记录表明细
                maps.Add(SyncMap.Map<SyncProductRequestItem>("在线模板订货记录明细", emptySchema, SyncGroupType.None));
                //模板订货
                maps.Add(SyncMap.Map<SyncProductRequestTemplate>       ("原始在线模板订货记录", emptySchema, SyncGroupType.ProductRequest));

                // AI group, with a single map.
                maps.Add(SyncMap.Map<SyncApiConfig>("人脸识别配置项", emptySchema, SyncGroupType.AI));

                maps.Add(SyncMap.Map<SyncStockFlowOutReturnNotify>("拒绝调货退货", emptySchema, SyncGroupType.None));
                //货流通知  订单
                maps.Add(SyncMap.Map<SyncStockFlowItemSN>("库存序列号", emptySchema, SyncGroupType.StockFlow));
                maps.Add(SyncMap.Map<SyncStockFlowOutNotify>("调货出库", emptySchema, SyncGroupType.None));
                //门店批次
                maps.Add(SyncMap.Map<SyncStockFlowItemBatch>("货流批次信息", emptySchema, SyncGroupType.StockFlow));
                //库存流水数据
                maps.Add(SyncMap.Map<SyncStockflowRemarksOption>("调拨退货原因信息", emptySchema, SyncGroupType.StockFlow));

                maps.Add(SyncMap.Map<SyncNotification>("门店通知", emptySchema, SyncGroupType.None));
                //验收通知
                maps.Add(SyncMap.Map<SyncChainStoreReceiveSheet>("验收通知", emptySchema, SyncGroupType.Notification));

                //称重
                maps.Add(SyncMap.Map<SyncBarcodeDataFormat>("条码秤格式信息", emptySchema, SyncGroupType.Store_User_AccountSetting));

                // The only Manual map. It also passes a string array after its extra string, and
                // six field-name pairs. Only GetFirstSyncMapsWithSyncEntityNames can return it as
                // a first-sync map.
                maps.Add(SyncMap.Map<SyncShortcutKey>("快捷键配置", emptySchema, SyncGroupType.Manual, "hotKey", new string[] { "id" },
                    new CustomFieldMapping("shortcutKey", "id"),
                    new CustomFieldMapping("shortcutKeyDesc", "name"),
                    new CustomFieldMapping("shortcutKeyValue", "value"),
                    new CustomFieldMapping("shortcutKeyAliasName", "alias"),
                    new CustomFieldMapping("industryVersion", "IndustryVersion"),
                    new CustomFieldMapping("secondIndustryVersion", "SecondIndustryVersion")));

                maps.Add(SyncMap.Map<SyncClientSystemSettingPlan>    ("门店客户端设置方案", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncClientSystemSettingPlanItem>("门店客户端设置方案项目", emptySchema, SyncGroupType.Store_User_AccountSetting));
                maps.Add(SyncMap.Map<SyncClientSystemSettingPlanAssignmentDevice>("门店客户端设置方案生效设备", emptySchema, SyncGroupType.Store_User_AccountSetting));


                // Publishes the finished list. From now on every caller, including Configure,
                // works with these same SyncMap objects.
                syncMaps = maps;

            }
            // Returns a new array on every call, so callers cannot add or remove entries in the
            // cached list. The SyncMap objects inside are shared, though, and so is any change
            // made through them, such as a sort number set on a map.
            return syncMaps.ToArray();
        }
    }

}
