using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.DAL
{
    /// <summary>The online orders (socket orders) the till holds, looked up for printing.</summary>
    public static class SocketOrderServiceBase
    {
        /// <summary>The online order of the order number, or null when the till does not hold it.</summary>
        public static SocketOrder GetSocketOrderByOrderNo(string orderNo)
        {
            if (string.IsNullOrEmpty(orderNo))
            {
                return null;
            }
            return ObjectsContainer.GetObject<IProductOrderRepository>(true)?.GetSocketOrderByWebOrderNo(orderNo);
        }
    }
}
