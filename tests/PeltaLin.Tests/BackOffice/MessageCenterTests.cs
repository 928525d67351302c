/*
 * Checks MessageCenterService: a component id can be registered only once, null is ignored, the
 * list from Get is separate from the service's own, and Notify passes a non-null Notification to
 * NotificationReceivedEvent. Registrations are cleared before and after the test, so components
 * from other tests cannot change the count.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.MessageCenterModule.Services;
using PeltaLin.MessageCenterModule.ViewModels;
using Xunit;

namespace PeltaLin.Tests.BackOffice
{
    public class MessageCenterTests
    {
        /// <summary>
        /// A minimal IMessageComponent: the service uses only Id here, and the other members return
        /// fixed values.
        /// </summary>
        private class Component : IMessageComponent
        {
            public Component(string id) { Id = id; }
            public string Id { get; }
            public string Name => Id;
            public IDictionary<string, string> Icons { get; } = new Dictionary<string, string>();
            public int MessageCount => 0;
            public void RefreshMessageCount() { }
            public void LoadMessageData() { }
            public bool? IsVisible => true;
        }

        [Fact]
        public void Service_RegistersEachIdOnce_AndHandsNoticesToTheEvent()
        {
            var service = new MessageCenterService();
            service.ClearRegisteredMessageComponent();
            try
            {
                service.Register(new Component("A"));
                // Registering null must neither throw nor add an entry; Assert.Single below proves
                // the count is still one.
                service.Register(null);
                Assert.Throws<ArgumentException>(() => service.Register(new Component("A")));
                var list = service.Get();
                // Clearing the returned list leaves the service's registrations in place, so Get
                // hands out a copy.
                list.Clear();
                Assert.Single(service.Get());

                Notification received = null;
                Action<NotificationReceivedEventArgs> handler = e => received = e.Notification;
                NotificationReceivedEvent.Current.AddEventHandler(handler, PeltaLin.Core.ThreadOption.PublisherThread, true);
                try
                {
                    var notice = new Notification { Id = "n1", Title = "t" };
                    // A null notification raises no event, so received stays null.
                    service.Notify(null);
                    Assert.Null(received);
                    service.Notify(notice);
                    Assert.Same(notice, received);
                }
                finally
                {
                    // The handler is removed in finally, so it cannot catch notifications from
                    // later tests.
                    NotificationReceivedEvent.Current.RemoveEventHandler(handler);
                }
            }
            finally
            {
                service.ClearRegisteredMessageComponent();
            }
        }
    }
}
