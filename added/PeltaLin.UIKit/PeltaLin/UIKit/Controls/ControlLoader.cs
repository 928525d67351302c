using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Hosts a control created from a <see cref="ControlLoaderKey"/> (through InstanceFactory) as
    /// its content, and rebuilds it when the key is set again or InitControl is called.
    /// </summary>
    public class ControlLoader : ContentControl
    {
        internal ControlLoaderKey controlLoaderKey;

        public static readonly DependencyProperty LoaderKeyProperty =
            DependencyProperty.Register("LoaderKey", typeof(ControlLoaderKey), typeof(ControlLoader),
                new PropertyMetadata(null, LoaderKeyPropertyChangedCallback));

        public ControlLoaderKey LoaderKey
        {
            get { return (ControlLoaderKey)GetValue(LoaderKeyProperty); }
            set { SetValue(LoaderKeyProperty, value); }
        }

        /// <summary>
        /// Raised after a new child control has been created and set as content.
        /// </summary>
        public event EventHandler ChildLoaded;

        private static void LoaderKeyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loader = (ControlLoader)d;
            loader.controlLoaderKey = e.NewValue as ControlLoaderKey;
            loader.InitControl();
        }

        /// <summary>
        /// Creates the control of the current key and sets it as content; no key clears it.
        /// </summary>
        public void InitControl()
        {
            if (controlLoaderKey == null)
            {
                Content = null;
                return;
            }
            Content = controlLoaderKey.CreateControl(this);
            ChildLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A delegate of type TFunction bound to the method functionName of the loaded control, or
        /// null when there is no control or no such method.
        /// </summary>
        public TFunction GetFunction<TFunction>(string functionName) where TFunction : class
        {
            if (controlLoaderKey == null || !(Content is UIElement element))
            {
                return null;
            }
            return controlLoaderKey.GetControlDelegate<TFunction>(functionName, element);
        }
    }
}
