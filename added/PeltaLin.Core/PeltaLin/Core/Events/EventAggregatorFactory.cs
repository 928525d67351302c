namespace PeltaLin.Core
{
    /// <summary>
    /// Gives the one event aggregator of the process.
    /// </summary>
    public static class EventAggregatorFactory
    {
        private static readonly IEventAggregator instance = new EventAggregator();

        public static IEventAggregator GetInstance()
        {
            return instance;
        }
    }
}
