/*
 * Runs the customer-facing window on the second screen as a single shared instance that belongs to
 * the resource loader thread; Current creates it on demand. On construction and on every size
 * change it picks a 1366- or 1024-wide layout from the aspect ratio, moves the QR code grid, tells
 * the scale view model whether to show net weight, and then resets the weighing grid's side
 * margins. While loaded, it listens for IsWeightCurrentProduct changes on its
 * CustomerDisplayViewModel so it can redo those margins. An eight-second timer moves the shared
 * window onto the second screen when its left edge is at zero or below, and closing is always
 * cancelled.
 */
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Threading;
using PeltaLin.UIKit.Threading.ResourceLoaderThread;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.CustomerDisplayModule.Views
{
    public partial class CustomerDisplayView : NoActivateWindow
    {
        /// <summary>
        /// 页面 单例 锁
        /// </summary>
        private static readonly object currentLock = new object();

        DispatcherTimer dispatcherTimer;
        private readonly object lockObj = new object();
        public CustomerDisplayView()
        {
            // InitializeComponent must come first, because ApplyWindowStyle looks the style up in
            // the resources that the XAML loads.
            InitializeComponent();
            ApplyWindowStyle();
            //先读取屏幕的默认尺寸，后续根据内容的变化进行处理
            Rectangle scrRect = ScreenHelper.GetScreenBound(DisplayHelper.DisplayType.Second);
            // If DataContext is not yet a CustomerDisplayViewModel here, the null-conditional call
            // and the margin reset do nothing, and only the layout width and QR margins are set.
            this.SetLayoutGridRectangle(Convert.ToDouble(scrRect.Width), Convert.ToDouble(scrRect.Height));
            //注册 SizeChanged 事件 处理屏幕改变时布局问题
            this.SizeChanged += new SizeChangedEventHandler(CustomerDisplayView_SizeChanged);

            this.Loaded += CustomerDisplayView_Loaded;
            InitTimer();
        }
        /// <summary>
        /// 窗口加载时处理
        /// 因绑定的窗口属性IsWeightCurrentProduct没有刷新控件，使用事件监听方式处理控件边距问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomerDisplayView_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes only if DataContext is already the view model when the window loads.
            // OnClosed removes the same handler.
            if (this.DataContext is CustomerDisplayViewModel)
            {
                (this.DataContext as CustomerDisplayViewModel).PropertyChanged += IsWeightCurrentProductChanged;
            }
        }

        /// <summary>
        /// 窗口关闭时处理
        /// 因绑定的窗口属性IsWeightCurrentProduct没有刷新控件，使用事件监听方式处理控件边距问题
        /// </summary>
        protected override void OnClosed()
        {
            if (this.DataContext is CustomerDisplayViewModel)
            {
                (this.DataContext as CustomerDisplayViewModel).PropertyChanged -= IsWeightCurrentProductChanged;
            }
            base.OnClosed();
        }

        /// <summary>
        /// 属性变化处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void IsWeightCurrentProductChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsWeightCurrentProduct")
            {
                ReSetWeightLayoutGridMargin();
            }
        }

        /// <summary>
        /// 线程安全的延迟初始化
        /// </summary>
        public static CustomerDisplayView Current
        {
            get
            {
                // Ready means an instance exists and belongs to the resource loader thread's
                // dispatcher. An instance on any other dispatcher fails the check and gets
                // replaced.
                if (!IsCurrentReady())
                {
                    // Already on the loader thread, so the window is created directly. Otherwise
                    // creation is handed to that thread, since a WPF window belongs to the thread
                    // that builds it.
                    if (ResourceLoaderThread.ThreadHost.Dispatcher.CheckAccess())
                    {
                        EnsureCurrentOnResourceLoaderThread();
                    }
                    else
                    {
                        ResourceLoaderThread.Invoke(EnsureCurrentOnResourceLoaderThread);
                    }
                }

                return CustomerDisplayView.current;
            }
        }

        private static bool IsCurrentReady()
        {
            CustomerDisplayView view = CustomerDisplayView.current;
            return view != null && view.Dispatcher == ResourceLoaderThread.ThreadHost.Dispatcher;
        }

        private static void EnsureCurrentOnResourceLoaderThread()
        {
            lock (currentLock)
            {
                // Checked again inside the lock so that two callers who both saw no instance
                // create only one.
                if (!IsCurrentReady())
                {
                    CustomerDisplayView.current = new CustomerDisplayView();
                }
            }
        }

        private void ApplyWindowStyle()
        {
            if (this.Resources != null && this.Resources.Contains("Theme.WindowEx.NoTitleBarBlankStyle"))
            {
                if (this.Resources["Theme.WindowEx.NoTitleBarBlankStyle"] is Style style)
                {
                    this.Style = style;
                }
            }
        }

        private static CustomerDisplayView current = null;

        /// <summary>
        /// 根据自身属性重设商品套餐内容Grid的Margin边距属性
        /// </summary>
        private void ReSetWeightLayoutGridMargin()
        {
            if (this.DataContext is CustomerDisplayViewModel)
            {
                if ((this.DataContext as CustomerDisplayViewModel).IsWeightCurrentProduct)
                {
                    // 49.5 is close to 66 × 1024 / 1366 ≈ 49.47, the same share of the narrower
                    // layout as 66 is of the wide one.
                    if (layout.Width == 1366)
                    {
                        WeightLayoutGrid.Margin = new Thickness(66, 0, 66, 0);
                    }
                    else
                    {
                        WeightLayoutGrid.Margin = new Thickness(49.5, 0, 49.5, 0);
                    }
                }
                else
                {
                    WeightLayoutGrid.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }

        private void CustomerDisplayView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //newSize中存储的是新的宽度、高度和尺寸变化分量
            this.SetLayoutGridRectangle(Convert.ToDouble(e.NewSize.Width), Convert.ToDouble(e.NewSize.Height));
        }

        /// <summary>
        /// 根据屏幕实际大小获得其最大适配的Rectangle用以设置LayoutGrid布局大小
        /// </summary>
        /// <param name="width">实际宽度</param>
        /// <param name="height">实际高度</param>
        private void SetLayoutGridRectangle(double width, double height)
        {
            // Examples: 1920×1080 and 1366×768 both give about 1.78, which is wide. 1024×768 gives
            // 1.33, which is not wide. 1280×1024 gives 1.25, matches neither band and counts as
            // wide because its height exceeds 768. A zero height gives infinity or NaN, which
            // fails both bands and the height test, so it is treated as 4:3.
            double ratio = width / height;
            //展宽比1.7776
            bool isWideScreen = true;
            if (ratio > 1.7 && ratio < 1.8)
            {//16:9
                isWideScreen = true;
            }
            else if (ratio > 1.3 && ratio < 1.4)
            {//4:3
                isWideScreen = false;
            }
            else
            {//高度大于768的一律按照宽屏处理
                if (height > 768)
                {
                    isWideScreen = true;
                }
                else
                {
                    isWideScreen = false;
                }
            }

            if (isWideScreen)
            {//屏幕为宽屏的处理
                this.layout.Width = 1366;
                this.ImgQRCodeGrid.Margin = new Thickness(400, 56, 0, 78);
                var viewModel = this.DataContext as CustomerDisplayViewModel;
                viewModel?.ScreenElectScaleViewModel?.ResetNetWeightIsVisible(true);
            }
            else
            {//不是宽屏就默认为4:3屏处理
                this.layout.Width = 1024;
                this.ImgQRCodeGrid.Margin = new Thickness(242, 44, 0, 78);
                var viewModel = this.DataContext as CustomerDisplayViewModel;
                viewModel?.ScreenElectScaleViewModel?.ResetNetWeightIsVisible(false);
            }
            // Must run after layout.Width is set, because the margin choice reads that width.
            ReSetWeightLayoutGridMargin();
        }

        private void Media_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            LoggerFactory.GetLogger().ErrorAsync("新版副屏广告视频显示出错：".Localize() + e.ErrorException.ToString());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Nothing restarts the timer, so the position check stops after the first close
            // attempt even though the window stays open.
            this.dispatcherTimer?.Stop();
            this.dispatcherTimer = null;

            // Cancelling keeps the shared window alive, so Current goes on returning the same
            // instance.
            e.Cancel = true;
            base.OnClosing(e);
        }

        private void InitTimer() //初始化时间轴
        {
            dispatcherTimer = ResourceLoaderThread.ThreadHost.CreateTimer(DispatcherPriority.Normal);
            // Each tick checks the static current instance rather than this one; once Current has
            // created the window, they are the same.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 8);
            dispatcherTimer.Tick += new EventHandler((object sender, EventArgs e) =>
            {
                this.CheckViewLoacation();
            });
            dispatcherTimer.Start();
        }

        private void CheckViewLoacation()
        {
            lock (lockObj)
            {
                // A window is moved only if its left edge is at or left of zero and the second
                // screen lies to the right (Left > 0). A second screen placed to the left is never
                // targeted.
                if (current != null && current.Left <= 0)
                {
                    Rectangle scrRect = ScreenHelper.GetScreenBound(DisplayHelper.DisplayType.Second);
                    if (scrRect.Left > 0)
                    {
                        // X is in device pixels and Left in device-independent units, so X is
                        // scaled by the system DPI.
                        using (var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
                        {
                            // Example: X = 1920 at DpiX 144 gives Left = 1920 × 96 / 144 = 1280.
                            current.Left = scrRect.X * 96.0 / g.DpiX;
                        }
                    }
                }
            }
        }
    }
}
