using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Dialogs
{
    using global::PosTouch;

    /// <summary>
    /// The till's stack of open dialogs (074 WindowExtensions.DialogStack), which the top-dialog view and
    /// the activation after a dialog closes read with Peek. Its Push overloads name WPF windows, which do
    /// not load under Mono, so entries are laid in as Push leaves them: a weak reference to the dialog.
    /// </summary>
    public class DialogStackTests
    {
        private static void Lay(DialogStack stack, object dialog)
        {
            const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic;
            var list = (IList)typeof(DialogStack).GetField("stack", Field).GetValue(stack);
            var infoType = typeof(DialogStack).GetNestedType("DialogInfo", BindingFlags.NonPublic);
            var info = FormatterServices.GetUninitializedObject(infoType);
            infoType.GetField("owner", Field).SetValue(info, stack);
            infoType.GetField("formRef", Field).SetValue(info, new WeakReference(dialog));
            list.Add(info);
        }

        [Fact]
        public void Peek_skips_a_collected_dialog_and_returns_the_live_one_below_it()
        {
            var stack = new DialogStack();
            var live = new object();
            Lay(stack, live);
            Lay(stack, null); // the dialog on top has been collected

            var peek = Task.Run(() => stack.Peek());

            Assert.True(peek.Wait(TimeSpan.FromSeconds(10)), "Peek did not return");
            Assert.Same(live, peek.Result);
        }
    }
}
