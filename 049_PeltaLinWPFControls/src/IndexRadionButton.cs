/*
 * A RadioButton subclass whose static constructor overrides its default style key, so WPF resolves
 * a style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WPFControls {
    public class IndexRadionButton : RadioButton {
        static IndexRadionButton() {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IndexRadionButton), new FrameworkPropertyMetadata(typeof(IndexRadionButton)));
        }

        public IndexRadionButton() {
        }
    }
}
