/*
 * Blocks mouse input to the button while IsProcessing is true: each change of IsProcessing
 * re-coerces IsHitTestVisible, and the coercion forces false while processing.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Button that shows a loading state while IsProcessing is true; it takes no clicks then.
    /// </summary>
    public class LoadingButton : Button
    {
        public static readonly DependencyProperty IsProcessingProperty =
            DependencyProperty.Register("IsProcessing", typeof(bool), typeof(LoadingButton),
                new PropertyMetadata(false, (d, e) => d.CoerceValue(IsHitTestVisibleProperty)));

        static LoadingButton()
        {
            // When IsProcessing turns false, coercion returns the set value, so a caller's own
            // IsHitTestVisible of false is kept.
            IsHitTestVisibleProperty.OverrideMetadata(typeof(LoadingButton),
                new UIPropertyMetadata(true, null, (d, value) => ((LoadingButton)d).IsProcessing ? false : value));
        }

        public bool IsProcessing
        {
            get { return (bool)GetValue(IsProcessingProperty); }
            set { SetValue(IsProcessingProperty, value); }
        }
    }
}
