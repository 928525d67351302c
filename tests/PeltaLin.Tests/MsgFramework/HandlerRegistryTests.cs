/*
 * Tests `HandlerRegistry` lookup. Handlers registered for the exact type and subtype replace the
 * type-level ones; they are not added to them. Type-level handlers answer any other subtype. After
 * the exact handler is unregistered, that subtype falls back to the type level. A type with no
 * registrations yields an empty list.
 */
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Services;
using Xunit;

namespace PeltaLin.Tests.MsgFramework
{
    public class HandlerRegistryTests
    {
        private class Handler : IMessageHandler
        {
            public bool CanHandle(Message message) => true;
            public void Handle(Message message) { }
        }

        [Fact]
        public void ExactSubTypeHandlersWinAndTypeHandlersAreTheFallback()
        {
            var registry = new HandlerRegistry();
            var typeLevel = new Handler();
            var exact = new Handler();
            registry.Register("order", null, typeLevel);
            registry.Register("order", "paid", exact);

            // For "paid" the list holds only the exact handler, without the type-level one.
            Assert.Equal(new List<IMessageHandler> { exact }, registry.GetHandlers(new Message { Type = "order", SubType = "paid" }));
            Assert.Equal(new List<IMessageHandler> { typeLevel }, registry.GetHandlers(new Message { Type = "order", SubType = "refund" }));

            registry.Unregister("order", "paid", exact);
            Assert.Equal(new List<IMessageHandler> { typeLevel }, registry.GetHandlers(new Message { Type = "order", SubType = "paid" }));
            // No handler is registered for "stock", so the result is empty rather than null.
            Assert.Empty(registry.GetHandlers(new Message { Type = "stock" }));
        }
    }
}
