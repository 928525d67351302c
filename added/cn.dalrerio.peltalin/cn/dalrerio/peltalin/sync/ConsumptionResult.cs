using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// What the consumers report while they apply a SyncDefinition, by key: the statements that failed
    /// are listed under Consumer_Fields.EXCEPTION_ON_SYNC_DEFINITION_ITEM.
    /// </summary>
    public class ConsumptionResult
    {
        private readonly Dictionary<string, List<object>> values = new Dictionary<string, List<object>>();

        public void put(string key, object value)
        {
            lock (values)
            {
                List<object> list;
                if (!values.TryGetValue(key, out list))
                {
                    list = new List<object>();
                    values.Add(key, list);
                }
                list.Add(value);
            }
        }

        public IList<object> get(string key)
        {
            lock (values)
            {
                List<object> list;
                return values.TryGetValue(key, out list) ? list.ToArray() : new object[0];
            }
        }

        /// <summary>
        /// True while no statement failed.
        /// </summary>
        public bool success
        {
            get { return get(subscription.Consumer_Fields.EXCEPTION_ON_SYNC_DEFINITION_ITEM).Count == 0; }
        }
    }
}
