/*
 * Typed sync map that turns the base class's settings into a first-sync map and a table mapping
 * for TSyncEntity.
 */
using cn.dalrerio.peltalin.sync;
using System.Linq.Expressions;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public class SyncMap<TSyncEntity> : SyncMap where TSyncEntity : Entity
    {
        public SyncMap()
        {
            // SyncEntityType gets the simple type name without namespace, so an entity type named
            // Product yields Product.
            var type = typeof(TSyncEntity);
            SyncEntityType = type.Name;
        }

        /// <summary>
        /// 设置同步条件
        /// </summary>
        public DynamicCondition Condition { get; set; }

        /// <summary>
        /// Passes Condition through to the first-sync map; a null Condition is forwarded as null.
        /// </summary>
        public override FirstSyncMap GetFirstSyncMap()
        {
            return FirstSyncMap.Map<TSyncEntity>(TableName, SyncEntityType, Caption, Field, FirstSyncMapSortNumber, condition: this.Condition);
        }

        public override Mapping GetTableMap()
        {
            return GetTableMap(TableName, FieldMapping);
        }

        /// <summary>
        /// Chains the base class's SQL handler, remote table name, foreign-key, unique and field
        /// mappings onto a new PosMapping for TSyncEntity.
        /// </summary>
        private Mapping GetTableMap(string tableName, FieldMapping fieldMapping)
        {
            var mapping = PosMapping.create<TSyncEntity>().setSQLResultHandler(SQLResultHandler)
            .setTableName(tableName).setRemoteTableName(RemoteTableName).setForeignKeyFieldMappings(ForeignKeyFieldMappings)
            .setUniqueFieldMapping(UniqueFieldMapping).setFieldMapping(fieldMapping)
            ;
            return mapping;
        }
    }
}
