namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Carries only the order number back to the publisher.
    /// </summary>
    public class WebOrderNotificationResponse
    {
        public string OrderNo { get; set; }
    }
}
