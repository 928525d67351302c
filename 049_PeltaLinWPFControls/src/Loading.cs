/*
 * Templated loading-indicator control whose Shown property drives its Visibility: true shows it
 * and anything else collapses it. The static constructor points the default style lookup at this
 * type, so the control's template must come from a style keyed by Loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WPFControls
{
    public class Loading : Control
    {

        /// <summary>
        /// Defaults to false. Because the callback runs only on a change, a control whose Shown is
        /// never set keeps whatever Visibility it already has.
        /// </summary>
        public static readonly DependencyProperty ShownProperty = DependencyProperty.RegisterAttached
            ("Shown",
            typeof(bool),
            typeof(Loading),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ShownChanged))
            {
                AffectsRender = true,
            });


        private static void ShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Loading;
            // A null new value counts as false and collapses the control.
            if (e.NewValue?.Equals(true)??false)
            {
                control.Visibility = Visibility.Visible;
            }
            else
            {
                control.Visibility = Visibility.Collapsed;
            }
        }

        static Loading()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Loading), new FrameworkPropertyMetadata(typeof(Loading)));
        }

        /// <summary>
        /// 加载动态框
        /// </summary>
        public bool Shown 
        {
            get { return (bool)GetValue(ShownProperty); }
            set { SetValue(ShownProperty, value); }
        }

    }
}
