/*
 * Drives camera-based product recognition in a control that can sit in a WPF Window or inside a
 * WinForms ElementHost. A scale reading (filtered by AIScanWeightChange) or the scan button calls
 * AIScan on the UI thread. AIScan grabs a frame, runs productSeletor.Recognize on a worker task,
 * and CompleteAIScan posts the result back to the UI thread. Scans are gated by shared flags:
 * window activation (isActivatedScan), load state (isControlUnloaded), a one-at-a-time flag
 * (isAiScanRunning) and a per-placement latch (isScan). Loaded attaches the activation handlers,
 * hotkeys and event subscriptions, and Unloaded removes them. CameraInit must configure the
 * capture rectangle before any frame can be taken.
 */
using PeltaLin;
using PeltaLin.CameraControl;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.ProductModule.Models;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit.Util;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// Interaction logic for FreshAiProductSelectorView.xaml
    /// </summary>
    public partial class FreshAiProductSelectorView : UserControl
    {
        /// <summary>
        /// View model bound to root; it receives the recognized products and the forwarded
        /// FunctionEntry and Handler values.
        /// </summary>
        private FreshAiProductSeletor productSeletor;
        /// <summary>
        /// True only while the hosting Window or Form is active; AIScan returns early when it is
        /// false, so an inactive window never scans.
        /// </summary>
        private bool isActivatedScan = false;
        /// <summary>
        /// Interlocked flag, 0 when idle and 1 while a recognition is in flight; every exit path of
        /// AIScan and CompleteAIScan sets it back to 0.
        /// </summary>
        private int isAiScanRunning;
        /// <summary>
        /// Volatile because it is read from the recognition task and its continuation as well as
        /// from the UI thread.
        /// </summary>
        private volatile bool isControlUnloaded;
        /// <summary>
        /// Subscriptions created in Loaded and released and nulled in Unloaded, so each load holds
        /// exactly one live handler.
        /// </summary>
        private AIEvent aIEvent;
        private SystenSettingChangedEvent systenSettingChangedEvent;
        /// <summary>
        ///  功能入口
        /// </summary>
        public ProductSelectorFunctionEntry FunctionEntry
        {
            get { return (ProductSelectorFunctionEntry)GetValue(FunctionEntryProperty); }
            set { SetValue(FunctionEntryProperty, value); }
        }

        // Using a DependencyProperty as the backing store for FunctionEntry.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FunctionEntryProperty =
            DependencyProperty.Register
            (
              "FunctionEntry",
              typeof(ProductSelectorFunctionEntry),
              typeof(FreshAiProductSelectorView),
              new PropertyMetadata(ProductSelectorFunctionEntry.Default, OnFunctionEntryChanged)
            );

        /// <summary>
        /// Forwards new values to the view model. A value set while productSeletor is still null is
        /// not forwarded later, because the constructor does not copy it.
        /// </summary>
        private static void OnFunctionEntryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreshAiProductSelectorView ctrl = d as FreshAiProductSelectorView;
            if (ctrl != null && ctrl.productSeletor != null)
            {
                ctrl.productSeletor.FunctionEntry = (ProductSelectorFunctionEntry)e.NewValue;
            }
        }

        /// <summary>
        /// 商品操作
        /// </summary>
        public IProductHandler Handler
        {
            get { return (IProductHandler)GetValue(HandlerProperty); }
            set { SetValue(HandlerProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Handler.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HandlerProperty =
            DependencyProperty.Register
            (
                "Handler",
                typeof(IProductHandler),
                typeof(FreshAiProductSelectorView),
                new PropertyMetadata(null, OnHandlerChanged)
            );

        /// <summary>
        /// Forwards the new handler to the view model under the same null guard as
        /// OnFunctionEntryChanged.
        /// </summary>
        private static void OnHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FreshAiProductSelectorView ctrl = d as FreshAiProductSelectorView;
            if (ctrl != null && ctrl.productSeletor != null)
            {
                ctrl.productSeletor.Handler = 
                    (IProductHandler)e.NewValue;
            }
        }

        /// <summary>
        /// The view model is created after InitializeComponent and then becomes the DataContext of
        /// root, so the XAML bindings resolve against it.
        /// </summary>
        public FreshAiProductSelectorView()
        {
            this.InitializeComponent();

            IsVisibleChanged += FreshAiProductSelectorView_IsVisibleChanged;
            this.Loaded += FreshAiProductSelectorView_Loaded;
            this.Unloaded += FreshAiProductSelectorView_Unloaded;

            this.productSeletor = new FreshAiProductSeletor() { ProductDataProvider = new AIProductDataProvider() { AIProductDataType = AIProductDataType.FreshCategory } };
            this.root.DataContext = this.productSeletor;

            // The scale subscription is added on each load and removed on the unload that
            // follows.
            Action subscribeScale = null;
            // The delegate is declared as null first so the lambda can refer to itself. Each load
            // subscribes WeightChanged and arms a one-time unload task. That task unsubscribes and
            // re-arms a one-time load task that subscribes again, so the control is never
            // subscribed twice and never stays subscribed while unloaded.
            subscribeScale = () =>
            {
                ElectrionicScaleModuleChangeEvent evt = new ElectrionicScaleModuleChangeEvent();
                evt.AddEventHandler(WeightChanged, ThreadOption.UIThread);
                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    evt.RemoveEventHandler(WeightChanged);
                    this.ExecuteOneTimeTaskOnControlLoaded(() => subscribeScale());
                });
            };
            // Starts the load/unload cycle described above; nothing listens to the scale until the
            // first Loaded.
            this.ExecuteOneTimeTaskOnControlLoaded(() => subscribeScale());
        }

        /// <summary>
        /// Sets isControlUnloaded first so that an in-flight recognition or continuation sees it
        /// and discards its result, then releases everything Loaded attached.
        /// </summary>
        private void FreshAiProductSelectorView_Unloaded(object sender, RoutedEventArgs e)
        {
            isControlUnloaded = true;
            productSeletor.InvalidateScanResult();
            if (aIEvent != null)
            {
                aIEvent.RemoveEventHandler(OnAIEvent);
                aIEvent = null;
            }
            if (systenSettingChangedEvent != null)
            {
                systenSettingChangedEvent.RemoveEventHandler(CheckCameraChange);
                systenSettingChangedEvent = null;
            }

            // Window.GetWindow returns null when the control is hosted in a WinForms form, so the
            // Form activation handlers are detached instead, mirroring the branch taken in Loaded.
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.Activated -= Win_Activated;
                win.Deactivated -= Win_Deactivated;
            }
            else
            {
                System.Windows.Forms.Form form = this.FindForm();
                if (form != null)
                {
                    form.Activated -= Form_Activated;
                    form.Deactivate -= Form_Deactivate;
                }
            }
        }

        /// <summary>
        /// Returns the ElementHost hosting this control, or null when it is shown directly in a WPF
        /// Window or is not yet connected to any HwndSource.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost FindElementHost()
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source == null)
            {
                return null;
            }
            System.Windows.Media.Visual root = source.RootVisual;
            // A Window root means pure WPF hosting, so there is no WinForms host to find.
            if (root == null || root is Window)
            {
                return null;
            }
            // The HwndSource handle belongs to the WinForms child control that hosts the WPF tree,
            // and FromChildHandle maps that handle back to the control.
            return (System.Windows.Forms.Integration.ElementHost)System.Windows.Forms.Control.FromChildHandle(source.Handle);
        }

        /// <summary>
        /// Hides the whole WinForms host when there is one; otherwise only this control is
        /// collapsed.
        /// </summary>
        private void Hide()
        {
            var host = FindElementHost();
            if (host != null)
            {
                host.Hide();
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }

        public void Show()
        {
            System.Windows.Forms.Integration.ElementHost host = FindElementHost();
            if (host != null)
            {
                host.Show();
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears isControlUnloaded so scans are allowed again after a re-load, then attaches
        /// handlers matching the hosting kind, the same choice Unloaded makes.
        /// </summary>
        private void FreshAiProductSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            isControlUnloaded = false;
            Window win = Window.GetWindow(this);
            if (win != null)    //直接显示在Wpf Window中
            {
                win.Activated += Win_Activated;
                win.Deactivated += Win_Deactivated;
                // Seeds the scan permission from the current activation state, because an
                // Activated event may already have fired before the handler was attached.
                this.SetAIScan(win.IsActive);
            }
            else
            {
                System.Windows.Forms.Form form = this.FindForm();
                if (form != null)
                {
                    form.Activated += Form_Activated;
                    form.Deactivate += Form_Deactivate;
                    // A WinForms host counts as active only when it is the application's active
                    // form.
                    this.SetAIScan(System.Windows.Forms.Form.ActiveForm == form);
                }
            }

            // Cancel hides the selector in the same way as the close button.
            this.AddShortcutKeyPreview
            (
                new PeltaLinShortcutKeyInfo(HotKeyActionType.Cancel,
                () =>
                {
                    this.Hide();
                })
            );

            // Product1 to Product10 select the displayed items at index 0 to 9;
            // OnSelectProductByIndex ignores keys beyond the current item count.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                HotKeyActionType.Product1,
                () =>
                {
                    OnSelectProductByIndex(0);
                }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product2,
                 () =>
                 {
                     OnSelectProductByIndex(1);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product3,
                 () =>
                 {
                     OnSelectProductByIndex(2);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product4,
                 () =>
                 {
                     OnSelectProductByIndex(3);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product5,
                 () =>
                 {
                     OnSelectProductByIndex(4);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product6,
                 () =>
                 {
                     OnSelectProductByIndex(5);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product7,
                 () =>
                 {
                     OnSelectProductByIndex(6);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product8,
                 () =>
                 {
                     OnSelectProductByIndex(7);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product9,
                 () =>
                 {
                     OnSelectProductByIndex(8);
                 }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                 HotKeyActionType.Product10,
                 () =>
                 {
                     OnSelectProductByIndex(9);
                 }));

            // Paging runs the commands of the pnc paging control, so the hotkeys and the on-screen
            // buttons share one code path.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                     HotKeyActionType.NextPage,
                     OnNextPage));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(
                     HotKeyActionType.PreviousPage,
                     PreviousPage));

            // AI events are handled on the publisher's thread, and OnAIEvent marshals to the UI
            // itself. Settings changes arrive on a background thread, so CheckCameraChange must
            // not touch UI objects before invoking.
            aIEvent = new AIEvent();
            aIEvent.AddEventHandler(OnAIEvent, ThreadOption.PublisherThread);

            systenSettingChangedEvent = new SystenSettingChangedEvent();
            systenSettingChangedEvent.AddEventHandler(CheckCameraChange, ThreadOption.BackgroudThread);
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            this.SetAIScan(false);
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            this.SetAIScan(true);
        }

        private void Win_Deactivated(object sender, EventArgs e)
        {
            this.SetAIScan(false);
        }

        private void Win_Activated(object sender, EventArgs e)
        {
            this.SetAIScan(true);
        }

        /// <summary>
        /// Stores a flag only; nothing is started or stopped here, and AIScan reads the flag at the
        /// moment a scan is requested.
        /// </summary>
        private void SetAIScan(bool isCanScan)
        {
            this.isActivatedScan = isCanScan;
        }

        private void OnNextPage()
        {
            CommandExecutor.RunCommand(this.pnc.GotoNextPageCommand, null);
        }

        private void PreviousPage()
        {
            CommandExecutor.RunCommand(this.pnc.GotoPreviousPageCommand, null);
        }

        /// <summary>
        /// Selects the item at the given zero-based position among the currently listed products.
        /// With three items, index 3 or above, or any negative index, does nothing.
        /// </summary>
        private void OnSelectProductByIndex(int index)
        {

            FreshAiProductSeletor viewModel = productSeletor;
            if (viewModel != null)
            {
                IList<NodeViewModel> items = viewModel.Products.Items;
                if (items != null && items.Count() > index && index >= 0)
                {
                    items.ElementAt(index).OnProductSelected(null);
                }
            }
        }

        /// <summary>
        /// The camera is reconfigured and restarted each time the control becomes visible, so
        /// settings edited while it was hidden take effect.
        /// </summary>
        private void FreshAiProductSelectorView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                this.CameraInit();
            }
        }

        /// <summary>
        /// Runs on a background thread. It reacts only when the named settings page was changed,
        /// and CameraInit is invoked synchronously on the dispatcher because it touches the camera
        /// control.
        /// </summary>
        private void CheckCameraChange(SystenSettingChangedEventArgs args)
        {
            if (args.Page != null && args.Page.Count() > 0 && args.Page.Equals("AI识别设置"))
            {
                // When the AI service reports that recognition is on, the camera is reinitialized;
                // otherwise it is stopped.
                if (ObjectsContainer.GetObject<IAIAssociationServices>(false).IsOpenAI())
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CameraInit();
                    }));
                else
                    camera.Stop();
            }
        }

        /// <summary>
        /// Reads the camera and capture-rectangle settings, restarts the camera, and reports how
        /// many ticks the preparation took.
        /// </summary>
        private void CameraInit()
        {
            ulong start = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            string cameraName = systemSettingRepo.GetValue(SystemSettingKey.ProductCamera, "");
            string resolution = systemSettingRepo.GetValue(SystemSettingKey.ProductCameraResolution, "");
            // Without both a device name and a resolution the camera is left untouched and no cost
            // is reported.
            if (string.IsNullOrEmpty(cameraName) || string.IsNullOrEmpty(resolution))
            {
                return;
            }

            System.Drawing.SizeConverter sizeConverter = new System.Drawing.SizeConverter();
            // SizeConverter parses the stored width and height pair into a System.Drawing.Size.
            System.Drawing.Size resolutionSize = (System.Drawing.Size)sizeConverter.ConvertFromString(resolution);

            this.camera.DeviceName = cameraName;
            this.camera.Resolution = resolutionSize;

            // An expired image means the current stream is stale, so it is stopped before the new
            // settings are applied; the unconditional Stop and Start below restart it in any case.
            if (this.camera.IsImageExpired)
            {
                this.camera.Stop();
            }

            // The capture rectangle defaults to offset 20,20 and size 100x100. Negative offsets
            // are raised to 0.
            double left = Convert.ToDouble(systemSettingRepo.GetValue(SystemSettingKey.AiRectX, "20"));
            if (left < 0)
                left = 0;
            double top = Convert.ToDouble(systemSettingRepo.GetValue(SystemSettingKey.AiRectY, "20"));
            if (top < 0)
                top = 0;
            // Width and height are cut to the camera resolution, except when that dimension is 0
            // (not reported), in which case the stored value is kept.
            double width = Convert.ToDouble(systemSettingRepo.GetValue(SystemSettingKey.AiRectWidth, "100"));
            if (width > this.camera.Resolution.Width)
            {
                if (this.camera.Resolution.Width != 0) width = this.camera.Resolution.Width;
            }
            double height = Convert.ToDouble(systemSettingRepo.GetValue(SystemSettingKey.AiRectHeight, "100"));
            if (height > this.camera.Resolution.Height)
            {
                if (this.camera.Resolution.Height != 0) height = this.camera.Resolution.Height;
            }
            camera.InnerLocation = new System.Windows.Point(left, top);
            camera.InnerSize = new System.Windows.Size(width, height);
            // The recognition image is always 960 pixels wide, with height scaled to keep the
            // rectangle's aspect ratio. Example: a 480x360 rectangle gives ratio 0.5 and an
            // AiScanSize of 960x720.
            var ratio = width / 960;
            camera.AiScanSize = new System.Windows.Size(960, height / ratio);

            // Stop before Start so the new device, resolution and rectangle are applied to a fresh
            // stream.
            this.camera.Stop();
            this.camera.Start();
            // Elapsed ticks since the start of the method, reported as the AI preparation cost.
            ulong ask = DataReportServicesFactory.DataReportService.SafeGetTickCount() - start;
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_AI_Prepare_COST, (long)ask);
        }

        /// <summary>
        /// 获取摄像头截图
        /// </summary>
        /// <returns></returns>
        private Bitmap GetBitmap()
        {
            // Returns null until CameraInit has set a non-empty capture rectangle; callers must
            // handle null.
            if (camera.InnerSize == System.Windows.Size.Empty || camera.InnerSize.Width == 0)
            {
                return null;
            }
            return camera.GetAiScanBitmap();
        }

        /// <summary>
        /// 根据秤重结果触发AI识别(或由秤读取量是否达到AISwitchWeight触发)
        /// </summary>
        private bool AIScanWeightChange(bool isStable, decimal weight)
        {
            // With the AI scan mode set to Close, no weight ever triggers a scan.
            if (GlobalProperty.AIScanEnumType != AISettingsEnum.Close)
            {
                ISystemSettingRepository repo = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                decimal minWeight;
                // The threshold defaults to 10 and is compared after dividing by 1000, so 10 means
                // 0.01 in the scale's weight unit. If the value does not parse, minWeight stays 0.
                decimal.TryParse(repo.GetValue(SystemSettingKey.ScanWeight, "10"), out minWeight);
                if (weight >= minWeight / 1000)
                {
                    // isScan latches after one trigger, so a single placement starts at most one
                    // scan until the weight drops below the threshold again.
                    if (isScan == false)
                    {
                        // When stable-only scanning is on, unstable readings return false without
                        // latching, so the first stable reading of the same placement still
                        // triggers.
                        if (repo.EqualsValue(SystemSettingKey.AIIsStableScan, "1"))
                        {
                            if (isStable)
                            {
                                isScan = true;
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            isScan = true;
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    // A reading below the threshold but above zero only resets the latch; an empty
                    // scale (0 or less) also clears the listed results.
                    if (weight <= 0m)
                    {
                        AIClear();
                    }
                    isScan = false;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on the UI thread because of the subscription option. The scan is posted at Send
        /// priority rather than called inline, so the scale event handler returns first.
        /// </summary>
        private void WeightChanged(ElectrionicScaleModuleChangeArgs args)
        {
            if (args == null)
                return;

            if (AIScanWeightChange(args.IsStable, args.Weight))
            {
                Dispatcher.BeginInvoke(new Action(AIScan), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Per-placement latch used by AIScanWeightChange. It is volatile, though only the handlers
        /// shown touch it.
        /// </summary>
        private volatile bool isScan;
        /// <summary>
        /// A manual scan bypasses the weight logic but still goes through all AIScan guards.
        /// </summary>
        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            AIScan();
        }

        #region 扫描台识别方式
        /// <summary>
        /// 扫描进行AI识别
        /// </summary>
        private void AIScan()
        {
            // The scan is skipped while the view model is missing, the window is inactive, or the
            // control is unloaded.
            if (productSeletor == null || !isActivatedScan || isControlUnloaded)
            {
                return;
            }

            // Only one recognition may run at a time; a request that arrives while the flag is 1
            // is dropped, not queued.
            if (Interlocked.CompareExchange(ref isAiScanRunning, 1, 0) != 0)
            {
                return;
            }

            Bitmap bitMap = null;
            try
            {
                bitMap = GetBitmap();
                if (bitMap == null)
                {
                    // No frame is available (capture rectangle not set), so the flag is released
                    // at once.
                    Interlocked.Exchange(ref isAiScanRunning, 0);
                    return;
                }
                // The worker task takes ownership of the bitmap and disposes it in its using
                // block. The continuation runs on a pool thread, not the UI thread.
                Task.Factory.StartNew(() =>
                {
                    // A task that starts after unload returns null without recognizing.
                    using (bitMap)
                    {
                        if (isControlUnloaded)
                            return (AIScanResult)null;
                        return productSeletor.Recognize(bitMap);
                    }
                }).ContinueWith(CompleteAIScan, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                // If starting the work fails, the frame is released here and the flag is reset, so
                // later scans are not blocked.
                if (bitMap != null)
                {
                    bitMap.Dispose();
                }
                Interlocked.Exchange(ref isAiScanRunning, 0);
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger()
                    .ErrorAsync("生鲜AI商品识别启动失败", ex);
            }
        }

        /// <summary>
        /// Runs on a pool thread after recognition. It either releases the flag directly or posts
        /// the result to the UI thread and releases it there once applied.
        /// </summary>
        private void CompleteAIScan(Task<AIScanResult> task)
        {
            // On a failed recognition the innermost exception is logged and nothing is shown.
            if (task.IsFaulted)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger()
                    .ErrorAsync("生鲜AI商品识别失败", task.Exception.GetBaseException());
                return;
            }

            // The result is dropped if the control was unloaded or the dispatcher is shutting
            // down, because BeginInvoke would not run it.
            if (isControlUnloaded || Dispatcher.HasShutdownStarted)
            {
                Interlocked.Exchange(ref isAiScanRunning, 0);
                return;
            }

            try
            {
                // Posted at DataBind priority. The flag is released in finally only after
                // ApplyScanResult, so a new scan cannot overlap the update of the list.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (!isControlUnloaded)
                        {
                            productSeletor.ApplyScanResult(task.Result);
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
                // BeginInvoke can throw while the dispatcher is shutting down; the flag is reset
                // so it does not stay set.
                Interlocked.Exchange(ref isAiScanRunning, 0);
            }
        }

        /// <summary>
        /// 清除AI识别商品
        /// </summary>
        private void AIClear()
        {
            // Invalidates any pending scan result and empties the list, so an empty scale leaves
            // no stale products on screen.
            if (productSeletor != null)
            {
                productSeletor.InvalidateScanResult();
                productSeletor.Products.Items = null;
            }
        }

        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Runs on the publisher's thread and blocks it via Dispatcher.Invoke at Send priority
        /// until the upload step finishes. Any exception is caught and its stack trace logged.
        /// </summary>
        private void OnAIEvent(AIEventArgs aIEventArgs)
        {
            LoggerFactory.GetLogger().Error("OnAIEvent开始执行：".Localize());
            Dispatcher.Invoke(new Action(
                            () =>
                            {
                                try
                                {
                                    if (aIEventArgs.IsUseFreshMarketStoreMode)
                                    {
                                        if (aIEventArgs.CurrentProduct != null && productSeletor != null)
                                        {
                                            // In that store mode, the current frame is
                                            // JPEG-encoded and uploaded together with the product
                                            // named in the event, under the fresh-category source
                                            // type.
                                            Bitmap bitmap = this.GetBitmap();

                                            byte[] bitMapByte;
                                            using (var stream = new MemoryStream())
                                            {
                                                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                bitMapByte = stream.ToArray();
                                            }

                                            productSeletor.FreshUploadData(ProductDataSourceTypeEnum.FreshCategory, aIEventArgs.CurrentProduct, bitMapByte);

                                            bitmap.Dispose();
                                            bitMapByte = null;
                                            bitmap = null;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LoggerFactory.GetLogger().Error("OnAIEvent出错：".Localize() + ex.StackTrace);
                                }
                            })
                            , System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Opens the study window modally, so this handler returns only after that window is
        /// closed.
        /// </summary>
        private void btnStudy_Click(object sender, RoutedEventArgs e)
        {
            PeltaLin.ProductModule.Views.AI.AIStudyWindow aIStudyWindow = new PeltaLin.ProductModule.Views.AI.AIStudyWindow();
            aIStudyWindow.ShowDialog();
        }
    }
}
