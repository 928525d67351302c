// 用于宠物预约写入当前购物车，避免领域层直接依赖具体购物车实现
namespace PeltaLin.Domain.Services
{
    public interface IPetAppointmentShoppingcartBridge
    {
        /// <summary>
        /// msg carries any message text produced while applying the request.
        /// </summary>
        bool Apply(PetAppointmentShoppingcartRequest request, out string msg);
        /// <summary>
        /// Reports whether the current cart already holds items.
        /// </summary>
        bool HasCurrentShoppingcartItems();
    }
}
