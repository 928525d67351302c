using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// How a pet appointment or fosterage is written into the cart: single pet without a room
    /// booking, or several pets merged.
    /// </summary>
    public enum PetAppointmentShoppingcartMode
    {
        /// <summary>
        /// 宠物预约（按商品写入购物车）
        /// </summary>
        PetAppointment,
        /// <summary>
        /// 宠物寄养单只无订房
        /// </summary>
        PetFosterageSingle,
        /// <summary>
        /// 宠物寄养多只
        /// </summary>
        PetFosterageMerge,
    }
}
