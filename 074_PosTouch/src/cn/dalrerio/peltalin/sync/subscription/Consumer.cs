/*
 * Consumers handle a SyncDefinition and record the outcome into a ConsumptionResult;
 * Consumer_Fields holds a shared string key constant.
 */
namespace cn.dalrerio.peltalin.sync.subscription
{
    public interface Consumer
    {
        void consume(SyncDefinition syncDefinition, ConsumptionResult consumptionResult);
    }

    public static class Consumer_Fields
    {
        public const string EXCEPTION_ON_SYNC_DEFINITION_ITEM = "EXCEPTION_ON_SYNC_DEFINITION_ITEM";
    }
}
