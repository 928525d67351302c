/*
 * Opens a named video input device at an exact resolution through AForge DirectShow, keeps a clone
 * of the newest frame and a GDI bitmap handle for it, and passes the source's events on to
 * subscribers. FindVideoSource closes any previous source, starts both dispatcher timers and
 * starts capture, after which the capture callback swaps the stored frame under syncState. Every
 * 80 ms the display timer turns the stored handle into a WPF BitmapSource and raises
 * BitmapSourceChanged. Every second the reconnect timer calls FindVideoSource again when the
 * source is missing, stopped or silent for Timeout, until end of stream or a user stop sets
 * userStopOrFinished.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PeltaLin;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.ViewModels.Common
{
    using AForge.Video;
    using AForge.Video.DirectShow;

    /// <summary>
    /// 摄像头控制器
    /// </summary>
    public class CameraController
    {
        #region 同步状态锁
        /// <summary>
        /// 同步状态锁
        /// </summary>
        public readonly object syncState = new object();

        /// <summary>
        /// 同步视频源锁
        /// </summary>
        public readonly object videoSourceSyncState = new object();
        #endregion

        /// <summary>
        /// 连接摄像设备计时器
        /// </summary>
        private DispatcherTimer reConnectToDeviceTimer;

        /// <summary>
        /// 增量显示计时器
        /// </summary>
        private DispatcherTimer displayTimer;

        /// <summary>
        /// 用户停止或自动停止
        /// </summary>
        private bool userStopOrFinished = false;

        /// <summary>
        /// 设备名称
        /// </summary>
        private string deviceName;

        /// <summary>
        /// 设备分辨率
        /// </summary>
        private Size deviceResolution;
        /// <summary>
        /// The frame and its handle are replaced together in VideoSource_NewFrame, and read by
        /// DisplayTimer_Tick and LastFrame, always under syncState.
        /// </summary>
        private Bitmap lastFrame = null;
        private SafeHBitmapHandle lastFrameHBitmap = null;
        private IVideoSource videoSource;


        /// <summary>
        /// 获取或设置超时时长
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// 视频源
        /// </summary>
        public IVideoSource VideoSource
        {
            get { return videoSource; }
            set
            {
                videoSource = value;
                // VideoSourceChanged fires on every assignment, even when the same source is set
                // again.
                if (VideoSourceChanged != null) VideoSourceChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 位图帧
        /// </summary>
        public BitmapSource BitmapSource { get; set; }

        /// <summary>
        /// 最后一帧
        /// </summary>
        public Bitmap LastFrame
        {
            get
            {
                // Holding syncState while copying stops VideoSource_NewFrame from disposing the
                // frame mid-copy; the result is null until the first frame arrives.
                lock (syncState)
                {
                    if (lastFrame == null) return null;
                    // Returns a new pixel copy, which the caller owns and must dispose.
                    return Clone(lastFrame);
                }
            }
        }

        /// <summary>
        /// 获取最后一帧时间
        /// </summary>
        public DateTime LastFrameTime { get; private set; }

        /// <summary>
        /// 有新的帧事件处理程序
        /// </summary>
        public event NewFrameEventHandler NewFrame;

        /// <summary>
        /// 播放完成事件处理程序
        /// </summary>
        public event PlayingFinishedEventHandler PlayingFinished;

        /// <summary>
        /// 视频源错误事件处理程序
        /// </summary>
        public event VideoSourceErrorEventHandler VideoSourceError;

        /// <summary>
        /// 位图帧改变事件处理程序
        /// </summary>
        public event EventHandler BitmapSourceChanged;

        /// <summary>
        /// 视频源改变事件处理程序
        /// </summary>
        public event EventHandler VideoSourceChanged;

        /// <summary>
        /// 摄像头控制器
        /// </summary>
        public CameraController(string deviceName, Size deviceResolution)
        {
            this.deviceName = deviceName;
            this.deviceResolution = deviceResolution;

            //创建设备连接计时器
            this.reConnectToDeviceTimer = new DispatcherTimer(DispatcherPriority.Background) { Interval = new TimeSpan(0, 0, 1) };
            // A one-second tick is enough to detect a lost or silent device.
            reConnectToDeviceTimer.Tick += ReConnectToDeviceTimer_Tick;

            //创建增量显示计时器
            this.displayTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = new TimeSpan(0, 0, 0, 0, 80) };
            // 80 ms gives about 12.5 display refreshes per second, whatever rate the camera
            // delivers frames at.
            displayTimer.Tick += DisplayTimer_Tick;

            //默认超时时长
            this.Timeout = new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// 增量显示计时器-计时事件
        /// </summary>
        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            //获取摄像头图像，并设置为属性（事件刷新显示由系统自动完成，但频率得不到有效控制）
            lock (syncState)
            {
                // Before the first frame there is nothing to show.
                if (lastFrameHBitmap == null) return;
                try
                {
                    if (lastFrameHBitmap.IsClosed) return;
                    if (lastFrameHBitmap.IsInvalid) return;
                    // Runs under syncState so the handle cannot be disposed by a new frame during
                    // conversion; any exception is swallowed and this tick is skipped.
                    BitmapSource = Imaging.CreateBitmapSourceFromHBitmap(lastFrameHBitmap.GetHandle(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    if (BitmapSourceChanged != null)
                    {
                        BitmapSourceChanged(this, EventArgs.Empty);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 重新连接摄像设备-计时事件
        /// </summary>
        private void ReConnectToDeviceTimer_Tick(object sender, EventArgs e)
        {
            // Once playback finished or was stopped by the user, no reconnect is attempted.
            if (userStopOrFinished) return;

            //重连摄像设备（异常或超时时长未获取图像）
            if (this.VideoSource == null || !this.VideoSource.IsRunning || DateTime.Now - LastFrameTime >= Timeout)
            {
                // With the default Timeout of 1 s, a last frame at 10:00:00.0 checked at
                // 10:00:01.2 gives 1.2 s ≥ 1 s, so the device is reopened; the failure message is
                // discarded and the next tick retries.
                string msg;
                FindVideoSource(this.deviceName, this.deviceResolution, out msg);
            }
        }

        /// <summary>
        /// 克隆属性完全相同位图
        /// </summary>
        public static Bitmap Clone(Bitmap source)
        {
            // Locking in the source's own pixel format lets the raw bytes be copied unchanged.
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, source.PixelFormat);

            Bitmap destination = Clone(sourceData);

            source.UnlockBits(sourceData);

            // A raw byte copy does not carry the palette, so indexed formats copy it entry by
            // entry.
            if (source.PixelFormat == PixelFormat.Format1bppIndexed || source.PixelFormat == PixelFormat.Format4bppIndexed ||
                source.PixelFormat == PixelFormat.Format8bppIndexed || source.PixelFormat == PixelFormat.Indexed)
            {
                ColorPalette sourcePalette = source.Palette;
                ColorPalette destinationPalette = destination.Palette;

                int len = sourcePalette.Entries.Length;

                for (int i = 0; i < len; i++)
                {
                    destinationPalette.Entries[i] = sourcePalette.Entries[i];
                }

                // Palette is read as a copy, so the edited palette must be assigned back to take
                // effect.
                destination.Palette = destinationPalette;
            }

            return destination;
        }

        /// <summary>
        /// 克隆位图数据
        /// </summary>
        public static Bitmap Clone(BitmapData sourceData)
        {
            int width = sourceData.Width;
            int height = sourceData.Height;

            Bitmap destination = new Bitmap(width, height, sourceData.PixelFormat);

            BitmapData destinationData = destination.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, destination.PixelFormat);

            // Source and destination share width and format, so their strides match and one block
            // copy of height × stride bytes suffices; e.g. 640×480 at 24 bpp is 1920 × 480 =
            // 921,600 bytes.
            AForge.SystemTools.CopyUnmanagedMemory(destinationData.Scan0, sourceData.Scan0, height * sourceData.Stride);

            destination.UnlockBits(destinationData);

            return destination;
        }

        #region 查找视频源

        /// <summary>
        /// 查找视频源
        /// </summary>
        public virtual bool FindVideoSource(string deviceName, Size resolution, out string msg)
        {
            //关闭旧视频源
            Close();

            #region 查找设备（查找超时未查到设备则提示并执行退出视频界面）
            // Close takes this same lock itself, so it runs before the lock is entered here.
            lock (videoSourceSyncState)
            {
                // The reconnect timer is enabled before any failure return, so a missing device or
                // resolution is retried every second.
                this.reConnectToDeviceTimer.IsEnabled = true;

                if (!displayTimer.IsEnabled) displayTimer.Start();

                msg = string.Empty;
                FilterInfoCollection filters = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                var list = filters.Cast<FilterInfo>();
                // Devices are matched by exact name; with duplicate names the first one wins.
                var device = list.FirstOrDefault(o => o.Name == deviceName);
                if (device == null)
                {
                    msg = string.Format("Key_未能找到视频设备".Localize("Full", false, "未能找到视频设备“{0}”！"), deviceName);
                    return false;
                }
                #endregion

                #region 设置视频分辨率并开启视频源
                VideoCaptureDevice videoCaptureDevice;
                // On failure VideoSource still holds the previous, stopped source, so the
                // reconnect tick sees it not running and tries again.
                if (!SetVideoCapabilities(device, resolution, out videoCaptureDevice, out msg)) return false;
                videoCaptureDevice.PreferJpegEncoding = false;
                // Handlers are attached before Start so the first frame is not missed; Close
                // detaches the same three.
                videoCaptureDevice.VideoSourceError += VideoSource_VideoSourceError;
                videoCaptureDevice.PlayingFinished += VideoSource_PlayingFinished;
                videoCaptureDevice.NewFrame += VideoSource_NewFrame;
                // Resetting the time before Start gives the device a full Timeout to deliver its
                // first frame before a reconnect is triggered.
                LastFrameTime = DateTime.Now;
                videoCaptureDevice.Start();
                VideoSource = videoCaptureDevice;
                #endregion

                return true;
            }
        }

        /// <summary>
        /// 视频源出错
        /// </summary>
        private void VideoSource_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            if (VideoSourceError != null)
            {
                VideoSourceError(sender, eventArgs);
            }
        }

        /// <summary>
        /// 新视频帧
        /// </summary>
        private void VideoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // Called on the capture thread for every frame; this time is what the reconnect tick
            // compares against Timeout.
            LastFrameTime = DateTime.Now;

            //保存当前帧
            lock (syncState)
            {
                // The previous bitmap and handle are disposed before replacement, inside the lock,
                // so readers never see a disposed object.
                var t = lastFrame;
                t?.Dispose();
                SafeHBitmapHandle h = lastFrameHBitmap;
                h?.Dispose();

                // The stored frame is a clone, independent of the bitmap carried by the event.
                lastFrame = eventArgs.Frame.Clone() as Bitmap;
                // The GDI handle is created once per frame here, so the display timer only
                // converts it.
                lastFrameHBitmap = new SafeHBitmapHandle(lastFrame.GetHbitmap(), true);
            }

            // Subscribers are called outside the lock, with the source as sender.
            if (NewFrame != null)
            {
                NewFrame(sender, eventArgs);
            }
        }

        /// <summary>
        /// 播放完成
        /// </summary>
        private void VideoSource_PlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            // Only these two reasons end reconnection; other reasons leave the timers running so
            // the device is reopened.
            if (reason == ReasonToFinishPlaying.EndOfStreamReached || reason == ReasonToFinishPlaying.StoppedByUser)
            {
                this.userStopOrFinished = true;
                this.reConnectToDeviceTimer.Stop();
                this.displayTimer.Stop();
            }

            // Forwarded for every reason, including those that stop reconnection.
            if (PlayingFinished != null)
            {
                PlayingFinished(sender, reason);
            }
        }
        #endregion

        /// <summary>
        /// 关闭视频源
        /// </summary>
        public virtual void Close()
        {
            try
            {
                // Shares the lock with FindVideoSource so closing and opening never interleave.
                lock (videoSourceSyncState)
                {
                    this.reConnectToDeviceTimer.Stop();
                    this.displayTimer.Stop();

                    var vs = VideoSource;

                    if (vs != null)
                    {
                        // Detaching first ensures frames from the old source no longer reach this
                        // controller.
                        vs.VideoSourceError -= VideoSource_VideoSourceError;
                        vs.PlayingFinished -= VideoSource_PlayingFinished;
                        vs.NewFrame -= VideoSource_NewFrame;

                        if (vs.IsRunning)
                        {
                            vs.Stop();
                            // Blocks until the capture thread has ended.
                            vs.WaitForStop();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so FindVideoSource goes on to open the new
                // device.
                LoggerFactory.GetLogger().ErrorAsync("关闭摄像头失败！", ex);
            }
        }

        /// <summary>
        /// 视频分辨率
        /// </summary>
        public virtual bool SetVideoCapabilities(FilterInfo device, Size resolution, out VideoCaptureDevice videoCaptureDevice, out string msg)
        {
            msg = string.Empty;

            if (device == null)
            {
                msg = "输入设备不能为空！".Localize();
                videoCaptureDevice = null;
                return false;
            }

            videoCaptureDevice = new VideoCaptureDevice(device.MonikerString);

            // A device that reports no capabilities cannot have its resolution set.
            if (videoCaptureDevice.VideoCapabilities.Length == 0)
            {
                msg = string.Format("摄像设备“{0}”驱动异常，无法设置分辨率！".Localize(), device.Name);
                videoCaptureDevice = null;
                return false;
            }

            // Only an exact size matches, e.g. requesting 640×480 ignores 1280×720; among entries
            // with that size the first is used.
            var vc = videoCaptureDevice.VideoCapabilities.FirstOrDefault(o => o.FrameSize == resolution);
            if (vc == null)
            {
                msg = string.Format("摄像设备“{0}”未能找到分辨率{1}×{2}！".Localize(), device.Name, resolution.Width, resolution.Height);
                // Returns false here while videoCaptureDevice is still set; FindVideoSource
                // ignores it on false.
                return false;
            }

            videoCaptureDevice.VideoResolution = vc;
            return true;
        }
    }
}
