namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Numbers the Domain's notification subscribers answer to.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Message types of the sync centre's pushed messages (NotifyMessage.MessageType).
        /// </summary>
        public enum NotifyMessageType
        {
            /// <summary>
            /// A change set of the store's data (SyncDefinition JSON), applied by SyncHandler.
            /// </summary>
            SyncHandler = 140,

            /// <summary>
            /// Data of the AI tool, handled by AIToolDataMessageNotifySubscriber.
            /// </summary>
            Notifyx4100AIToolDataMessage = 4100
        }
    }
}
