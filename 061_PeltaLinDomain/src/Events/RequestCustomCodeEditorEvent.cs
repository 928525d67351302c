/*
 * Declares the request to edit a custom code; its argument carries the owner window handle, the
 * shopping cart and the code text.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 编辑自定义码.
    /// </summary>
    public class RequestCustomCodeEditorEvent : BaseEvent<RequestCustomCodeEditorEventArgs>
    {

    }

    /// <summary>
    /// 编辑自定义码参数.
    /// </summary>
    public class RequestCustomCodeEditorEventArgs
    {
        public IntPtr OwnerHwnd { get; set; }

        public IShoppingcart Shoppingcart { get; set; }

        public String CustomCode { get; set; }
    }
}
