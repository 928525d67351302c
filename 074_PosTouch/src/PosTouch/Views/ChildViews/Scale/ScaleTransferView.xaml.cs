/*
 * Picks the window's data templates and sizes its layout. Two template selectors choose a XAML
 * resource by the view model's type. The window opens maximized and creates its own
 * ScaleTransferViewModel as its DataContext. Each size change sets the layout grid's width from
 * the aspect ratio. On load, the GoBack hot key is registered. Both the hot key and a mouse press
 * close the window through CloseWindow, which stops the view model's timer first.
 */
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.ExtDeviceModule.ViewModels;
using System.Windows;
using System.Windows.Input;
using System;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.Scale
{
    public class ScaleTransferTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            // Any item that is not a TransferProductViewModel, null included, gets the
            // TransferScaleView template.
            if (item is TransferProductViewModel)
            {
                return element.FindResource("TransferProductView") as DataTemplate;
            }

            return element.FindResource("TransferScaleView") as DataTemplate;
        }
    }

    public class ScaleSubTransTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item returns null, so no template is applied.
            if (null == item)
            {
                return null;
            }

            var element = container as FrameworkElement;

            if (item is TransSinglePViewModel)
            {
                return element.FindResource("TransSinglePView") as DataTemplate;
            }
            if (item is TransPriceScheViewModel)
            {
                return element.FindResource("PriceScheduleScreenView") as DataTemplate;
            }
            if (item is TransPromotionViewModel)
            {
                return element.FindResource("PromotionScreenView") as DataTemplate;
            }

            // Types not matched above fall back to the single-product template.
            return element.FindResource("TransSinglePView") as DataTemplate;
        }
    }

    /// <summary>
    /// ScaleTransferView.xaml 的交互逻辑
    /// </summary>
    public partial class ScaleTransferView : WindowEx
    {
        public ScaleTransferView()
        {
            this.InitializeComponent();
            // The handler is attached before maximizing, so the resize from maximizing also sets
            // the layout width.
            this.SizeChanged += new SizeChangedEventHandler(ScaleTransferView_SizeChanged);
            this.WindowState = WindowState.Maximized;
            this.DataContext = new ScaleTransferViewModel();
        }

        void ScaleTransferView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLayoutGridRectangle(Convert.ToDouble(e.NewSize.Width), Convert.ToDouble(e.NewSize.Height));
        }

        private void SetLayoutGridRectangle(double width, double height)
        {
            // For example, 1366x768 gives a ratio of about 1.78, so the layout is 1366 wide.
            // 1024x768 gives about 1.33, so it is 1024 wide.
            var ratio = width/height;
            bool is1366 = true;
            if (1.7 < ratio && ratio < 1.8)
            {
                is1366 = true;
            }
            else if (1.3 < ratio && ratio < 1.4)
            {
                is1366 = false;
            }
            else if (ratio > 768)
            {
                is1366 = true;
            }
            else
            {
                is1366 = false;
            }

            if (is1366)
            {
                this.layout.Width = 1366;
            }
            else
            {
                this.layout.Width = 1024;
            }
        }

        private void ScaleTransferView_Load(object sender, RoutedEventArgs e)
        {
            AppHotKeyManager manager = new AppHotKeyManager(this, 3);
            // On GoBack, the handler closes the window and returns true.
            manager.RegisterHotKey(HotKeyActionType.GoBack, () =>
            {
                CloseWindow();
                return true;
            });
        }

        /// <summary>
        /// Stops the view model's timer before closing. The null-conditional call skips this when
        /// DataContext is not a ScaleTransferViewModel.
        /// </summary>
        private void CloseWindow()
        {
            (this.DataContext as ScaleTransferViewModel)?.StopSispatcherTimer();
            this.Close();
        }

        /// <summary>
        /// Mouse-down close shares CloseWindow with the hot key, so the timer is stopped either
        /// way.
        /// </summary>
        private void PreviewMouseDown_Close(object sender, MouseButtonEventArgs e)
        {
            CloseWindow();
        }
    }
}
