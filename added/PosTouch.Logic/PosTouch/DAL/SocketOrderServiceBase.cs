using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.DAL
{
    /// <summary>
    /// Online-order reads the printing code asks for (held in no part; only what callers use).
    /// </summary>
    public static class SocketOrderServiceBase
    {
        /// <summary>
        /// The stored online order with this order number, or null.
        /// </summary>
        public static SocketOrder GetSocketOrderByOrderNo(string orderNo)
        {
            if (string.IsNullOrEmpty(orderNo))
                return null;
            return ObjectsContainer.GetObject<IProductOrderRepository>().GetSocketOrderByWebOrderNo(orderNo);
        }
    }
}
