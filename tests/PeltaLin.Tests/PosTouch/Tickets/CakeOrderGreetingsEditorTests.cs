using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch.ViewModels.Appointment.AppointmentForBaking;

    /// <summary>
    /// The cake order's greetings editor offers the store's greetings in their sort order and takes the
    /// tapped one's text as the greetings.
    /// </summary>
    public class CakeOrderGreetingsEditorTests
    {
        [Fact]
        public void A_tapped_greeting_replaces_the_typed_greetings()
        {
            var editor = new AppointmentGreetingsEditorViewModel("生日快乐", new[]
            {
                new BakingSystemDictDataModel { DictLabel = "百年好合", SortOrder = 2 },
                new BakingSystemDictDataModel { DictLabel = "岁岁平安", SortOrder = 1 },
            });

            Assert.Equal(new[] { "岁岁平安", "百年好合" }, editor.GreetingOptions.Select(o => o.DictLabel).ToArray());
            Assert.Equal("生日快乐", editor.Greetings);
            editor.SelectGreetingCommand.Execute(editor.GreetingOptions[1]);
            Assert.Equal("百年好合", editor.Greetings);
        }
    }
}
