using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// The customer display's advertisement carousel (CZCustomerDisplayView): an items control that shows one of its
    /// items at a time (SelectedIndex) and moves to the next every Interval while it is loaded, back to the first
    /// after the last.
    /// </summary>
    public class Carousel : Selector
    {
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            "Interval", typeof(TimeSpan), typeof(Carousel), new PropertyMetadata(TimeSpan.FromSeconds(5), OnIntervalChanged));

        private readonly DispatcherTimer timer = new DispatcherTimer();

        public Carousel()
        {
            timer.Interval = Interval;
            timer.Tick += (sender, e) => Next();
            Loaded += (sender, e) => timer.Start();
            Unloaded += (sender, e) => timer.Stop();
        }

        public TimeSpan Interval
        {
            get { return (TimeSpan)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>Shows the next item, or the first after the last.</summary>
        public void Next()
        {
            if (Items.Count == 0)
            {
                return;
            }
            SelectedIndex = (SelectedIndex + 1) % Items.Count;
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            for (int i = 0; i < Items.Count; i++)
            {
                var container = ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                if (container != null)
                {
                    container.Visibility = i == SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = element as UIElement;
            if (container != null)
            {
                container.Visibility = Items.IndexOf(item) == SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static void OnIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Carousel)d).timer.Interval = (TimeSpan)e.NewValue;
        }
    }
}
