/*
 * Tests `DisplayTtsController` with one stored setting and one rule registered later. The setting
 * is matched by message type when it has no subtype. A type without any setting falls back to
 * showing the popup. A rule registered for a type and subtype overrides the stored setting for
 * that pair.
 */
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Services;
using Xunit;

namespace PeltaLin.Tests.MsgFramework
{
    public class DisplayTtsControllerTests
    {
        private class Settings : IMessageSettingRepository
        {
            /// <summary>
            /// A type-level setting for "order": `SubType` null, popup off (0) and TTS on.
            /// </summary>
            public IList<MessageSetting> GetAll() => new List<MessageSetting>
            {
                new MessageSetting { Uid = 1, Type = "order", SubType = null, ShowPopup = 0, PlayTts = true },
            };

            public bool Set(IEnumerable<MessageSetting> items) => true;
        }

        [Fact]
        public void StoredSettingsFilterByTypeAndRegisteredRulesOverrideThem()
        {
            var controller = new DisplayTtsController(new Settings());
            var paid = new Message { Type = "order", SubType = "paid" };

            Assert.False(controller.ShouldShowPopup(paid));
            Assert.True(controller.ShouldPlayTts(paid));
            Assert.True(controller.ShouldShowToast(paid));
            // "stock" has no stored setting, and its popup is still shown.
            Assert.True(controller.ShouldShowPopup(new Message { Type = "stock" }));

            // After this rule is registered, the "order"/"paid" message gets TTS off, popup on and
            // two plays.
            controller.RegisterRule("order", "paid", new DisplayTtsRule { PlayTts = false, TtsPlayTimes = 2 });
            Assert.False(controller.ShouldPlayTts(paid));
            Assert.True(controller.ShouldShowPopup(paid));
            Assert.Equal(2, controller.GetTtsPlayTimes(paid));
        }
    }
}
