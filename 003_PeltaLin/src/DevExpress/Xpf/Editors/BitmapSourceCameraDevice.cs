/*
 * Keeps a WPF WriteableBitmap filled with camera frames for the consumers that register with it,
 * and hands out snapshots of that bitmap. Callers register and release consumers with UseSource
 * and UnuseSource, and turn live refresh on or off with EnableSource and DisableSource. After each
 * of these calls, CheckSourceStatus scans the weakly held consumer list and then creates or drops
 * the bitmap and starts or stops a 50 ms dispatcher timer. Each tick copies a frame into the
 * bitmap's back buffer through the base FillBuffer, rebuilds the bitmap when the returned result
 * is 1, writes timing logs selected by the record flag and saves a PNG once if a path was
 * requested. GetDeviceImageBitmap turns the current bitmap into a System.Drawing Bitmap by way of
 * an in-memory PNG.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Timers;
using DevExpress.Data.Camera;
using PosCamera.Comm;
using System.IO;
using PeltaLin.Camera;
using System.Drawing;
using PeltaLin.CameraControl;
using PeltaLin.Infrastructure.Data.Log;

namespace DevExpress.Xpf.Editors {
	public class BitmapSourceCameraDevice : CameraDevice {
        /// <summary>
        /// Holds one consumer by weak reference, so a consumer that is never released can still be
        /// collected, together with an interlocked use count and an enabled flag that asks for live
        /// refresh.
        /// </summary>
        private class UsingSource {
            WeakReference weakSource;
            int usingCounter;
            bool enabled = true;
            public UsingSource(object source) {
                weakSource = new WeakReference(source);
            }
            public object Source { 
                get { return weakSource != null ? weakSource.Target : null; } 
            }
            public bool AllowRemoved {
                // An entry can be dropped once its count falls to zero or below, or once its
                // consumer has been collected; ForeachSourceList removes such entries as it walks
                // the list.
                get { return usingCounter <= 0 || weakSource == null || weakSource.IsAlive == false; }
            }
            public void Use() {
                System.Threading.Interlocked.Increment(ref usingCounter);
            }
            public void Unuse() {
                System.Threading.Interlocked.Decrement(ref usingCounter);
            }
            public int UsingCounter {
                get { return usingCounter; }
            }
            public bool Enabled {
                get { return enabled; }
                set { enabled = value; }
            }
        }
        /// <summary>
        /// ForeachSourceList creates at most one instance per walk and reuses it for every
        /// callback, so a DoBreak call stays in effect until the walk ends.
        /// </summary>
        class ForeachSourceArgs {
            UsingSource current;
            bool isBreak;
            public UsingSource Current {
                get { return current; }
                set { current = value; }
            }
            public bool IsBreak {
                get { return isBreak; }
            }
            public void DoBreak() {
                isBreak = true;
            }
        }
        /// <summary>
        /// Bit flags that CheckSourceStatus combines: 1 means at least one live consumer exists, 2
        /// means at least one of them is enabled.
        /// </summary>
        const int STS_SourceUsed = 1;
        const int STS_TimerUsed = 2;
        WriteableBitmap source;
        DispatcherTimer flushTimer;

        //提供外部指定保存源图像的目录，在保存完成时自动清空限制，设置为空
        string saveFilePath = null;
        int sourceUsing = 0;
        LinkedList<UsingSource> sourceList = new LinkedList<UsingSource>();

        int lastFlushTicks = 0;

        //当前测试环境 标志
        int recordFlag = 0;
        int lastTimerTicks = 0;

        //私有对象，用于_streamLock
        readonly object _streamLock = new object();

        public BitmapSourceCameraDevice(CameraDeviceInfo deviceInfo) : base(deviceInfo) {
        }
		public WriteableBitmap Source {
			get { return source; }
			set {
				source = value;
				RaiseNotifyPropertyChanged("Source");
			}
		}
        /// <summary>
        /// GDI+ Format24bppRgb stores its bytes in B,G,R order, which matches Bgr24; every other
        /// format is mapped to the 32-bit Bgr32 layout.
        /// </summary>
        PixelFormat GetWpfPixelFormat(System.Drawing.Imaging.PixelFormat format) {
            if (format == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                return PixelFormats.Bgr24;
            else
                return PixelFormats.Bgr32;

        }
        /// <summary>
        /// Walks the list under its lock and calls the action only for live entries. An entry that
        /// is droppable after the action is removed, so a count that UnuseSource brings to zero is
        /// pruned in the same pass. Nodes after a break are neither visited nor pruned. The
        /// finished callback runs while the lock is still held.
        /// </summary>
        void ForeachSourceList(Action<ForeachSourceArgs> action, Action finished = null) {
            lock (sourceList) { 
                var args = default(ForeachSourceArgs);
                var node = sourceList.First;
                bool isBreak = false;
                while (node != null) {
                    UsingSource us = node.Value;
                    // The next node is taken before any removal, so the walk goes on after the
                    // current node is unlinked.
                    var nextNode = node.Next;
                    if (us.AllowRemoved == false) {
                        if (args == null)
                            args = new ForeachSourceArgs();
                        args.Current = us;
                        action(args);
                        if (args.IsBreak)
                            isBreak = true;
                    }
                    if (us.AllowRemoved)
                        sourceList.Remove(node);
                    if (isBreak)
                        break;
                    node = nextNode;
                }
                if (finished != null)
                    finished();
            }
        }
        /// <summary>
        /// Example: the first live entry is disabled, so status becomes 1; the second is enabled,
        /// so status becomes 3 and the walk stops. Bitmap and timer are then ensured. If only
        /// disabled entries exist, status stays 1, the bitmap is kept and the timer is paused. If
        /// no entries exist, status is 0, the timer is discarded and Source is cleared. Nothing
        /// changes while the device is not running.
        /// </summary>
        void CheckSourceStatus() {
            int status = 0;
            ForeachSourceList(delegate(ForeachSourceArgs args) {
                status |= STS_SourceUsed;
                if (args.Current.Enabled == true) {
                    status |= STS_TimerUsed;
                    args.DoBreak();
                }
            });
            if (IsRunning) {
                if ((status & STS_SourceUsed) == STS_SourceUsed) {
                    if (Source == null) {
                        //创建位图
                        var pixFormat = GetWpfPixelFormat(base.CurrentPixelFormat);
                        Source = new WriteableBitmap(this.Width, this.Height, 96, 96, pixFormat, null);
                    }
                    if ((status & STS_TimerUsed) == STS_TimerUsed) {
                        if (flushTimer == null) {
                            flushTimer = new DispatcherTimer(DispatcherPriority.Render);
                            flushTimer.Tick += FlushTimer_Tick;
                            flushTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
                        }
                        if (flushTimer.IsEnabled == false) {
                            flushTimer.IsEnabled = true;
                            // Runs one tick at once so the new bitmap is filled without waiting
                            // for the first 50 ms interval.
                            FlushTimer_Tick(null, null);
                        }
                    } else {
                        if (flushTimer != null && flushTimer.IsEnabled == true) {
                            flushTimer.IsEnabled = false;
                        }
                    }
                } else {
                    if (flushTimer != null) {
                        flushTimer.IsEnabled = false;
                        flushTimer = null; 
                    }
                    Source = null;
                }
            }
        }
        void SetSourceEnabled(object source, bool value) {
            ForeachSourceList(delegate(ForeachSourceArgs args) {
                // Both sides are typed object, so entries are matched by reference equality.
                if (args.Current.Source == source) {
                    args.Current.Enabled = value;
                    args.DoBreak();
                }
            });
            CheckSourceStatus();
        }
        public void UseSource(object source) {
            UsingSource us = null;
            // The lookup and the add both run under the list lock, so two callers registering the
            // same consumer cannot create two entries.
            ForeachSourceList(delegate(ForeachSourceArgs args) {
                if (args.Current.Source == source) {
                    us = args.Current;
                    args.DoBreak();
                }
            }, delegate() {
                if (us == null) {
                    // The count is raised before the entry is added; an entry added with a count
                    // of zero would count as droppable and be pruned on the next walk.
                    us = new UsingSource(source);
                    us.Use();
                    sourceList.AddLast(us);
                } else
                    us.Use();
            });
            CheckSourceStatus();
        }
        public void UnuseSource(object source) {
            // An unknown consumer changes nothing, yet the status check still runs.
            ForeachSourceList(delegate(ForeachSourceArgs args) {
                if (args.Current.Source == source) {
                    args.Current.Unuse();
                    args.DoBreak();
                }
            });
            CheckSourceStatus();
        }
        public void EnableSource(object source) {
            SetSourceEnabled(source, true);
        }
        public void DisableSource(object source) {
            SetSourceEnabled(source, false);
        }

        public bool IsImageExpired {
            //2秒内获取的图片有效
            get {
                // Example: a last successful fill at tick 10000 and a current tick of 12500 give
                // 2500, which is more than 2000, so the image counts as expired.
                return (Environment.TickCount - lastFlushTicks) > 2000;
            }
        }

        public void SaveSourceToFile(string filePath) {
            // The path is only stored here; the next timer tick takes it, clears it and writes the
            // file once.
            this.saveFilePath = filePath;
        }

        /// <summary>
        /// 设置环境信息标志，以便保存调试信息
        /// flag == 1 记录读共享内存的结果
        /// flag == 2 记录刷新图像的结果
        /// flag == 3 同意保存上述日志
        /// </summary>
        /// <param name="flag"></param>
        public void SetRecordFlag(int flag) {
            // Resetting the stored tick makes the next tick log as the first one, so the first
            // interval is not measured from an older run. Bit 1 enables the logs about frame reads
            // and bit 2 the logs about timer intervals.
            this.lastTimerTicks = 0;
            this.recordFlag = flag;

            //在Release掉图像源或程序退出时log将释放对目录使用
            if (flag == 0)
                LogUtils.ReleaseFileHolding();
        }

        /// <summary>
        /// 当检查到摄像头的图像源尺寸变化后，重新设置图像源尺寸
        /// </summary>
        private void OnSourceSizeChanged() {
            // The new bitmap takes the size recorded by the base Sm buffer properties, not Width
            // and Height; a mismatch between the two is only logged.
            int width = this.SmBufferWidth;
            int height = this.SmBufferHeight;
            if (width <= 0 || height <= 0) {
                CameraLogUtils.LogError("共享内存记录的图片大小异常（宽度:{0}，高度:{1}），无法重置控件图像。", width, height);
                return;
            }

            if (width != this.Width || height != this.Height) {
                CameraLogUtils.LogError("设备中记录的（宽度:{0}，高度:{1}）图片大小，和共享内存记录的（宽度:{2}，高度:{3}）不一致。", this.Width, this.Height, width, height);
            }

            var pixFormat = GetWpfPixelFormat(base.CurrentPixelFormat);
            // Assigning Source raises the property change so bindings pick up the new bitmap; the
            // next tick fills it.
            Source = new WriteableBitmap(width, height, 96, 96, pixFormat, null);
            CameraLogUtils.LogError("摄像头的图像源大小与本地的图像源不一致，已经重置本地图像源。");
        }

        void FlushTimer_Tick(object sender, EventArgs e) {

            if ((recordFlag & 2) == 2) {
                // Zero marks "no earlier tick" in lastTimerTicks, so a real tick count of zero is
                // stored as 1.
                int ticks = Environment.TickCount;
                if (ticks == 0)
                    ticks = 1;
                if (lastTimerTicks == 0)
                    LogUtils.LogInfo("定时器第一次更新控件图像");
                else {
                    int offset = ticks - lastTimerTicks;
                    if (offset > 1000) {
                        LogUtils.LogInfo("定时器更新控件图像，距离上次执行时间：{0}ms【已超时】", offset);
                    } else
                        LogUtils.LogInfo("定时器更新控件图像，距离上次执行时间：{0}ms", offset);
                }
                lastTimerTicks = ticks;
            }
            // The bitmap is read into a local once, so a Source replaced during this tick does not
            // affect the rest of the tick.
            var wtbBmp = source;
            if (wtbBmp != null) {
                long smBufferTicks;
                int pixelWidth = wtbBmp.PixelWidth;
                int pixelHeight = wtbBmp.PixelHeight;
                int stride = wtbBmp.BackBufferStride;
                // The back buffer may only be written between Lock and Unlock; the dirty rect
                // marks the whole image for redraw, and it is added only when FillBuffer returns
                // 0.
                wtbBmp.Lock();
                var result = this.FillBuffer(false, wtbBmp.BackBuffer, pixelWidth, pixelHeight, stride, out smBufferTicks);
                if (result == 0) {
                    wtbBmp.AddDirtyRect(new Int32Rect(0, 0, pixelWidth, pixelHeight));
                    int v = Environment.TickCount;
                    if (v == 0)
                        v = 1;
                    lastFlushTicks = v;
                }
                wtbBmp.Unlock();

                if (result == 1) {
                    //摄像头图像尺寸变化，重新设置控件的源图像大小
                    //若不修改，图像将一直使用以前的大小，且不会更新为摄像头的图像
                    OnSourceSizeChanged();
                }

                if ((recordFlag & 1) == 1) {
                    // A timestamp of zero from FillBuffer is logged as a failed read together with
                    // the result code.
                    if (smBufferTicks == 0)
                        LogUtils.LogInfo("读取图片失败，错误码：" + result.ToString());
                    else {
                        DateTime smBufferTime;
                        try {
                            smBufferTime = ShareMemoryBuffer.ParseDate(smBufferTicks);
                        } catch (Exception ex) {
                            LogUtils.LogError(ex, "读取图像的时间错误：" + smBufferTicks.ToString());
                            // After logging, the exception is rethrown and leaves the tick
                            // handler.
                            throw;
                        }
                        // The delay is the current time minus the frame's timestamp; more than
                        // 1000 ms is logged as timed out.
                        int offset = (int)(DateTime.Now - smBufferTime).TotalMilliseconds;
                        if (offset > 1000) {
                            LogUtils.LogInfo("正常读取图像，延迟时间：{0}ms【已超时】", offset);
                        } else
                            LogUtils.LogInfo("正常读取图像，延迟时间：{0}ms", offset);
                    }
                }



            }

            var curSF = saveFilePath;
            if (!String.IsNullOrEmpty(curSF)) {
                // The request is used up even when no bitmap exists; in that case SaveImage
                // returns without writing.
                this.saveFilePath = null;//清除以便控制保存频率为1次
                SaveImage(wtbBmp, curSF);
            }

        }

        private static void SaveImage(WriteableBitmap wtbBmp, string filePath) {
            if (wtbBmp == null)
                return;
            try {
                // Renders the bitmap through a DrawingVisual into a RenderTargetBitmap with the
                // same pixel size and DPI; at 96 DPI the Width and Height used for the draw rect
                // equal the pixel size.
                RenderTargetBitmap rtb = new RenderTargetBitmap(wtbBmp.PixelWidth, wtbBmp.PixelHeight, wtbBmp.DpiX, wtbBmp.DpiY, PixelFormats.Default);
                DrawingVisual dv = new DrawingVisual();
                using (DrawingContext dc = dv.RenderOpen()) {
                    dc.DrawImage(wtbBmp, new Rect(0, 0, wtbBmp.Width, wtbBmp.Height));
                }
                rtb.Render(dv);
                var pngFe = new PngBitmapEncoder();
                pngFe.Frames.Add(BitmapFrame.Create(rtb));

                var directory = System.IO.Path.GetDirectoryName(filePath);
                if (!System.IO.Directory.Exists(directory)) {
                    System.IO.Directory.CreateDirectory(directory);
                }

                // An existing file is left unchanged, and any error during rendering, directory
                // creation or writing is swallowed.
                if (!System.IO.File.Exists(filePath)) {
                    // Save to a disposable variable so that there are no lingering locks on the path descriptor
                    using (FileStream imgPath = System.IO.File.OpenWrite(filePath)) {
                        pngFe.Save(imgPath);
                    }
                }
            } catch (Exception) {
            }
        }


        /// <summary>
        /// 获取当前控件的图片
        /// </summary>
        /// <returns></returns>
        public  Bitmap GetDeviceImageBitmap() {
            var writeableBitmap = source;


            // Returns null when no bitmap exists or when the conversion fails.
            Bitmap bitmap = this.ConvertWriteableBitmapToBitmap(writeableBitmap);

            return bitmap;
        }

        private Bitmap ConvertWriteableBitmapToBitmap(WriteableBitmap writeableBitmap)
        {
            Bitmap bitmap;
            if (writeableBitmap == null)
            {
                bitmap = null;
            }
            else
            {
                try
                {
                    Bitmap bitmap2 = null;
                    using (var memStream = new MemoryStream())
                    {
                        // The lock makes conversions run one at a time.
                        lock (_streamLock)
                        {
                            BitmapEncoder encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(writeableBitmap));
                            try
                            {
                                encoder.Save(memStream);
                                memStream.Position = 0;
                                // A GDI+ Bitmap built from a stream needs that stream for its
                                // whole lifetime, so it is copied into a second Bitmap before the
                                // memory stream is disposed.
                                using (var streamBitmap = new Bitmap(memStream))
                                {
                                    bitmap2 = new Bitmap(streamBitmap);
                                }
                            }
                            catch (Exception ex)
                            {
                                // On an encode or decode error the failure is logged and bitmap2
                                // stays null.
                                LoggerFactory.GetLogger().Error("[摄像头]从设备WriteableBitmap流转换图片出错", ex);
                            }
                        }
                    }

                    bitmap = bitmap2;
                }
                catch (System.Exception ex2)
                {
                    LoggerFactory.GetLogger().Error("[摄像头]从设备获取图片出错", ex2);
                    bitmap = null;
                }
            }
            return bitmap;
        }
	}
}
