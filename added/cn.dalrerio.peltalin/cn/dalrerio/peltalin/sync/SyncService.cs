using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.configuration;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.sqlbuilder;
using cn.dalrerio.peltalin.sync.subscription;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// The sync library's entry points: applying a received SyncDefinition (consume), writing the rows
    /// a select returned (persistSelectResult) and building the SyncDefinition a client sends to ask
    /// for rows (buildSyncDefinition).
    /// </summary>
    public static class SyncService
    {
        /// <summary>
        /// Hands the definition to every configured consumer in turn and returns what they reported.
        /// </summary>
        public static ConsumptionResult consume(SyncDefinition syncDefinition)
        {
            var result = new ConsumptionResult();
            foreach (var consumer in SyncConfigurationContainer.instance.consumers)
            {
                consumer.consume(syncDefinition, result);
            }
            return result;
        }

        /// <summary>
        /// Writes the rows of one entity, each replacing the local row with the same key; returns the
        /// number of rows written. An entity without a mapping writes nothing.
        /// </summary>
        public static int persistSelectResult(SQLExecutor sqlExecutor, string entityName, SelectResult rows)
        {
            if (sqlExecutor == null)
            {
                throw new ArgumentNullException("sqlExecutor");
            }
            if (rows == null || rows.fields == null || rows.rowResults == null)
            {
                return 0;
            }
            Mapping mapping = SyncConfigurationContainer.instance.mappingCollection.getMapping(entityName);
            if (mapping == null)
            {
                return 0;
            }
            sqlExecutor.setMapping(mapping);
            int count = 0;
            foreach (var row in rows.rowResults)
            {
                if (row == null)
                {
                    continue;
                }
                var parameters = new List<SQLParameter>();
                string sql = SQLBuilder.buildInsertRow(mapping, rows.fields, row.values, parameters);
                if (sql == null)
                {
                    continue;
                }
                sqlExecutor.executeSQL(sql, parameters);
                count++;
            }
            return count;
        }

        public static SyncDefinition buildSyncDefinition(string version, params QueryStep[] querySteps)
        {
            return buildSyncDefinition(version, null, querySteps);
        }

        /// <summary>
        /// One statement per step chain (each step given is the last of its chain), with the client's
        /// version and an optional row filter.
        /// </summary>
        public static SyncDefinition buildSyncDefinition(string version, DynamicCondition dynamicCondition, params QueryStep[] querySteps)
        {
            var items = new List<SyncDefinitionItem>();
            if (querySteps != null)
            {
                foreach (var step in querySteps)
                {
                    if (step != null)
                    {
                        items.Add(buildSyncDefinitionItem(step));
                    }
                }
            }
            return new SyncDefinition
            {
                version = version,
                dynamicCondition = dynamicCondition,
                syncDefinitionItems = items
            };
        }

        private static SyncDefinitionItem buildSyncDefinitionItem(QueryStep last)
        {
            var item = new SyncDefinitionItem();
            for (QueryStep step = last; step != null; step = step.prev)
            {
                var action = step as ActionStep;
                if (action != null)
                {
                    item.actionName = action.actionName;
                    item.entityName = action.entityName;
                }
                var select = step as SelectFieldStep;
                if (select != null)
                {
                    item.selectExpressions = new List<Expression>(select.expressions);
                    item.limitStart = select.limitStart;
                    item.limitSize = select.limitSize;
                }
                var update = step as UpdateFieldStep;
                if (update != null)
                {
                    item.assignExpressions = new List<Expression>(update.expressions);
                }
                var insert = step as InsertFieldStep;
                if (insert != null)
                {
                    item.assignExpressions = new List<Expression>(insert.expressions);
                }
                var condition = step as ConditionStep;
                if (condition != null)
                {
                    item.condition = condition.condition;
                }
            }
            return item;
        }
    }
}
