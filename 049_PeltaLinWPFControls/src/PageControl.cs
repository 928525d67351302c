/*
 * ItemsControl holding a grid page layout. PageSize is kept as the product of PageRows and
 * PageColumns, and PageRowsDisplay and PageColumnsDisplay mirror the latest row and column counts.
 * Setting PageRows or PageColumns recomputes PageSize and copies the new count into its Display
 * property. The SingleSetTo… properties copy into Display only, leaving PageRows, PageColumns and
 * PageSize untouched. Loaded recomputes PageSize once more.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.WPFControls
{
    public class PageControl : ItemsControl
    {
        /// <summary>
        /// Binds two-way with a PropertyChanged trigger, so a bound source receives every new
        /// PageSize at once.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.RegisterAttached(
            "PageSize",
            typeof(int),
            typeof(PageControl),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                null, null,
                false, UpdateSourceTrigger.PropertyChanged)
        );

        /// <summary>
        /// The changed callback recomputes PageSize, and like all changed callbacks it does not run
        /// for the default 0.
        /// </summary>
        public static readonly DependencyProperty PageRowsProperty = DependencyProperty.RegisterAttached(
             "PageRows",
             typeof(int),
             typeof(PageControl),
             new PropertyMetadata(0, PageRowsPropertyChangedCallback)
         );

        public static readonly DependencyProperty PageColumnsProperty = DependencyProperty.RegisterAttached(
            "PageColumns",
            typeof(int),
            typeof(PageControl),
            new PropertyMetadata(0, PageColumnsPropertyChangedCallback)
        );

        /// <summary>
        /// Has no callback of its own. Its value is written by the row callbacks, which also make
        /// it readable by templates.
        /// </summary>
        public static readonly DependencyProperty PageRowsDisplayProperty = DependencyProperty.RegisterAttached(
            "PageRowsDisplay",
            typeof(int),
            typeof(PageControl), new PropertyMetadata(0)
        );

        public static readonly DependencyProperty PageColumnsDisplayProperty = DependencyProperty.RegisterAttached(
            "PageColumnsDisplay",
            typeof(int),
            typeof(PageControl), new PropertyMetadata(0)
        );

        /// <summary>
        /// Lets a template show a row count different from the one used to compute PageSize.
        /// </summary>
        public static readonly DependencyProperty SingleSetToPageRowsDisplayProperty = DependencyProperty.RegisterAttached(
            "SingleSetToPageRowsDisplay",
            typeof(int),
            typeof(PageControl),
            new PropertyMetadata(0, SingleSetToPageRowsDisplayPropertyChangedCallback)
        );

        public static readonly DependencyProperty SingleSetToPageColumnsDisplayProperty = DependencyProperty.RegisterAttached(
            "SingleSetToPageColumnsDisplay",
            typeof(int),
            typeof(PageControl),
            new PropertyMetadata(0, SingleSetToPageColumnsDisplayPropertyChangedCallback)
        );

        public PageControl()
        {
            // Loaded recomputes the product after all XAML values are applied, which covers counts
            // that never fired a callback. WPF can raise Loaded again each time the control
            // re-enters a visual tree.
            Loaded += PageControl_Loaded;
        }

        private void PageControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.PageSize = this.PageRows * this.PageColumns;
        }

        private static void SingleSetToPageRowsDisplayPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageControl control = d as PageControl;
            // With PageRows 5, setting this to 2 shows 2 rows while PageSize stays based on 5.
            control.PageRowsDisplay = (int)e.NewValue;
        }

        private static void SingleSetToPageColumnsDisplayPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageControl control = d as PageControl;
            control.PageColumnsDisplay = (int)e.NewValue;
        }

        private static void PageColumnsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageControl control = d as PageControl;
            int value = (int)e.NewValue;
            // Uses the current PageRows. Setting rows to 3 first gives PageSize 3·0 = 0, and then
            // setting columns to 4 gives 12.
            control.PageSize = value * control.PageRows;
            control.PageColumnsDisplay = value;

        }

        private static void PageRowsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageControl control = d as PageControl;
            int value = (int)e.NewValue;
            control.PageSize = control.PageColumns * value;
            control.PageRowsDisplay = value;
        }

        /// <summary>
        /// XAML and bindings write through SetValue directly, so this setter's extra notification,
        /// which reports the old value as 0, happens only when code sets the CLR property.
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set
            {
                SetValue(PageSizeProperty, value);
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(PageSizeProperty, 0, value));
            }
        }

        public int SingleSetToPageRowsDisplay
        {
            get { return (int)GetValue(SingleSetToPageRowsDisplayProperty); }
            set { SetValue(SingleSetToPageRowsDisplayProperty, value); }
        }

        public int SingleSetToPageColumnsDisplay
        {
            get { return (int)GetValue(SingleSetToPageColumnsDisplayProperty); }
            set { SetValue(SingleSetToPageColumnsDisplayProperty, value); }
        }

        /// <summary>
        /// Written from the row callbacks through this setter, so the extra change notification
        /// accompanies each update.
        /// </summary>
        public int PageRowsDisplay
        {
            get { return (int)GetValue(PageRowsDisplayProperty); }
            set
            {
                SetValue(PageRowsDisplayProperty, value);
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(PageRowsDisplayProperty, 0, value));
            }
        }

        public int PageColumnsDisplay
        {
            get { return (int)GetValue(PageColumnsDisplayProperty); }
            set
            {
                SetValue(PageColumnsDisplayProperty, value);
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(PageColumnsDisplayProperty, 0, value));
            }
        }

        /// <summary>
        /// Changing this runs the rows callback, which updates PageSize and PageRowsDisplay.
        /// </summary>
        public int PageRows
        {
            get { return (int)GetValue(PageRowsProperty); }
            set { SetValue(PageRowsProperty, value); }
        }

        /// <summary>
        /// Changing this runs the columns callback, which updates PageSize and PageColumnsDisplay.
        /// </summary>
        public int PageColumns
        {
            get { return (int)GetValue(PageColumnsProperty); }
            set { SetValue(PageColumnsProperty, value); }
        }
    }
}
