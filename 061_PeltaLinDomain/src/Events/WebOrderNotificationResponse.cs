namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Carries only the order number back to the publisher.
    /// </summary>
    public class WebOrderNotificationResponse
    {
        public string OrderNo { get; set; }

        /// <summary>
        /// What opening the notice asks for.
        /// </summary>
        public WebOrderNotificationHandleAction HandleAction { get; set; }
    }
}
