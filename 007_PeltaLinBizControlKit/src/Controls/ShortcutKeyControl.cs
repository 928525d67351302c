/*
 * Shows the shortcut text of one hot-key action in a TextBlock. The constructor creates a single
 * ShortcutKeyExtension binding and binds Text to it. After that, changes to the Type and
 * StringFormat dependency properties reach that binding through the static change callbacks. The
 * extension also reloads the text on its own when hot keys change.
 */
using PeltaLin.BizControlKit.MarkupExtensions;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.BizControlKit.Controls
{
    /// <summary>
    /// 快捷方式显示控件
    /// </summary>
    public class ShortcutKeyControl : TextBlock
    {
        #region Fields

        /// <summary>
        /// The one binding per control, created in the constructor and kept for the control's
        /// lifetime; both change callbacks write into it.
        /// </summary>
        private readonly MarkupExtensions.ShortcutKeyExtension _binding;

        #endregion

        #region Properties

        public ShortcutKeyControl()
        {
            // At construction Type and StringFormat still hold their defaults (None and "{0}"), so
            // the first text is computed for None. Values set from markup arrive later through the
            // callbacks.
            _binding = new ShortcutKeyExtension(this.Type);
            _binding.UpdateStringFormat(this.StringFormat);
            // Text is bound rather than assigned, so every write to the extension's agent Data
            // updates the displayed text.
            this.SetBinding(TextBlock.TextProperty, _binding);
        }


        /// <summary>
        /// the key's for Shortcut 
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(HotKeyActionType), typeof(ShortcutKeyControl), new FrameworkPropertyMetadata(
                HotKeyActionType.None, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange, OnTypeChanged));


        /// <summary>
        /// 快捷方式的标准格式
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(ShortcutKeyControl), new PropertyMetadata("{0}", OnStringFormatChanged));

        /// <summary>
        /// the key's for Shortcut 
        /// </summary>
        public HotKeyActionType Type
        {
            get
            {
                return (HotKeyActionType)GetValue(TypeProperty);
            }

            set
            {
                SetValue(TypeProperty, value);
            }
        }

        /// <summary>
        /// 快捷方式的标准格式
        /// </summary>
        public string StringFormat
        {
            get
            {
                return (string)GetValue(StringFormatProperty);
            }

            set
            {
                SetValue(StringFormatProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// String format changed event handler
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as ShortcutKeyControl;
            if (ctrl != null)
            {
                // Only stores the format. It is applied the next time the text is recomputed, on a
                // Type change or a hot-key change event. So if Type is set before StringFormat,
                // the text keeps the "{0}" form until then.
                ctrl._binding.UpdateStringFormat(e.NewValue as string);
            }
        }

        /// <summary>
        /// Shortcut Type changed event handler
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as ShortcutKeyControl;
            if (ctrl != null)
            {
                // Reloads the shortcut text at once, using the format stored so far.
                ctrl._binding.UpdateType((HotKeyActionType)e.NewValue);
            }
        }
    }
}
