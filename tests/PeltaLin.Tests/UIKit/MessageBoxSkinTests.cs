using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    /// <summary>
    /// UIKit's message box sets its page's style by DefaultStyle.MessageBox_OK / _OKCancel, keys
    /// anchored on Template; WPF looks such keys up in the theme dictionary of Template's assembly.
    /// WPF does not run here, so the path is followed through the compiled skin: Template sits in
    /// PeltaLin.Skin.Common, whose Themes/Generic merges the message box dictionary, which defines both
    /// keys and, through the internal dictionary its code-behind merges, the page template bound to
    /// the page's commands and captions.
    /// </summary>
    public class MessageBoxSkinTests
    {
        private static readonly Assembly Skin = Assembly.Load("PeltaLin.Skin.Common");

        private static byte[] Baml(string name)
        {
            using (var stream = Skin.GetManifestResourceStream("PeltaLin.Skin.Common.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if ((string)entry.Key == name)
                    {
                        using (var baml = (Stream)entry.Value)
                        using (var copy = new MemoryStream())
                        {
                            baml.CopyTo(copy);
                            return copy.ToArray();
                        }
                    }
                }
            }
            return null;
        }

        private static bool Holds(byte[] baml, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i + bytes.Length <= baml.Length; i++)
            {
                if (baml.Skip(i).Take(bytes.Length).SequenceEqual(bytes)) return true;
            }
            return false;
        }

        [Fact]
        public void MessageBoxStyleKeys_AreFoundInTheSkinsThemeDictionary()
        {
            var template = Type.GetType("PeltaLin.UIKit.Controls.Template, PeltaLin.Skin.Common", true);
            Assert.Same(Skin, template.Assembly);

            var generic = Baml("themes/generic.baml");
            Assert.NotNull(generic);
            Assert.True(Holds(generic, "MessageBoxWindowPage"));

            var styles = Baml("styles/messageboxwindowpage.baml");
            Assert.True(Holds(styles, "PeltaLin.UIKit.DefaultStyle.MessageBox.Default.OK"));
            Assert.True(Holds(styles, "PeltaLin.UIKit.DefaultStyle.MessageBox.Default.OKCancel"));
            Assert.True(Holds(styles, "Template"));

            // the code-behind merges the internal dictionary by this pack URI before its own XAML loads
            var internalTemplates = Baml("styles/messageboxwindowpage.internal.baml");
            Assert.NotNull(internalTemplates);
            foreach (var member in new[] { "OKCommand", "CancelCommand", "OKButtonCaption", "CancelButtonCaption", "TitleContent", "MessageContent" })
            {
                Assert.True(Holds(internalTemplates, member), member);
            }
        }

        [Fact]
        public void EveryPackUriTheSkinsCodeBehindsMerge_IsCompiledIntoTheSkin()
        {
            var names = new System.Collections.Generic.HashSet<string>();
            using (var stream = Skin.GetManifestResourceStream("PeltaLin.Skin.Common.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader) names.Add((string)entry.Key);
            }
            // the pack URIs the 014 code-behinds and Themes/Generic merge
            foreach (var uri in new[] { "ButtonGroup.Internal", "ComboBox.Internal", "ComboBoxEx.Internal", "DataGrid.Internal.Style1", "DataGrid.Internal.Style2",
                "DataGrid.Internal.Style3", "DateTimePicker.Internal", "LoadingButton.Internal", "MessageBoxWindowPage.Internal", "MultiOptionsMessageBoxWindowPage.Internal",
                "NumericUpDown.Internal", "PageNumberControl.Internal", "PasswordBoxEx.Internal", "ScreenKeyboard.Internal", "ToggleButton.Internal", "TreeView.Internal", "YearPicker.Internal" })
            {
                Assert.Contains("styles/" + uri.ToLowerInvariant() + ".baml", names);
            }
            Assert.Contains("obsoletekey.baml", names);
        }
    }
}
