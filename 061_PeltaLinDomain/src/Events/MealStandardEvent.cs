/*
 * Declares a singleton event that asks for the meal package detail editor to be opened. Its args
 * carry the ticket, the selected items, the standard package being edited, and an owner window
 * handle.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure;


namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 餐饮套餐明细事件
    /// </summary>
    public class RequestMealStandardEditorEvent : BaseEvent<RequestMealStandardEditorEventArgs>
    {
        public static readonly RequestMealStandardEditorEvent Current = new RequestMealStandardEditorEvent();
    }

    /// <summary>
    /// 餐饮套餐明细事件源数据
    /// </summary>
    public class RequestMealStandardEditorEventArgs
    {
        public V_Ticket Ticket { get; set; }
        public List<V_TicketItem> Items { get; set; }
        public TicketItemStandardPackage StandardPackage { get; set; }
        public IntPtr OwnerHandle { get; set; }
        
    }
}
