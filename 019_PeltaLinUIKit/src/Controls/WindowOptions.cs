/*
 * Defines four attached boolean properties that any DependencyObject can carry, one each for the
 * minimize, restore, maximize and close buttons. Each is registered on this class with a default
 * of true, so a button counts as shown until its flag is set to false. The static Get/Set pairs
 * are the accessors XAML and code use for attached properties, reading and writing the value
 * stored on the target object itself.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class WindowOptions
    {
        /// <summary>
        /// These are attached rather than ordinary properties, so they can be set on objects of any
        /// type. The default of true applies wherever no value was set.
        /// </summary>
        public static readonly DependencyProperty ShowMinimizeButtonProperty =
            DependencyProperty.RegisterAttached("ShowMinimizeButton", typeof(bool), typeof(WindowOptions), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowRestoreButtonProperty =
            DependencyProperty.RegisterAttached("ShowRestoreButton", typeof(bool), typeof(WindowOptions), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowMaximizeButtonProperty =
            DependencyProperty.RegisterAttached("ShowMaximizeButton", typeof(bool), typeof(WindowOptions), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.RegisterAttached("ShowCloseButton", typeof(bool), typeof(WindowOptions), new PropertyMetadata(true));

        /// <summary>
        /// The cast cannot fail for a stored value, because registration fixes the type to bool. A
        /// null obj throws.
        /// </summary>
        public static bool GetShowMinimizeButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowMinimizeButtonProperty);
        }

        /// <summary>
        /// This stores a local value on obj only, overriding the default for that object alone.
        /// Other objects keep their own values.
        /// </summary>
        public static void SetShowMinimizeButton(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowMinimizeButtonProperty, value);
        }

        public static bool GetShowRestoreButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowRestoreButtonProperty);
        }

        public static void SetShowRestoreButton(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowRestoreButtonProperty, value);
        }

        public static bool GetShowMaximizeButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowMaximizeButtonProperty);
        }

        public static void SetShowMaximizeButton(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowMaximizeButtonProperty, value);
        }

        /// <summary>
        /// This works like the other getters. It returns true unless false was set on this object.
        /// </summary>
        public static bool GetShowCloseButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowCloseButtonProperty);
        }

        public static void SetShowCloseButton(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowCloseButtonProperty, value);
        }
    }
}
