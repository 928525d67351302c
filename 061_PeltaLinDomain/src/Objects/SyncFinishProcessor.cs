/*
 * Pairs a sync entity's type name with a callback that takes a SyncDefinitionItem; only the static
 * Create factory can set both, because the setters are private.
 */
using cn.dalrerio.peltalin.sync;
using System;

namespace PeltaLin.Domain.Objects
{
    public class SyncFinishProcessor
    {
        public string EntityName {
            get;private set;
        }

        public Action<SyncDefinitionItem> Handler {
            get;private set;
        }

        public static SyncFinishProcessor Create<TSyncEntity>(Action<SyncDefinitionItem> callBack) {
            var instance = new SyncFinishProcessor();
            // Type.Name gives the short name without namespace, so a generic argument such as
            // List<int> yields "List`1".
            instance.EntityName = typeof(TSyncEntity).Name;
            instance.Handler = callBack;
            return instance;
        }
    }
}
