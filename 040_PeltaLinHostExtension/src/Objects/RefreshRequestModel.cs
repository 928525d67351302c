/*
 * Holds a UserId as a string, unlike the int UserId on PendingOrder.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class RefreshRequestModel
    {
        public string UserId { get; set; }
    }
}
