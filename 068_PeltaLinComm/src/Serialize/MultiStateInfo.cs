/*
 * Holds one primary state object plus an optional map of named extra values whose keys ignore
 * case. Both are read and written through a string indexer, in which a null name addresses the
 * primary state.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    public class MultiStateInfo
    {
        private object state;
        private Dictionary<string, object> stateDic;

        public object State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 自定义的额外状态集合，这些属性除了在转换的过程中有效外，在一直在Conveter中起作用
        /// </summary>
        /// <param name="name">值的名称，如果为null则返回state的值</param>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                if (name == null)
                    return state;
                object rs;
                if (stateDic == null || !stateDic.TryGetValue(name, out rs))
                    return null;
                return rs;
            }
            set
            {
                if (name == null)
                {
                    state = value;
                    return;
                }
                // Assigning null removes the name, so a stored null and an absent name read the
                // same. The dictionary is created only on the first non-null assignment.
                if (value == null)
                {
                    if (stateDic != null)
                        stateDic.Remove(name);
                }
                else
                {
                    if (stateDic == null)
                        stateDic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    stateDic[name] = value;
                }
            }
        }

        public void CopyTo(MultiStateInfo info, bool copyValue)
        {
            info.state = this.state;
            // With copyValue the target gets its own dictionary with the same comparer. Otherwise
            // both share one dictionary reference, including null, so later changes made through
            // either one are seen by both.
            if (copyValue && this.stateDic != null)
            {
                info.stateDic = new Dictionary<string, object>(this.stateDic.Count, this.stateDic.Comparer);
                foreach (KeyValuePair<string, object> kv in this.stateDic)
                    info.stateDic[kv.Key] = kv.Value;
            }
            else
            {
                info.stateDic = this.stateDic;
            }
        }
    }
}
