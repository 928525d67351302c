/*
 * Handles incoming messages by parsing the message's BusinessKey as JSON into web order content,
 * then routing on the message's SubType. An OrderDeliveryDowngrade message with a non-empty order
 * number goes straight to SocketManagerBase. Every other non-null message becomes a
 * WebOrderNotification module event that carries the order number and handle action.
 */
using System.Windows;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.WebOrderModule.Objects;
using PosTouch;
using PosTouch.P;

namespace PeltaLin.WebOrderModule.Common
{
    /// <summary>
    /// 外卖通知处理
    /// </summary>
    internal class WebOrderNotificationHandler : IMessageHandler
    {
        /// <summary>
        /// Returns true for every message, so this handler accepts whatever it is offered.
        /// </summary>
        public bool CanHandle(Message message) => true;

        public void Handle(Message message)
        {
            if (message == null)
                return;

            var content = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<PeltaLin.WebOrderModule.Objects.WebOrderBusinessContent>(message.BusinessKey);
            if (message.SubType == "OrderDeliveryDowngrade" && content != null && !string.IsNullOrEmpty(content.OrderNo))
            {
                SocketManagerBase.DoActionForOrderDeliveryDowngrade(content.OrderNo);
                return;
            }
            // If parsing gives null, the event is still raised, but with an empty response.
            var response = new WebOrderNotificationResponse();
            if (content != null)
            {
                response.OrderNo = content.OrderNo;
                response.HandleAction = content.HandleAction;
            }

            new WebOrderModuleEvent().RaiseEvent(new WebOrderModuleArgs(WebOrderEventAction.WebOrderNotification)
            {
                NotificationResponse = response
            });
        }
    }
}
