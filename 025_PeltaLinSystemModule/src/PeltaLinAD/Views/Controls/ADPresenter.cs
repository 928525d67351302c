/*
 * Shows an advertisement image for the id in ADId and reports clicks and closes. Setting ADId
 * calls InitAdInfo, which uses a matching unexpired entry from a cache shared by all instances and
 * also starts LoadAdInfo to fetch fresh info through ISystemServices on a background task. Both
 * paths end in LoadImage, which uses a local file under adImages, after downloading a zip pack or
 * the image when needed. UpdateImage then sets Source on the UI thread. The control stays
 * collapsed until DefaultImage or an ad image is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading.Tasks;
using System.IO;
using PeltaLin.UIKit.Util;

namespace PeltaLin.SystemModule.PeltaLinAD.Views.Controls
{
    public class ADPresenter : Control
    {
        /// <summary>
        /// Template parts are optional. When a part is missing, no handler is attached, but a part
        /// with this name that is not a ButtonBase makes the cast in OnApplyTemplate throw.
        /// </summary>
        public const string PART_CLOSEBUTTON = "PART_CLOSEBUTTON";
        public const string PART_CONTENTBUTTON = "PART_CONTENTBUTTON";

        public ADPresenter()
        {
            // Starts hidden so nothing shows until ShowDefaultImage or UpdateImage has an image.
            Visibility = Visibility.Collapsed;
        }

        #region static
        /// <summary>
        /// Static, so every instance reads and writes it, including from background tasks; all
        /// access takes the list's SyncRoot lock. Entries are matched by noticeType, and LoadAdInfo
        /// keeps at most one per id.
        /// </summary>
        private static readonly List<ADInfo> adCaches = new List<ADInfo>();

        /// <summary>
        /// When the key is null, no count is reported for a click.
        /// </summary>
        public static readonly DependencyProperty ClickDataReportKeyProperty =
            DependencyProperty.Register("ClickDataReportKey", typeof(DataReportKey?), typeof(ADPresenter));

        /// <summary>
        /// When the key is null, no count is reported for a close.
        /// </summary>
        public static readonly DependencyProperty CloseDataReportKeyProperty =
            DependencyProperty.Register("CloseDataReportKey", typeof(DataReportKey?), typeof(ADPresenter));

        public DataReportKey? ClickDataReportKey
        {
            get { return (DataReportKey?)GetValue(ClickDataReportKeyProperty); }
            set { SetValue(ClickDataReportKeyProperty, value); }
        }

        public DataReportKey? CloseDataReportKey
        {
            get { return (DataReportKey?)GetValue(CloseDataReportKeyProperty); }
            set { SetValue(CloseDataReportKeyProperty, value); }
        }

        /// <summary>
        /// The image being shown: filled by DefaultImage only while empty, then replaced by
        /// UpdateImage once an ad image file exists.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = Image.SourceProperty.AddOwner(typeof(ADPresenter));

        public static readonly DependencyProperty StretchProperty = Viewbox.StretchProperty.AddOwner(typeof(ADPresenter), new PropertyMetadata(Stretch.Uniform));

        public static readonly DependencyProperty StretchDirectionProperty = Viewbox.StretchDirectionProperty.AddOwner(typeof(ADPresenter));

        /// <summary>
        /// Only decides whether fetched info is added to the cache; cached entries are still read
        /// and stale ones removed when this is false.
        /// </summary>
        public static readonly DependencyProperty EnableCacheProperty =
            DependencyProperty.Register("EnableCache", typeof(bool), typeof(ADPresenter), new PropertyMetadata(true));

        /// <summary>
        /// Each change runs InitAdInfo; ids not greater than zero are ignored.
        /// </summary>
        public static readonly DependencyProperty ADIdProperty =
            DependencyProperty.Register("ADId", typeof(ADIds), typeof(ADPresenter), new PropertyMetadata(ADIds.None, OnADIdChanged));

        /// <summary>
        /// A non-null value is shown only while Source is still empty.
        /// </summary>
        public static readonly DependencyProperty DefaultImageProperty =
            DependencyProperty.Register("DefaultImage", typeof(ImageSource), typeof(ADPresenter), new PropertyMetadata(null, OnDefaultImageChanged));

        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(ADPresenter), new PropertyMetadata(Visibility.Visible));

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }


        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }


        public StretchDirection StretchDirection
        {
            get { return (StretchDirection)GetValue(StretchDirectionProperty); }
            set { SetValue(StretchDirectionProperty, value); }
        }

        public bool EnableCache
        {
            get { return (bool)GetValue(EnableCacheProperty); }
            set { SetValue(EnableCacheProperty, value); }
        }

        public ADIds ADId
        {
            get { return (ADIds)GetValue(ADIdProperty); }
            set { SetValue(ADIdProperty, value); }
        }

        public ImageSource DefaultImage
        {
            get { return (ImageSource)GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }

        /// <summary>
        /// The ad tied to this control; written on the UI thread in InitAdInfo and from a
        /// background task in LoadAdInfo, and read by both click handlers.
        /// </summary>
        private ADInfo info;
        /// <summary>
        /// Set by the close button so later image loads keep the control hidden; InitAdInfo clears
        /// it.
        /// </summary>
        private bool closed;
        private ButtonBase closeButton;
        private ButtonBase contentButton;

        public override void OnApplyTemplate()
        {
            closeButton = (ButtonBase)Template.FindName(PART_CLOSEBUTTON, this);
            if (closeButton != null)
            {
                // Lets CloseButtonVisibility drive the close button's visibility after the
                // template is applied.
                BindingOperations.SetBinding(
                    closeButton,
                    Button.VisibilityProperty,
                    new System.Windows.Data.Binding
                    {
                        Source = this,
                        Path = new System.Windows.PropertyPath(CloseButtonVisibilityProperty)
                    });

                closeButton.Click += CloseButton_Click;
            }

            contentButton = (ButtonBase)Template.FindName(PART_CONTENTBUTTON, this);
            if (contentButton != null)
            {
                contentButton.Click += ContentButton_Click;
            }
        }

        void ContentButton_Click(object sender, RoutedEventArgs e)
        {
            // The count is added to the reporter inside the using block, before it is disposed.
            using (var reporter = new MultipleDataReportCounter())
            {
                if (ClickDataReportKey.HasValue)
                    reporter.AddReportCount(ClickDataReportKey.Value, 1);

                if (info != null)
                {
                    // The uid is copied to a local so the background call uses the ad clicked,
                    // even if info is replaced before the task runs.
                    var aid = info.advertisingUid;
                    Task.Factory.StartNew(() =>
                    {
                        var service = InstanceFactory.Current.GetInstance<ISystemServices>();
                        service.ADOpen(aid);
                    });
                }
                // With no info there is no page, so the click only reports. Otherwise the page
                // opens in a web view window without owner; GetValueOrDefault gives a zero handle
                // when this control has no window.
                H5Page page = info?.GetH5Page();
                if (page != null)
                {
                    H5PageWebPack webpack = new H5PageWebPack(page);
                    IntPtr windowHandle = this.GetWindowHandle().GetValueOrDefault();
                    PeltaLinWindowStartupLocation startLocation = page.GetPeltaLinWindowStartupLocation();
                    WebPageInfo webPageInfo = webpack.GetWebPageInfo();
                    WebViewWindow.OpenBrowserWithoutOwner(webPageInfo, windowHandle, startLocation);
                }
            }
        }

        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            using (var reporter = new MultipleDataReportCounter())
            {
                if (CloseDataReportKey.HasValue)
                    reporter.AddReportCount(CloseDataReportKey.Value, 1);

                // Set before hiding so an image that finishes loading later does not make the
                // control visible again.
                closed = true;
                Visibility = Visibility.Collapsed;

                if (info != null)
                {
                    var aid = info.advertisingUid;
                    Task.Factory.StartNew(() =>
                    {
                        var service = InstanceFactory.Current.GetInstance<ISystemServices>();
                        service.ADHide(aid);
                    });
                }
            }
        }

        private static void OnDefaultImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value is ignored, so clearing DefaultImage leaves the current Source in
            // place.
            if (e.NewValue == null)
                return;
            var s = d as ADPresenter;
            if (s != null)
            {
                var v = e.NewValue as ImageSource;
                s.ShowDefaultImage(v);
            }
        }

        private void ShowDefaultImage(ImageSource source)
        {
            // Never overwrites an ad image already shown.
            if (this.Source == null)
            {
                this.Source = source;
                this.Visibility = Visibility.Visible;
            }
        }

        private static void OnADIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as ADPresenter;
            if (s != null)
            {
                s.InitAdInfo((ADIds)e.NewValue);
            }
        }

        private void InitAdInfo(ADIds id)
        {
            if (id <= 0) return;
            // A close hides only the banner it was made on; a new id may show again.
            closed = false;
            ADInfo ai = null;
            // Expired entries are removed here, so only a live cached ad is shown at once.
            lock (((ICollection)adCaches).SyncRoot)
            {
                ai = adCaches.FirstOrDefault(o => o.noticeType == (int)id);
                if (ai != null)
                {
                    if (ai.IsExpired())
                    {
                        adCaches.Remove(ai);
                        ai = null;
                    }
                }
            }

            // Runs on every id change, even on a cache hit, and is not awaited. A cached ad
            // therefore shows at once while fresh info may still replace the image.
            LoadAdInfo(id);

            if (ai != null)
            {
                info = ai;
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    LoadImage(info);
                });
            }
        }

        private Task LoadAdInfo(ADIds id)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var service = InstanceFactory.Current.GetInstance<ISystemServices>();
                var info = service.GetADInfo((int)id);
                if (info != null)
                {
                    this.info = info;
                    // EnableCache is a dependency property and can only be read on the UI thread,
                    // so the cache update is marshalled there.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (EnableCache)
                        {
                            lock (((ICollection)adCaches).SyncRoot)
                            {
                                // Removing before adding keeps one entry per noticeType; for
                                // example, two fetches for the same id leave only the newer info.
                                adCaches.RemoveAll(o => o.noticeType == (int)id);
                                adCaches.Add(info);
                            }
                        }
                    });

                    // Runs on the background task after the cache update has finished on the UI
                    // thread.
                    this.LoadImage(this.info);
                }
                else
                {
                    // When the service returns nothing, the cached entry is dropped so a later
                    // InitAdInfo does not show a stale ad; the image already shown is left as is.
                    lock (((ICollection)adCaches).SyncRoot)
                    {
                        adCaches.RemoveAll(o => o.noticeType == (int)id);
                    }
                }
            });
        }

        private void LoadImage(ADInfo info)
        {
            var page = info.GetH5Page();
            var localFilename = info.GetLocalImageFilename();
            // For example, a local name "a.png" gives ApplicationPath\adImages\a.png.
            var filePath = Path.Combine(PosClientContext.ApplicationPath, "adImages", localFilename);

            H5PageWebPack webpack = new H5PageWebPack(page);
            // A zip pack that is not yet on disk is queued first and the image check is deferred
            // to its callback; otherwise the file is checked now.
            if (page != null && page.ZipFile && !webpack.ExistLocalPack())
            {
                WebPackManager.AddToWebPackDownloadQueue(webpack, (s) =>
                {
                    LoggerFactory.GetLogger().Debug("H5弹窗通知下载ZIP包完成！");
                    if (File.Exists(filePath))
                    {
                        // The callback may run off the UI thread; UpdateImage marshals to the
                        // dispatcher itself.
                        this.UpdateImage(filePath);
                    }
                    else
                    {
                        DownloadImage(info, filePath);
                    }
                });
            }
            else
            {
                if (File.Exists(filePath))
                {
                    this.UpdateImage(filePath);
                }
                else
                {
                    DownloadImage(info, filePath);
                }
            }
        }

        private void DownloadImage(ADInfo info, string filePath)
        {
            var dir = Path.GetDirectoryName(filePath);
            // The adImages folder may not exist on first use.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            var url = info.GetRemoteImageUrl();
            var downloadService = ObjectsContainer.GetObject<IDownloadServices>(false);
            // The progress callback is ignored.
            downloadService.DownloadFile(url, Path.GetFileName(filePath), filePath, step =>
            {
            });

            // The image is shown only if the file exists when DownloadFile returns; otherwise
            // nothing is updated here.
            if (System.IO.File.Exists(filePath))
            {
                this.UpdateImage(filePath);
            }
        }

        private void UpdateImage(string filePath)
        {
            // Called from background tasks, so the dependency properties are set through Invoke,
            // which waits until the UI thread has run it.
            this.Dispatcher.Invoke(() =>
                {
                    this.Source = CommonResourceManager.Current.GetImageSourceFormDrive(filePath);
                    if (!closed)
                        this.Visibility = Visibility.Visible;
                });
        }
        #endregion
    }
}
