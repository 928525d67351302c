/*
 * SocketOrderItemGuider ties a socket order item id to its sale guider list, held as a single
 * string.
 */
namespace PeltaLin.Domain.Objects
{
    public class SocketOrderItemGuider
    {
        public long SocketOrderItemId { get; set; }

        public string saleGuiderList { get; set; }
    }
}
