/*
 * Markup extension that returns the localized string for Text via LocalizeExtensions.Localize. It
 * substitutes DefaultText when the lookup returns the key unchanged and DefaultText is set.
 */
using System.Windows.Markup;
using System;

namespace PeltaLin.WPFControls
{
    [MarkupExtensionReturnType(typeof(string))]
    public class LocalizeExtension : MarkupExtension
    {
        public LocalizeExtension()
        {
        }

        public LocalizeExtension(string text)
        {
            Text = text;
        }

        /// <summary>
        /// 钥匙
        /// </summary>
        [ConstructorArgument("text")]
        public string Text { get; set; }

        /// <summary>
        /// 默认文本
        /// </summary>
        public string DefaultText { get; set; }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            var value = LocalizeExtensions.Localize(Text);

            // With no translation for "Save" and DefaultText "Save file", the result is "Save
            // file"; without DefaultText it is "Save" itself.
            if (value == Text && !string.IsNullOrEmpty(DefaultText))
            {
                return DefaultText;
            }
            else
            {
                return value;
            }
        }

    }
}
