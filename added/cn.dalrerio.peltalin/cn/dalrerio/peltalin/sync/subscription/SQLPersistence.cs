using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.configuration;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.sqlbuilder;

namespace cn.dalrerio.peltalin.sync.subscription
{
    /// <summary>
    /// The consumer that writes a received SyncDefinition into the client's database: each insert,
    /// update and delete on a mapped entity becomes one SQL statement, run through the SQL executor
    /// set for the current thread. Statements on entities without a mapping are skipped; a statement
    /// that fails is logged and reported under EXCEPTION_ON_SYNC_DEFINITION_ITEM, and the others
    /// still run.
    /// </summary>
    public class SQLPersistence : Consumer
    {
        public virtual void consume(SyncDefinition syncDefinition, ConsumptionResult consumptionResult)
        {
            if (syncDefinition == null || syncDefinition.syncDefinitionItems == null)
            {
                return;
            }
            var container = SyncConfigurationContainer.instance;
            SQLExecutor executor = container.sqlExecutor;
            if (executor == null)
            {
                throw new InvalidOperationException("no SQL executor is set for this thread");
            }
            foreach (var item in syncDefinition.syncDefinitionItems)
            {
                if (item == null)
                {
                    continue;
                }
                try
                {
                    Mapping mapping = container.mappingCollection.getMapping(item.entityName);
                    if (mapping == null)
                    {
                        continue;
                    }
                    var parameters = new List<SQLParameter>();
                    string sql = SQLBuilder.build(mapping, item, parameters);
                    if (sql == null)
                    {
                        continue;
                    }
                    executor.setMapping(mapping);
                    executor.setSyncDefinitionItem(syncDefinition, item);
                    executor.executeSQL(sql, parameters);
                }
                catch (Exception ex)
                {
                    container.logError(ex);
                    if (consumptionResult != null)
                    {
                        consumptionResult.put(Consumer_Fields.EXCEPTION_ON_SYNC_DEFINITION_ITEM, item);
                    }
                }
            }
        }
    }
}
