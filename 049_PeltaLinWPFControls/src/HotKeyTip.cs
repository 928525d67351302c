using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WPFControls {
    /// <summary>
    /// 快捷键提示控件
    /// </summary>
    public class HotKeyTip : Control {
        /// <summary>
        /// 当属性变化时
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnHotKeySourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as HotKeyTip;
            if (control == null) return;
            // A change of either HotKeySource or HotKey refreshes the text.
            // A null source or a null result gives an
            // empty string, which the Text setter stores unbracketed.
            control.Text = control.HotKeySource?.GetHotKey(control.HotKey) ?? string.Empty;
            //强制触发属性Text的改变
            d.InvalidateProperty(TextProperty);
        }

        /// <summary>
        /// 快捷键属性
        /// </summary>
        public int HotKey {
            // The default of 0 comes from the property metadata, so the cast never sees null.
            get { return (int)GetValue(HotKeyProperty); }
            set { SetValue(HotKeyProperty, value); }
        }
        /// <summary>
        /// 快捷键提示源
        /// </summary>
        public IHotKeySource HotKeySource {
            get { return GetValue(HotKeySourceProperty) as IHotKeySource; }
            set { SetValue(HotKeySourceProperty, value); }
        }
        /// <summary>
        /// 快捷键文字
        /// </summary>
        public string Text {
            // Reads the stored value directly, so a value set on TextProperty without this setter
            // is returned without brackets.
            get { return GetValue(TextProperty) as string; }
            set {
                string text = value;
                if (!string.IsNullOrEmpty(text)) {
                    // Only non-empty text gets brackets, so "F1" is shown as "[F1]" while an empty
                    // hint stays empty and takes no space. The whole string goes through Format,
                    // so a brace in the text can make it throw.
                    text = string.Format("[" + text + "]");
                }
                SetValue(TextProperty, text);
            }
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        public static readonly DependencyProperty HotKeyProperty =
            DependencyProperty.RegisterAttached(
                "HotKey",
                typeof(int),
                typeof(HotKeyTip),
                new FrameworkPropertyMetadata(0, OnHotKeySourceChanged));
        /// <summary>
        /// 快捷键提示源
        /// </summary>
        public static readonly DependencyProperty HotKeySourceProperty =
            DependencyProperty.RegisterAttached(
                "HotKeySource",
                typeof(IHotKeySource),
                typeof(HotKeyTip),
                new FrameworkPropertyMetadata(null, OnHotKeySourceChanged));
        /// <summary>
        /// 文本
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached(
                "Text",
                typeof(string),
                typeof(HotKeyTip),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
    }
}
