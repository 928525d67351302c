/*
 * Intercepts key-down input that matches a configured original key or key pair, marks it handled,
 * and sends the configured simulated key or pair through KeyboardUtility. The handler listens on
 * both PreviewKeyDown and KeyDown and is removed on detach and on unload. Matching and sending are
 * each chosen by which of the nullable Key properties are set.
 */
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Behaviors
{
    public class SimulateKeyBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        #region Properties

        /// <summary>
        /// Set alone, this must equal the pressed key. Set together with OriginalKey, both must be
        /// held down.
        /// </summary>
        public Key? OriginalCompositeKey { get; set; }

        public Key? OriginalKey { get; set; }

        /// <summary>
        /// Set with SimulatedKey, this is sent as the first key of a combination. Set alone, it is
        /// sent as a single key.
        /// </summary>
        public Key? SimulatedCompositeKey { get; set; }

        public Key? SimulatedKey { get; set; }

        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();

            // A match sets Handled during PreviewKeyDown. A KeyDown handler added with += does not
            // receive handled events, so the same press is not simulated twice.
            AssociatedObject.PreviewKeyDown -= AssociatedObjectKeyDownHandler;
            AssociatedObject.PreviewKeyDown += AssociatedObjectKeyDownHandler;

            AssociatedObject.KeyDown -= AssociatedObjectKeyDownHandler;
            AssociatedObject.KeyDown += AssociatedObjectKeyDownHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewKeyDown -= AssociatedObjectKeyDownHandler;
            AssociatedObject.KeyDown -= AssociatedObjectKeyDownHandler;
        }

        protected override void OnFrameworkElementUnloaded()
        {
            base.OnFrameworkElementUnloaded();

            // After unload, key presses are no longer intercepted. OnAttached is the only place
            // that subscribes.
            AssociatedObject.PreviewKeyDown -= AssociatedObjectKeyDownHandler;
            AssociatedObject.KeyDown -= AssociatedObjectKeyDownHandler;
        }

        private void AssociatedObjectKeyDownHandler(object sender, KeyEventArgs e)
        {
            // With nothing to send, or nothing to match, the key passes through untouched.
            if (SimulatedKey is null && SimulatedCompositeKey is null)
            {
                return;
            }

            if (OriginalCompositeKey is null && OriginalKey is null)
            {
                return;
            }

            // With only one original key set, e.Key must equal it. With both set, the third branch
            // ignores e.Key and requires both keys to be held according to Keyboard.IsKeyDown. For
            // example, with OriginalCompositeKey=LeftCtrl and OriginalKey=S, pressing S while Ctrl
            // is held matches.
            if (OriginalCompositeKey is not null && OriginalKey is null)
            {
                if (e.Key != OriginalCompositeKey.GetValueOrDefault())
                {
                    return;
                }
            }
            else if (OriginalCompositeKey is null && OriginalKey is not null)
            {
                if (e.Key != OriginalKey.GetValueOrDefault())
                {
                    return;
                }
            }
            else if (!Keyboard.IsKeyDown(OriginalCompositeKey.Value) || !Keyboard.IsKeyDown(OriginalKey.Value))
            {
                return;
            }

            // The original key is swallowed, so only the simulated input reaches the application.
            e.Handled = true;

            // With both simulated keys set, the pair is sent as one combination, composite key
            // first.
            if (SimulatedKey is not null && SimulatedCompositeKey is not null )
            {
                // KeyInterop.VirtualKeyFromKey turns the WPF Key into a Win32 virtual-key code,
                // which is cast to System.Windows.Forms.Keys for KeyboardUtility.
                KeyboardUtility.PressCompositeKeys((System.Windows.Forms.Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey(SimulatedCompositeKey.Value), (System.Windows.Forms.Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey(SimulatedKey.Value));
            }
            else if (SimulatedKey is not null)
            {
                KeyboardUtility.PressKey((System.Windows.Forms.Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey(SimulatedKey.Value));
            }
            else if (SimulatedCompositeKey is not null)
            {
                // With only the composite key set, it is sent on its own as a single key press.
                KeyboardUtility.PressKey((System.Windows.Forms.Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey(SimulatedCompositeKey.Value));
            }
        }
    }
}
