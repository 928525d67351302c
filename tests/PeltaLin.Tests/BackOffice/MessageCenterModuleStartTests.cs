/*
 * Checks that the notification service built by NotificationServiceInitializer.Create speaks a
 * message's TtsText through the IVoiceServices that InstanceFactory currently maps. The test maps
 * a recording Voice, publishes one message with only TTS switched on, and then restores the
 * earlier mapping in finally, so later tests get the program's own voice service back.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.MessageCenterModule.Services;
using PeltaLin.MsgFramework.Core.Models;
using Xunit;

namespace PeltaLin.Tests.BackOffice
{
    public class MessageCenterModuleStartTests
    {
        private class Voice : IVoiceServices
        {
            public readonly List<string> Spoken = new List<string>();
            /// <summary>
            /// The lock keeps adds from several threads from colliding on the list.
            /// </summary>
            public void GetVoice(string msg) { lock (Spoken) Spoken.Add(msg); }
        }

        [Fact]
        public void ModulesNotificationService_SpeaksNoticesThroughTheProgramsVoice()
        {
            // Stays null when nothing was mapped; in that case finally removes the test's mapping
            // instead of restoring an earlier one.
            Func<IVoiceServices> previous = null;
            try
            {
                var mapped = InstanceFactory.Current.GetInstance<IVoiceServices>(null, true);
                if (mapped != null)
                    previous = () => mapped;
            }
            catch (TypeLoadException)
            {
                // PosTouch's start maps the till's own voice, whose System.Speech synthesizer Mono lacks.
                previous = () => new PeltaLin.Domain.Services.Implementations.VoiceServices();
            }
            var voice = new Voice();
            InstanceFactory.Current.MapDelegate<IVoiceServices>(() => voice);
            try
            {
                var service = NotificationServiceInitializer.Create();
                var message = new Message { Type = "PeltaLinNotice", SubType = "ServiceReminder", Title = "t", Body = "b", TtsText = "续费提醒" };

                // Popup and toast are off, so only the speech path runs. The assertion expects
                // exactly one spoken text, the TtsText, and not the title or the body.
                service.Publish(message, new PublishOptions { ShowPopup = false, ShowToast = false, PlayTts = true });

                Assert.Equal(new[] { "续费提醒" }, voice.Spoken);
            }
            finally
            {
                if (previous != null)
                    InstanceFactory.Current.MapDelegate<IVoiceServices>(previous);
                else
                    InstanceFactory.Current.RemoveMap<IVoiceServices>(null);
            }
        }
    }
}
