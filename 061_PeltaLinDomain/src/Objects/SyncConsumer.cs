/*
 * Consumes sync results by passing each definition and result straight to SQLPersistence.consume,
 * adding no behavior of its own.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.subscription;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sync消息消费
    /// </summary>
    public class SyncConsumer : SQLPersistence
    {
        public override void consume(SyncDefinition syncDefinition, cn.dalrerio.peltalin.sync.ConsumptionResult consumptionResult)
        {
            base.consume(syncDefinition, consumptionResult);
        }
    }
}
