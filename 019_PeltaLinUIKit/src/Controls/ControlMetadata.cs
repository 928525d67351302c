using System.Linq;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 控件元数据
    /// </summary>
    public static class ControlMetadata
    {
        /// <summary>
        ///  Singleton Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty SingletonProperty =
            DependencyProperty.RegisterAttached("Singleton",
                typeof(bool), typeof(ControlMetadata),
                new FrameworkPropertyMetadata((bool)false,
                    FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Gets the Singleton property.  This dependency property 
        /// if set specifies that the item should should be visually unique from other items on the page
        /// </summary>
        public static bool GetSingleton(DependencyObject obj)
        {
            // The value inherits, so setting it on a container applies to all descendants unless
            // they override it.
            return (bool)obj.GetValue(SingletonProperty);
        }

        /// <summary>
        /// Sets the Singleton property.  This dependency property 
        /// if set specifies that the item should should be visually unique from other items on the page
        /// </summary>
        public static void SetSingleton(DependencyObject obj, bool value)
        {
            obj.SetValue(SingletonProperty, value);
        }
    }
}
