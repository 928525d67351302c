/*
 * Shows frames from a named camera and draws each new frame scaled to fit. Devices are kept in a
 * static, case-insensitive map shared by every control, and a per-device user count records how
 * many controls use each one. Start finds or creates the device, starts it if it is stopped,
 * counts this control once and registers it as a source. Stop reverses this and stops the device
 * when the count reaches zero. Loaded and Unloaded call Start and Stop when AllowAutoStart is set;
 * visibility only enables or disables this control's source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using PeltaLin.Camera;

namespace PeltaLin.CameraControl
{
    /// <summary>
    /// Shows the frames of a camera device. Controls with the same DeviceName share one device,
    /// which stops once no control uses it any more.
    /// </summary>
    public class CameraControl : Control
    {
        /// <summary>
        /// Entries are never removed, so a stopped device is found again and restarted by the next
        /// Start.
        /// </summary>
        private static readonly Dictionary<string, BitmapSourceCameraDevice> devices = new Dictionary<string, BitmapSourceCameraDevice>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Controls that have called Start without Stop; a device is stopped when its count drops
        /// to zero.
        /// </summary>
        private static readonly Dictionary<BitmapSourceCameraDevice, int> deviceUsers = new Dictionary<BitmapSourceCameraDevice, int>();

        private BitmapSourceCameraDevice deviceSource;
        /// <summary>
        /// Makes sure this control is counted at most once, so a repeated Start adds nothing and a
        /// Stop without a Start does nothing.
        /// </summary>
        private bool sourceUsed;

        public CameraControl()
        {
            // Each camera type looks up its own default style (Themes/Generic.xaml).
            DefaultStyleKey = GetType();
            AllowAutoStart = true;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsVisibleChanged += OnIsVisibleChanged;
        }

        /// <summary>
        /// When true the camera starts on Loaded and stops on Unloaded.
        /// </summary>
        public bool AllowAutoStart { get; set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// Capture size asked of the device when it starts; empty leaves the device's own size.
        /// </summary>
        public System.Drawing.Size Resolution { get; set; }

        public BitmapSourceCameraDevice DeviceSource
        {
            get { return deviceSource; }
            private set
            {
                // The frame handler moves from the old device to the new one.
                if (deviceSource == value) return;
                if (deviceSource != null) deviceSource.PropertyChanged -= DeviceSource_PropertyChanged;
                deviceSource = value;
                if (deviceSource != null) deviceSource.PropertyChanged += DeviceSource_PropertyChanged;
                OnDeviceSourceChanged();
            }
        }

        /// <summary>
        /// True while there is no device or its last frame is older than 2 seconds.
        /// </summary>
        public bool IsImageExpired
        {
            get { return deviceSource == null || deviceSource.IsImageExpired; }
        }

        public void Start()
        {
            // Without a name nothing is started.
            if (string.IsNullOrEmpty(DeviceName)) return;
            BitmapSourceCameraDevice device;
            // The map is shared by all controls, so lookup and creation happen under one lock.
            lock (devices)
            {
                if (!devices.TryGetValue(DeviceName, out device))
                {
                    device = new BitmapSourceCameraDevice(new CameraDeviceInfo(DeviceName));
                    devices[DeviceName] = device;
                }
            }
            // Switching devices first releases the old one, so its count drops before this control
            // joins the new one.
            if (deviceSource != device) Stop();
            if (!device.IsRunning)
            {
                // Resolution applies only when the device is started, and a running device keeps
                // its size.
                if (!Resolution.IsEmpty) device.Resolution = Resolution;
                device.Start();
            }
            DeviceSource = device;
            if (!sourceUsed)
            {
                sourceUsed = true;
                lock (deviceUsers)
                {
                    int users;
                    deviceUsers.TryGetValue(device, out users);
                    deviceUsers[device] = users + 1;
                }
                device.UseSource(this);
                // A hidden control still counts as a user but starts with its source disabled.
                if (!IsVisible) device.DisableSource(this);
            }
        }

        public void Stop()
        {
            var device = deviceSource;
            if (device == null || !sourceUsed) return;
            sourceUsed = false;
            device.UnuseSource(this);
            int users;
            lock (deviceUsers)
            {
                deviceUsers.TryGetValue(device, out users);
                users--;
                if (users > 0) deviceUsers[device] = users;
                else deviceUsers.Remove(device);
            }
            // Two controls give a count of 2; the first Stop leaves 1 and the device keeps
            // running, and the second removes it and stops the device.
            if (users <= 0) device.Stop();
        }

        /// <summary>
        /// Copy of the current frame, or null when there is none.
        /// </summary>
        public Bitmap TakeSnapshotWithBitmap()
        {
            var device = deviceSource;
            return device != null ? device.GetDeviceImageBitmap() : null;
        }

        protected virtual void OnDeviceSourceChanged()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Draws the frame scaled uniformly and centred, under the template's elements.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var area = new Rect(RenderSize);
            drawingContext.DrawRectangle(Background ?? System.Windows.Media.Brushes.Transparent, null, area);
            var source = deviceSource != null ? deviceSource.Source : null;
            // An empty frame or a zero-sized control draws only the background; this also avoids
            // dividing by a zero pixel size.
            if (source == null || source.PixelWidth == 0 || source.PixelHeight == 0 || area.Width == 0 || area.Height == 0) return;
            // A 640×480 frame in a 400×400 area scales by min(0.625, 0.833) = 0.625, giving
            // 400×300 drawn 50 down from the top.
            double scale = Math.Min(area.Width / source.PixelWidth, area.Height / source.PixelHeight);
            double width = source.PixelWidth * scale;
            double height = source.PixelHeight * scale;
            drawingContext.DrawImage(source, new Rect((area.Width - width) / 2, (area.Height - height) / 2, width, height));
        }

        private void DeviceSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
            {
                // The device may report from another thread, so the redraw is sent to the
                // dispatcher when needed.
                if (Dispatcher.CheckAccess()) InvalidateVisual();
                else Dispatcher.BeginInvoke(new Action(InvalidateVisual));
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (AllowAutoStart) Start();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (AllowAutoStart) Stop();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var device = deviceSource;
            if (device == null || !sourceUsed) return;
            // Visibility changes only switch this control's source on or off; the user count stays
            // the same.
            if (IsVisible) device.EnableSource(this);
            else device.DisableSource(this);
        }
    }
}
