using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 请求选定搭配商品事件.
    /// </summary>
    public class RequestPeggingProductSelectorEvent : BaseEvent<RequestPeggingProductSelectorEventArgs>
    {

    }

    /// <summary>
    /// 请求选定搭配商品事件参数.
    /// </summary>
    public class RequestPeggingProductSelectorEventArgs
    {
        /// <summary>
        /// 当前请求选定搭配商品的URL提供.
        /// </summary>
        public IProductHandler Handler { get;set; }

        /// <summary>
        /// 按此类型调用相应功能.
        /// </summary>
        public ProductSelectorFunctionEntry FunctionEntry { get; set; }

        /// <summary>
        /// 自定义视图.
        /// 
        /// 视图应主动展示处理流程，不应自主设置超时条件等
        /// </summary>
        public UIElement Element { get; set; }
    }
}
