/*
 * Declares the cart toolbar configuration change event; its argument type has no members.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 请求购物车工具栏配置更改事件
    /// </summary>
    public class ShoppingcartBarItemConfigChangedEvent : BaseEvent<ShoppingcartBarItemConfigChangedArgs>
    {
    }


    public class ShoppingcartBarItemConfigChangedArgs
    {
    }
}
