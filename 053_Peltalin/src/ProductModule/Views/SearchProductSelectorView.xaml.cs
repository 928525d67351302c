/*
 * Provides a product search box that debounces typed input. Each key release other than Return
 * restarts a 100 ms timer, and only when the timer fires is the box text copied into the view
 * model's Keyword. Return cancels any pending tick and sends the text to DoScanCode instead. The
 * category button raises a direct routed event that the host can use to switch views. Hosts set
 * the item template, selector, size and size converter through internal setters, and
 * OnApplyTemplate fills in a default template and converter for any the host left unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Localization;
using PeltaLin.Infrastructure;
using System.Windows.Threading;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// SearchProductSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchProductSelectorView : UserControl
    {
        /// <summary>
        /// Debounce timer, bound to the dispatcher of the thread that creates the control.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);

        public SearchProductSelectorView()
        {
            InitializeComponent();

            IsVisibleChanged += SearchProductSelectorView_IsVisibleChanged;

            // Example: keys released at 0 ms and 60 ms restart the countdown, so a single tick at
            // 160 ms assigns the combined text once.
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += OnSearchKeyword;
        }

        private void OnSearchKeyword(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per pause rather than every 100 ms.
            timer.Stop();

            SearchProductSelector viewModel = this.DataContext as SearchProductSelector;
            if (viewModel != null)
            {
                viewModel.Keyword = txtKeyword.Text;
            }
        }

        private void SearchProductSelectorView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Background priority defers the focus call until work queued at higher priority for
            // showing the control has run.
            if (IsVisible)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    txtKeyword.Focus();
                }));
        }

        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event; it does
        /// not bubble to ancestors.
        /// </summary>
        public static readonly RoutedEvent GotoProductCategroySelectorViewEvent =
            EventManager.RegisterRoutedEvent("GotoProductCategroySelectorView", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(SearchProductSelectorView));

        public event RoutedEventHandler GotoProductCategroySelectorView
        {
            add { AddHandler(GotoProductCategroySelectorViewEvent, value); }
            remove { RemoveHandler(GotoProductCategroySelectorViewEvent, value); }
        }

        private void txtKeyword_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Cancels a pending tick, so the typed text is not also assigned to Keyword after
                // the scan.
                timer.Stop();

                SearchProductSelector viewModel = this.DataContext as SearchProductSelector;
                if (viewModel != null)
                {
                    viewModel.DoScanCode(txtKeyword.Text);
                }
            }
            else
            {
                // Stopping and then starting restarts the full 100 ms interval from this key
                // release.
                timer.Stop();
                timer.Start();
            }
        }

        private void btnHideKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // The on-screen keyboard and the three setting buttons are shown or hidden together,
            // and the button's IconFont glyph is swapped to match the new state.
            if (screenKeyboard.IsVisible)
            {
                btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, PeltaLin.UIKit.IconFont.I____.ToString());                
                screenKeyboard.Visibility = System.Windows.Visibility.Collapsed;
                SettingBtn.Visibility = System.Windows.Visibility.Collapsed;
                SettingBtnEnglish.Visibility = System.Windows.Visibility.Collapsed;
                SettingBtnChinese.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, PeltaLin.UIKit.IconFont.____.ToString());                
                screenKeyboard.Visibility = System.Windows.Visibility.Visible;
                SettingBtn.Visibility = System.Windows.Visibility.Visible;
                SettingBtnEnglish.Visibility = System.Windows.Visibility.Visible;
                SettingBtnChinese.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void btnGotoCategory_Click(object sender, RoutedEventArgs e)
        {
            // The control itself is the event source.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(GotoProductCategroySelectorViewEvent, this);
            RaiseEvent(newEventArgs);
        }

        internal void SetItemTemplateSelector(DataTemplateSelector dataTemplateSelector)
        {
            pProduct.ItemTemplateSelector = dataTemplateSelector;
        }

        internal void SetItemTemplate(DataTemplate dataTemplate)
        {
            pProduct.ItemTemplate = dataTemplate;
        }

        internal void SetItemSize(object itemSize)
        {
            pProduct.ItemSize = itemSize;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The default template applies only when neither a template nor a selector was set.
            // Setters called earlier take precedence, and setters called later replace it.
            if (pProduct.ItemTemplateSelector == null && pProduct.ItemTemplate == null)
            {
                pProduct.ItemTemplate = this.FindResource("ProductModule.ProductControl.Default") as DataTemplate;
            }

            if (pProduct.ItemSizeConverter == null)
            {
                pProduct.ItemSizeConverter = new ProductModule.Views.Controls.ProductItemCellSizeConverter();
            }
        }

        internal void SetItemSizeConverter(IValueConverter itemSizeConverter)
        {
            // A null converter is ignored, so the existing or default converter stays in place.
            if (itemSizeConverter != null)
                pProduct.ItemSizeConverter = itemSizeConverter;
        }

        internal void ClearKeyword()
        {
            // Clearing the text raises no KeyUp, so the debounce timer does not start and the view
            // model's Keyword keeps its old value.
            if (!string.IsNullOrEmpty(txtKeyword.Text))
                txtKeyword.Text = string.Empty;
        }
    }
}
