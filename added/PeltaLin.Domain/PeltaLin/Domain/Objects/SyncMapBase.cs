using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.mapping;
using cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// How one synced entity is kept on the client: its caption, the sync group it is offered in, the
    /// local table and the server's table, how its fields map onto the table's columns, the column a
    /// row is identified by and the handler of the SQL results of its changes. SyncConfiguration lists
    /// one map per entity; Map builds it from the entity type: the table is the entity's name without
    /// "Sync" and with a lower-case first letter (SyncProductBrand: productBrand), the fields are the
    /// entity's properties (renamed by CustomFieldMapping, and, where the schema lists the table's
    /// columns, only those the table has); an entity with no properties keeps every field it is sent.
    /// </summary>
    public abstract class SyncMap
    {
        protected SyncMap()
        {
            FirstSyncMapSortNumber = 0;
        }

        public string Caption { get; set; }

        public string SyncEntityType { get; protected set; }

        public string TableName { get; set; }

        public string RemoteTableName { get; set; }

        public SyncGroupType Group { get; set; }

        public FieldMapping FieldMapping { get; set; }

        public string[] UniqueFieldMapping { get; set; }

        public IDictionary<string, string> ForeignKeyFieldMappings { get; set; }

        public ISyncSQLResultHandler SQLResultHandler { get; set; }

        /// <summary>
        /// The fields a first sync asks for (none: every field).
        /// </summary>
        public Field[] Field { get; set; }

        /// <summary>
        /// Maps with a higher number are fetched first in a first sync.
        /// </summary>
        public int FirstSyncMapSortNumber { get; set; }

        public SyncMap SetFirstSyncMapSortNumber(int sortNumber)
        {
            FirstSyncMapSortNumber = sortNumber;
            return this;
        }

        public abstract FirstSyncMap GetFirstSyncMap();

        public abstract Mapping GetTableMap();

        public static SyncMap<TSyncEntity> Map<TSyncEntity>(string caption, DataTable schema, SyncGroupType group = SyncGroupType.None, params CustomFieldMapping[] mappings)
            where TSyncEntity : Entity
        {
            return Create<TSyncEntity>(caption, schema, group, null, null, mappings);
        }

        public static SyncMap<TSyncEntity> Map<TSyncEntity>(string caption, DataTable schema, SyncGroupType group, ISyncSQLResultHandler handler, params CustomFieldMapping[] mappings)
            where TSyncEntity : Entity
        {
            var map = Create<TSyncEntity>(caption, schema, group, null, null, mappings);
            map.SQLResultHandler = handler;
            return map;
        }

        /// <summary>
        /// tableName: the local table, where it is not the one named after the entity.
        /// </summary>
        public static SyncMap<TSyncEntity> Map<TSyncEntity>(string caption, DataTable schema, SyncGroupType group, string tableName, params CustomFieldMapping[] mappings)
            where TSyncEntity : Entity
        {
            return Create<TSyncEntity>(caption, schema, group, tableName, null, mappings);
        }

        /// <summary>
        /// uniqueFields: the columns a row is identified by, where it is not the entity's uid.
        /// </summary>
        public static SyncMap<TSyncEntity> Map<TSyncEntity>(string caption, DataTable schema, SyncGroupType group, string tableName, string[] uniqueFields, params CustomFieldMapping[] mappings)
            where TSyncEntity : Entity
        {
            var map = Create<TSyncEntity>(caption, schema, group, tableName, null, mappings);
            if (uniqueFields != null && uniqueFields.Length > 0)
            {
                map.UniqueFieldMapping = uniqueFields;
            }
            return map;
        }

        /// <summary>
        /// condition: the rows a first sync fetches (productsupplierrange: only the default suppliers).
        /// </summary>
        public static SyncMap<TSyncEntity> Map<TSyncEntity>(string caption, DataTable schema, SyncGroupType group, string tableName, DynamicCondition condition)
            where TSyncEntity : Entity
        {
            return Create<TSyncEntity>(caption, schema, group, tableName, condition, null);
        }

        private static SyncMap<TSyncEntity> Create<TSyncEntity>(string caption, DataTable schema, SyncGroupType group, string tableName, DynamicCondition condition, CustomFieldMapping[] mappings)
            where TSyncEntity : Entity
        {
            var map = new SyncMap<TSyncEntity>();
            string defaultName = DefaultTableName(map.SyncEntityType);
            map.Caption = caption;
            map.Group = group;
            map.TableName = string.IsNullOrEmpty(tableName) ? defaultName : tableName;
            map.RemoteTableName = defaultName;
            map.Condition = condition;

            var properties = typeof(TSyncEntity).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.CanWrite && o.GetIndexParameters().Length == 0)
                .ToList();
            var fieldMapping = new FieldMapping();
            if (mappings != null)
            {
                foreach (var mapping in mappings.Where(o => o != null))
                {
                    fieldMapping.map(mapping.FieldOfEntity, mapping.FieldOfTable);
                    if (properties.Count > 0)
                    {
                        fieldMapping.addField(mapping.FieldOfEntity);
                    }
                }
            }
            foreach (var property in properties)
            {
                fieldMapping.addField(property.Name);
            }
            if (schema != null && schema.Columns.Contains("TABLE_NAME") && schema.Columns.Contains("COLUMN_NAME"))
            {
                var columns = schema.Rows.Cast<DataRow>()
                    .Where(o => string.Equals(Convert.ToString(o["TABLE_NAME"]), map.TableName, StringComparison.OrdinalIgnoreCase))
                    .Select(o => Convert.ToString(o["COLUMN_NAME"]))
                    .ToList();
                if (columns.Count > 0)
                {
                    if (fieldMapping.isOpen)
                    {
                        foreach (var column in columns)
                        {
                            fieldMapping.addField(column);
                        }
                    }
                    else
                    {
                        fieldMapping.retainColumns(columns);
                    }
                }
            }
            map.FieldMapping = fieldMapping;
            map.Field = fieldMapping.filedNamesOfEntity.Select(o => new Field(o)).ToArray();

            var unique = properties.FirstOrDefault(o => o.GetCustomAttributes(typeof(UniqueFieldAttribute), true).Length > 0);
            string uniqueColumn = fieldMapping.getFieldNameOfTable(unique != null ? unique.Name : "uid");
            map.UniqueFieldMapping = uniqueColumn != null ? new[] { uniqueColumn } : new string[0];
            return map;
        }

        private static string DefaultTableName(string entityName)
        {
            string name = entityName.StartsWith("Sync", StringComparison.Ordinal) && entityName.Length > 4 ? entityName.Substring(4) : entityName;
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }

    /// <summary>
    /// The first-sync plan of one map: the select that reads the entity's rows page by page (in pages
    /// of BatchLimitSize rows, the next page BatchDownloadCount rows on), the row filter sent with it,
    /// and the order among the maps (highest SortNumber first).
    /// </summary>
    public abstract class FirstSyncMap
    {
        public const int DefaultBatchCount = 500;

        protected FirstSyncMap()
        {
            BatchLimitSize = DefaultBatchCount;
            BatchDownloadCount = DefaultBatchCount;
        }

        public string TableName { get; set; }

        public string SyncEntityType { get; set; }

        public string Caption { get; set; }

        public int SortNumber { get; set; }

        public int BatchLimitSize { get; set; }

        public int BatchDownloadCount { get; set; }

        public DynamicCondition Condition { get; set; }

        /// <summary>
        /// The last step of the select (the one a request is built from).
        /// </summary>
        internal QueryStep CurrentStep { get; set; }

        /// <summary>
        /// The select of the current page (isNextPage false) or of the next one.
        /// </summary>
        public abstract QueryStep GetQueryStep(bool isNextPage = true);

        public static FirstSyncMap<TSyncEntity> Map<TSyncEntity>(string tableName, string syncEntityType, string caption, Field[] fields, int sortNumber, DynamicCondition condition = null)
            where TSyncEntity : Entity
        {
            var map = new FirstSyncMap<TSyncEntity>
            {
                TableName = tableName,
                SyncEntityType = syncEntityType,
                Caption = caption,
                SortNumber = sortNumber,
                Condition = condition
            };
            map.CurrentSelectFieldStep = DSL.select<TSyncEntity>(fields).limit(0, map.BatchLimitSize);
            map.CurrentStep = map.CurrentSelectFieldStep;
            return map;
        }
    }
}
