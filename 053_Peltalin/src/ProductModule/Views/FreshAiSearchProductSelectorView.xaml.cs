/*
 * Provides a fresh-goods product search view that finds products by typed keyword, by scanned
 * code, or by camera image recognition. Typed text goes through a 100 ms debounce timer before it
 * reaches the data context's keyword, while Return sends the text as a scanned code instead. When
 * AI scanning is enabled, the constructor configures and starts the camera. On load, the view
 * subscribes ImageScanHandler to scale changes, together with the weight check in
 * WeightChangeAIScan. A scan grabs a bitmap on the UI thread, recognizes it on a pool thread, and
 * applies the result back on the UI thread, while an interlocked flag keeps at most one
 * recognition in flight.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.Infrastructure;
namespace PeltaLin.ProductModule.Views
{
    public partial class FreshAiSearchProductSelectorView : UserControl
    {
        /// <summary>
        /// Direct routing raises the event only on this view, so listeners must attach to the view
        /// itself through the GotoProductCategroySelectorView wrapper; btnGotoCategory_Click raises
        /// it.
        /// </summary>
        public static readonly RoutedEvent GotoProductCategroySelectorViewEvent = EventManager.RegisterRoutedEvent("GotoProductCategroySelectorView", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FreshAiSearchProductSelectorView));
        /// <summary>
        /// Holds 0 while idle and 1 while a recognition is in progress; StartImageScan claims it
        /// with Interlocked.CompareExchange, and the exit paths of StartImageScan and
        /// CompleteImageScan reset it to 0.
        /// </summary>
        private int isAiScanRunning;
        /// <summary>
        /// Set false on load and true on unload; it is read from pool threads as well as the UI
        /// thread, hence volatile.
        /// </summary>
        private volatile bool isControlUnloaded;
        public event RoutedEventHandler GotoProductCategroySelectorView
        {
            add { this.AddHandler(GotoProductCategroySelectorViewEvent, value); }
            remove { this.RemoveHandler(GotoProductCategroySelectorViewEvent, value); }
        }
        private PeltaLin.ProductModule.ViewModels.AISearchProductSelector _aISearchProductSelector;
        /// <summary>
        /// Debounce timer for keyword search: each text change restarts it, and OnSearchKeyword
        /// stops it on its first tick, so it fires once, 100 ms after the last keystroke.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);
        /// <summary>
        /// Latch that allows one scan trigger per placement on the scale; it is set when a scan is
        /// allowed and cleared only when the weight falls below the threshold.
        /// </summary>
        private volatile bool isScan;
        public FreshAiSearchProductSelectorView(PeltaLin.ProductModule.ViewModels.AISearchProductSelector aISearchProductSelector)
        {
            this.InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FreshAiSearchProductSelectorView_IsVisibleChanged);
            this.timer.Interval = TimeSpan.FromMilliseconds(100);
            this.timer.Tick += new EventHandler(OnSearchKeyword);
            this._aISearchProductSelector = aISearchProductSelector;
            // With AI scanning closed, the camera is never configured or started, and the AI
            // checkbox and scan button are hidden, so neither control offers image scanning.
            if (GlobalProperty.AIScanEnumType != AISettingsEnum.Close)
            {
                CameraInit();//摄像头初始化
            }
            else
            {
                this.checkBoxAI.Visibility = System.Windows.Visibility.Collapsed;
                this.btnScan.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The scale subscription is made on load and removed on unload, so it lives only while
            // the control is loaded. The unload step also stops the timer and camera, sets the
            // flag that StartImageScan and CompleteImageScan check, and invalidates the view
            // model's scan result.
            this.ExecuteOneTimeTaskOnControlLoaded(delegate
            {
                isControlUnloaded = false;
                var listenElectronicScaleEventSource = new ElectrionicScaleModuleChangeEvent();
                listenElectronicScaleEventSource.AddEventHandler(ImageScanHandler, PeltaLin.Core.ThreadOption.UIThread, false, p => WeightChangeAIScan(p.IsStable, p.Weight));
                this.ExecuteOneTimeTaskOnControlUnloaded(delegate
                {
                    this.timer.Stop();
                    this.camera.Stop();
                    listenElectronicScaleEventSource.RemoveEventHandler(ImageScanHandler);
                    isControlUnloaded = true;
                    _aISearchProductSelector.InvalidateScanResult();
                });
            });
            ISystemSettingRepository _systemSettingRepository =
                        ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Restores the scan-mode toggle from the setting that btnScanMode_Click writes as "1"
            // or "0".
            this.btnScanMode.IsChecked = _systemSettingRepository.EqualsValue(SystemSettingKey.AisearchproductImageMatch, "1");
        }

        /// <summary>
        /// Decides whether a scale reading should start an image scan. The threshold setting is
        /// divided by 1000, so the default 10 gives 0.01: a weight of 0.25 passes, while 0.005 does
        /// not. When the stable-scan setting is "1", an unstable reading returns false without
        /// setting the latch, so the first stable reading above the threshold triggers instead.
        /// </summary>
        private bool WeightChangeAIScan(bool isStable, decimal weight)
        {
            if (GlobalProperty.AIScanEnumType != AISettingsEnum.Close)
            {
                var _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                decimal weightValueFromSettings;
                // If the stored value does not parse, TryParse leaves the threshold at 0, so any
                // non-negative weight passes.
                decimal.TryParse(_systemSettingRepository.GetValue(SystemSettingKey.ScanWeight, "10"), out weightValueFromSettings);
                if (weight >= weightValueFromSettings / 1000)
                {
                    if (!isScan)
                    {
                        var valueStable = _systemSettingRepository.EqualsValue(SystemSettingKey.AIIsStableScan, "1");
                        if (valueStable)
                        {
                            if (isStable)
                            {
                                isScan = true;
                                return true;
                            }
                            else { return false; }
                        }
                        else
                        {
                            isScan = true;
                            return true;
                        }
                    }
                    else { return false; }
                }
                else
                {
                    // Only an empty scale (zero or negative weight) clears the results; a positive
                    // weight below the threshold just rearms the latch.
                    if (weight <= 0)
                    {
                        _aISearchProductSelector.InvalidateScanResult();//使上一次扫描结果无效
                        _aISearchProductSelector.Clear();
                    }
                    isScan = false;
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
        //内部图片扫描方法
        public void ImageScanHandler(PeltaLin.Domain.Events.ElectrionicScaleModuleChangeArgs args)
        {
            // Both the scale subscription and the scan button reach this method; the argument is
            // not read. After unload or during dispatcher shutdown nothing is queued. Send
            // priority puts StartImageScan ahead of other pending UI work, and an
            // InvalidOperationException from queuing is swallowed.
            if (isControlUnloaded || Dispatcher.HasShutdownStarted)
            {
                return;
            }

            try
            {
                Dispatcher.BeginInvoke(new Action(StartImageScan), DispatcherPriority.Send);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread, where the camera frame is read; the slow Recognize call is moved
        /// to a pool task, and CompleteImageScan receives its result.
        /// </summary>
        private void StartImageScan()
        {
            // Claims the running flag by swapping 0 to 1; if another scan already holds it, this
            // request is dropped rather than queued.
            if (Interlocked.CompareExchange(ref isAiScanRunning, 1, 0) != 0)
            {
                return;
            }

            if (isControlUnloaded)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
                return;
            }

            System.Drawing.Bitmap bitmap = null;
            try
            {
                bitmap = GetBitmap();
                if (bitmap == null)
                {
                    Interlocked.Exchange(ref isAiScanRunning, 0);
                    return;
                }

                // From here the task owns the bitmap and disposes it with using, whether
                // recognition succeeds, throws, or is skipped after unload by returning null.
                Task.Factory.StartNew(() =>
                {
                    using (bitmap)
                    {
                        if (isControlUnloaded)
                        {
                            return null;
                        }

                        return _aISearchProductSelector.Recognize(bitmap);
                    }
                }).ContinueWith(CompleteImageScan, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                // Reached when grabbing the frame or scheduling the task throws; the bitmap is
                // disposed and the flag released so later scans are not blocked.
                bitmap?.Dispose();
                Interlocked.Exchange(ref isAiScanRunning, 0);
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("生鲜AI搜索启动识别失败", ex);
            }
        }

        /// <summary>
        /// Runs on a pool thread via TaskScheduler.Default once recognition ends. Each path
        /// releases isAiScanRunning: directly on fault, unload or shutdown; in the catch if queuing
        /// fails; or in the finally of the queued UI action.
        /// </summary>
        private void CompleteImageScan(Task<AIScanResult> task)
        {
            if (task.IsFaulted)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("生鲜AI搜索识别失败", task.Exception.GetBaseException());
                return;
            }

            if (isControlUnloaded || Dispatcher.HasShutdownStarted)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
                return;
            }

            try
            {
                // The result is applied on the UI thread at DataBind priority. The unload flag is
                // checked again there because unload can happen between queuing and running.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (!isControlUnloaded)
                        {
                            _aISearchProductSelector.ApplyScanResult(task.Result);
                        }
                    }
                    finally
                    {
                        Interlocked.Exchange(ref isAiScanRunning, 0);
                    }
                }), DispatcherPriority.DataBind);
            }
            catch (InvalidOperationException)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
            }
        }

        /// <summary>
        /// Returns null when the camera's scan region has no size or zero width, which
        /// StartImageScan treats as nothing to scan; otherwise the frame comes from the camera's
        /// AI-scan capture.
        /// </summary>
        public System.Drawing.Bitmap GetBitmap()
        {
            if (this.camera.InnerSize==Size.Empty || this.camera.InnerSize.Width ==0)
            {
                return null;
            }
            return this.camera.GetAiScanBitmap();
        }
        /// <summary>
        /// Reads the camera device, resolution and scan rectangle from system settings; if either
        /// the device name or the resolution is empty, the camera is left unconfigured and
        /// unstarted.
        /// </summary>
        private void CameraInit()
        {
            var _systemSettingRepository =
                       ObjectsContainer.GetObject<ISystemSettingRepository>();
            var cameraDeviceName = _systemSettingRepository.GetValue(SystemSettingKey.ProductCamera, "");
            var resolutionStr = _systemSettingRepository.GetValue(SystemSettingKey.ProductCameraResolution, "");
            if (string.IsNullOrEmpty(cameraDeviceName) || string.IsNullOrEmpty(resolutionStr))
            {
                return; // 摄像头没设置的情况下不进行扫描
            }
            //分辨率
            var size = (System.Drawing.Size)new System.Drawing.SizeConverter().ConvertFromString(resolutionStr);
            // The resolution text is parsed by System.Drawing.SizeConverter, so it takes a width,
            // height form such as 1280, 720.
            this.camera.Resolution = size;
            this.camera.DeviceName = cameraDeviceName;
            // A camera reporting an expired image is stopped before Start is called again.
            if (this.camera.IsImageExpired)
            {
                this.camera.Stop();
            }
            this.camera.Start();
            //扫描区域
            var x = Convert.ToDouble(_systemSettingRepository.GetValue(SystemSettingKey.AiRectX, "20"));//截屏X坐标
            // Negative offsets are clamped to 0.
            if (x < 0) { x = 0; }
            var y = Convert.ToDouble(_systemSettingRepository.GetValue(SystemSettingKey.AiRectY, "20"));//截屏Y坐标
            if (y < 0) { y = 0; }

            var width = Convert.ToDouble(_systemSettingRepository.GetValue(SystemSettingKey.AiRectWidth, "100"));//截屏宽度
            // Width and height are capped to the resolution, but only when that resolution
            // component is non-zero; for example, a width of 2000 at 1280x720 becomes 1280.
            if (width>this.camera.Resolution.Width)
            {
                 if (this.camera.Resolution.Width != 0)
                    width =this.camera.Resolution.Width;
            }
            var height = Convert.ToDouble(_systemSettingRepository.GetValue(SystemSettingKey.AiRectHeight, "100"));//截屏高度
            if (height>this.camera.Resolution.Height)
            {
                if (this.camera.Resolution.Height != 0)
                   height= this.camera.Resolution.Height;
            }

            this.camera.InnerLocation = new Point(x, y);
            this.camera.InnerSize = new Size(width, height);

            // Scales the scan area to a width of 960 while keeping its aspect ratio: a 480 by 100
            // rectangle gives a zoom of 0.5 and an AI scan size of 960 by 200.
            var zoom = width / 960;
            this.camera.AiScanSize = new Size(960, height/zoom);

            // Matches camera and scan button visibility to the AI checkbox, the same rule
            // checkBoxAI_Click applies when the checkbox is toggled.
            if (this.checkBoxAI.IsChecked == true)
            {
                this.btnScan.Visibility = this.camera.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnScan.Visibility = this.camera.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void OnSearchKeyword(object sender, EventArgs e)
        {
            // Stopping first makes each run one-shot; the timer only runs again after the next
            // text change.
            this.timer.Stop();

            // Only a SearchProductSelector data context receives the keyword; any other context is
            // ignored.
            var selector = this.DataContext as SearchProductSelector;
            if (selector != null)
            {
                selector.Keyword = this.txtKeyword.Text;
            }
        }

        private void FreshAiSearchProductSelectorView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is deferred to Background priority so it runs after the pending work of
            // becoming visible has been processed.
            if (this.IsVisible)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => 
                {
                    this.txtKeyword.Focus();
                }));
            }
        }
        private void txtKeyword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return treats the text as a scanned code instead of a search, and the pending
                // keyword tick is cancelled first. Clearing the box then raises TextChanged, which
                // restarts the timer, so the keyword is reset to empty 100 ms later.
                timer.Stop();

                var selector = this.DataContext as SearchProductSelector;
                if (selector != null)
                {
                    selector.DoScanCode(this.txtKeyword.Text);
                    this.txtKeyword.Text = string.Empty;
                }
            }
        }

        void btnHideKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the on-screen keyboard and its three setting buttons together, swapping the
            // toggle's icon to match.
            if (this.screenKeyboard.IsVisible == true)
            {
                this.btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, IconFont.UIIoKeyboard.ToString());
                this.screenKeyboard.Visibility = Visibility.Collapsed;
                this.SettingBtn.Visibility = Visibility.Collapsed;
                this.SettingBtnEnglish.Visibility = Visibility.Collapsed;
                this.SettingBtnChinese.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, IconFont.UIIoKeyboard2.ToString());
                this.screenKeyboard.Visibility = Visibility.Visible;
                this.SettingBtn.Visibility = Visibility.Visible;
                this.SettingBtnEnglish.Visibility = Visibility.Visible;
                this.SettingBtnChinese.Visibility = Visibility.Visible;
            }
        }

        private void btnGotoCategory_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(GotoProductCategroySelectorViewEvent, this));
        }

        internal void SetItemTemplateSelector(DataTemplateSelector dataTemplateSelector)
        {
            this.pProduct.ItemTemplateSelector = dataTemplateSelector;
        }

        internal void SetItemTemplate(DataTemplate dataTemplate)
        {
            this.pProduct.ItemTemplate = dataTemplate;
        }

        internal void SetItemSize(object itemSize)
        {
            this.pProduct.ItemSize = itemSize;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Falls back to the default product template only when neither a template nor a
            // selector has been set, so values passed earlier through SetItemTemplate or
            // SetItemTemplateSelector are kept.
            if (this.pProduct.ItemTemplateSelector == null && this.pProduct.ItemTemplate == null)
            {
                this.pProduct.ItemTemplate = this.FindResource("ProductModule.ProductControl.Default") as DataTemplate;
            }

            // The size converter follows the same rule: a converter set earlier through
            // SetItemSizeConverter, which ignores null, is kept.
            if (this.pProduct.ItemSizeConverter == null)
            {
                this.pProduct.ItemSizeConverter = new ProductItemCellSizeConverter();
            }
        }

        internal void SetItemSizeConverter(IValueConverter itemSizeConverter)
        {
            if (itemSizeConverter != null)
            {
                this.pProduct.ItemSizeConverter = itemSizeConverter;
            }
        }

        internal void ClearKeyword()
        {
            // Skips the assignment when the box is already empty, which avoids raising TextChanged
            // and restarting the search timer.
            if (!string.IsNullOrEmpty(this.txtKeyword.Text))
            {
                this.txtKeyword.Text = string.Empty;
            }
        }

        private void checkBoxAI_Click(object sender, RoutedEventArgs e)
        {
            if (this.checkBoxAI.IsChecked == true)
            {
                this.btnScan.Visibility = this.camera.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnScan.Visibility = this.camera.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            // Manual scans run only for the two enum values checked here, read from
            // AIProductExpandServicesV4 rather than GlobalProperty; any other mode shows an alert
            // and starts nothing.
            if (AIProductExpandServicesV4.AIScanEnumType == AISettingsEnum.PossaPanff || AIProductExpandServicesV4.AIScanEnumType == AISettingsEnum.OndimensionalCode)
            {
                ImageScanHandler(null);
            }
            else
            {
                IMessageController messageController = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert("进货商品识别暂时仅支持AI4.0模式", null, null,null);
            }
        }

        private void btnScanMode_Click(object sender, RoutedEventArgs e)
        {
            ISystemSettingRepository   _systemSettingRepository =
                        ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Stores the toggle as "1" or "0", the form the constructor compares against the next
            // time the view is created.
            _systemSettingRepository.Set(SystemSettingKey.AisearchproductImageMatch, (this.btnScanMode.IsChecked == true ? 1 : 0).ToString(), "扫码模式");
        }

        private void txtKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.timer.Stop();
            // Restarting on each keystroke debounces typing: with keystrokes 50 ms apart, only the
            // tick 100 ms after the last one updates the keyword.
            this.timer.Start();
        }
    }
}
