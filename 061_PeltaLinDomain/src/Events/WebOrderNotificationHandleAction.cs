/*
 * Enum of ways to handle a web order notification; 0 is the default handling.
 */
namespace PeltaLin.Domain.Events
{
    public enum WebOrderNotificationHandleAction
    {
        Default = 0,
        OpenAfterSale = 1,
    }
}
