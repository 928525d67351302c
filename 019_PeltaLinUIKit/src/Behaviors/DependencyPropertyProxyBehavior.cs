/*
 * Marked obsolete in favor of ControlLoaderKey. When the attached ControlLoader loads, and again
 * each time it raises ChildLoaded, this behavior appends a PropertyProxy pairing Path with Data to
 * the loader's controlLoaderKey.ProxyItems and calls InitControl. On unload it removes the
 * ChildLoaded handler.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.UIKit.Behaviors
{
    [Obsolete("请使用ControlLoaderKey性能会更好")]
    public class DependencyPropertyProxyBehavior :
        FrameworkElementBehavior<ControlLoader>
    {
        /// <summary>
        /// A plain field rather than a dependency property, so Path cannot be bound; only Data can.
        /// </summary>
        private string path;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(DependencyPropertyProxyBehavior), new PropertyMetadata(null));

        protected override void OnFrameworkElementLoaded()
        {
            var loader = this.AssociatedObject;
            if (loader != null)
            {
                loader.ChildLoaded += Loader_ChildLoaded;
            }
            SetBinding();
        }

        private void Loader_ChildLoaded(object sender, EventArgs e)
        {
            SetBinding();
        }

        protected override void OnFrameworkElementUnloaded()
        {
            var loader = this.AssociatedObject;
            if (loader != null)
            {
                loader.ChildLoaded -= Loader_ChildLoaded;
            }
        }

        private void SetBinding()
        {
            var loader = this.AssociatedObject;
            // Does nothing when the loader has no controlLoaderKey. The proxy collection is
            // created on first use.
            if (loader != null && loader.controlLoaderKey != null)
            {
                if (loader.controlLoaderKey.ProxyItems == null)
                    loader.controlLoaderKey.ProxyItems = new ControlLoaderProxyCollection();
                // Data is read at this moment, and a later change is not passed on until the next
                // call. Each call appends a new entry.
                loader.controlLoaderKey.ProxyItems.Add(new PropertyProxy() { PropertyName = Path, Data = Data });
                loader.InitControl();
            }
        }
    }
}
