/*
 * Drives a discount-code label preview: it loads the qualifying label templates from the
 * repository, lets the user pick one, and renders a preview image of the current print item on a
 * thread-pool thread. Changes to the item or the selected template restart a 160 ms
 * DispatcherTimer, so a burst of changes produces a single render, and a version counter drops
 * results from renders that were superseded. Rendered images go into a per-template cache with a
 * 5-minute idle expiry and a 50-entry cap. Whenever a new item is set, a background preheat pass
 * fills that cache for the other templates, and the render and the preheat share one QR payload
 * built per item. The chosen template UID is written to system settings when the preview closes,
 * and the second class wraps one template record, parsing its millimetre size from spec text for
 * display and layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    /// <summary>
    /// Should be constructed on the UI thread: a DispatcherTimer created without an explicit
    /// dispatcher ticks on the creating thread's dispatcher. The constructor also reads the
    /// repositories right away through LoadPreviewTemplates.
    /// </summary>
    public class DiscountCodePreviewViewModel : Bindable, IDisposable
    {
        /// <summary>
        /// Debounce timer: each schedule call restarts it, so only the last change within the
        /// interval triggers RefreshPreviewTemplateImage.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer previewRefreshTimer;
        /// <summary>
        /// Incremented once per render request. A result is applied only if the version it captured
        /// still equals this field, so a slow earlier render cannot overwrite a newer one.
        /// </summary>
        private int previewRenderVersion;
        /// <summary>
        /// Bumped by SetPreviewItem and Dispose. A running preheat loop compares it with the value
        /// it captured and stops once they differ.
        /// </summary>
        private int previewPreheatVersion;
        private readonly Action closePreviewAction;
        private bool disposed;
        /// <summary>
        /// QR payload built once per preview item and reused by the main render and the preheat.
        /// SetPreviewItem empties it so the next request rebuilds it for the new item.
        /// </summary>
        private string previewSessionQrPayload;
        private const int PreviewRefreshDebounceMilliseconds = 160;
        private const int PreviewCacheCapacity = 50;
        private static readonly TimeSpan PreviewCacheExpireWindow = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Keyed by template UID text only, because the whole cache is cleared whenever the item
        /// changes, so every entry belongs to the current item. The UI thread and the preheat
        /// thread both use it, so access goes through lock(previewCache).
        /// </summary>
        private readonly Dictionary<string, PreviewCacheItem> previewCache = new Dictionary<string, PreviewCacheItem>();
        private ImageSource previewTemplateImage;
        /// <summary>
        /// Payload that came with the last accepted render result. PreviewQrPayload falls back to
        /// fixed sample text when this is blank.
        /// </summary>
        private string previewQrPayload;
        private DiscountCodePrintItemViewModel previewItem;
        private string selectedPreviewTemplateUid;
        private bool isPreviewRenderFailed;

        /// <summary>
        /// 构造预览视图模型。
        /// </summary>
        /// <param name="closePreviewAction">关闭预览时的回调。</param>
        public DiscountCodePreviewViewModel(Action closePreviewAction)
        {
            this.closePreviewAction = closePreviewAction;
            this.PreviewTemplateSource = new ObservableCollection<DiscountCodeTemplateOptionViewModel>();
            this.previewRefreshTimer = new System.Windows.Threading.DispatcherTimer();
            this.previewRefreshTimer.Interval = TimeSpan.FromMilliseconds(PreviewRefreshDebounceMilliseconds);
            this.previewRefreshTimer.Tick += OnPreviewRefreshTimerTick;
            // Runs last because it sets SelectedPreviewTemplateUid, whose setter schedules a
            // render through the timer, so the timer and its Tick handler must already exist.
            this.LoadPreviewTemplates();
        }

        /// <summary>
        /// 关闭预览命令。
        /// </summary>
        public IViewCommand ClosePreviewCommand
        {
            get
            {
                // A new command is built on every get. It saves the selection before invoking the
                // close callback, and SaveSelectedTemplateUid skips a blank UID.
                return new ActionCommand(delegate(object obj)
                {
                    SaveSelectedTemplateUid(this.SelectedPreviewTemplateUid);
                    this.closePreviewAction?.Invoke();
                });
            }
        }

        /// <summary>
        /// 切换预览模板命令。
        /// </summary>
        public IViewCommand SelectPreviewTemplateCommand
        {
            get
            {
                return new ActionCommand(delegate(object obj)
                {
                    // The command parameter is the clicked option. Any other object is ignored,
                    // and reselecting the current UID is a no-op in the setter.
                    DiscountCodeTemplateOptionViewModel templateOption = obj as DiscountCodeTemplateOptionViewModel;
                    if (templateOption == null)
                    {
                        return;
                    }

                    this.SelectedPreviewTemplateUid = templateOption.TemplateUid;
                    LoggerFactory.GetLogger().Info(string.Format("折扣码预览切换模板，模板UID：{0}", templateOption.TemplateUid));
                });
            }
        }

        /// <summary>
        /// 可选预览模板列表。
        /// </summary>
        public ObservableCollection<DiscountCodeTemplateOptionViewModel> PreviewTemplateSource { get; private set; }

        /// <summary>
        /// 预览模板图片。
        /// </summary>
        public System.Windows.Media.ImageSource PreviewTemplateImage
        {
            get
            {
                return this.previewTemplateImage;
            }
            private set
            {
                // Besides the image itself, the visibility flags and the layout texts depend on
                // it, because GetPreviewPaperDisplaySize falls back to the image dimensions when
                // the template has no size.
                this.previewTemplateImage = value;
                this.RaiseNotifyPropertyChanged("PreviewTemplateImage");
                this.RaiseNotifyPropertyChanged("IsPreviewTemplateImageVisible");
                this.RaiseNotifyPropertyChanged("IsNoPreviewTemplateVisible");
                this.RaiseNotifyPropertyChanged("IsPreviewStageMessageVisible");
                this.RaisePreviewTemplateLayoutChanged();
            }
        }

        /// <summary>
        /// 预览二维码载荷。
        /// </summary>
        public string PreviewQrPayload
        {
            get
            {
                // Returns the fixed sample text both when no item is set and when the applied
                // payload is blank, for example after QR building threw or when no template was
                // valid.
                return this.PreviewItem == null
                    ? "DQ1|T=...|..."
                    : (string.IsNullOrWhiteSpace(this.previewQrPayload) ? "DQ1|T=...|..." : this.previewQrPayload);
            }
        }

        /// <summary>
        /// 预览商品。
        /// </summary>
        public DiscountCodePrintItemViewModel PreviewItem
        {
            get
            {
                return this.previewItem;
            }
            private set
            {
                // Every derived display property reads PreviewItem, so all of them are notified
                // here.
                this.previewItem = value;
                this.RaiseNotifyPropertyChanged("PreviewItem");
                this.RaiseNotifyPropertyChanged("PreviewProductName");
                this.RaiseNotifyPropertyChanged("PreviewBarcode");
                this.RaiseNotifyPropertyChanged("PreviewOriginPrice");
                this.RaiseNotifyPropertyChanged("PreviewSpecialPrice");
                this.RaiseNotifyPropertyChanged("PreviewDiscount");
                this.RaiseNotifyPropertyChanged("PreviewQuantity");
                this.RaiseNotifyPropertyChanged("PreviewSubtotal");
                this.RaiseNotifyPropertyChanged("PreviewQrPayload");
                // Only schedules the render, so an item change and a template change made close
                // together collapse into one render.
                this.ScheduleRefreshPreviewTemplateImage();
            }
        }

        /// <summary>
        /// 预览商品名称。
        /// </summary>
        public string PreviewProductName
        {
            get
            {
                // With no item, each Preview* display property returns a localized label or a zero
                // text.
                return this.PreviewItem == null ? LocalizeExtensions.Localize("商品名称") : this.PreviewItem.ProductName;
            }
        }

        /// <summary>
        /// 预览商品条码。
        /// </summary>
        public string PreviewBarcode
        {
            get
            {
                return this.PreviewItem == null ? LocalizeExtensions.Localize("商品条码") : this.PreviewItem.Barcode;
            }
        }

        /// <summary>
        /// 预览原价。
        /// </summary>
        public string PreviewOriginPrice
        {
            get
            {
                return this.PreviewItem == null ? "0.00" : this.PreviewItem.OriginPrice.ToString("0.00");
            }
        }

        /// <summary>
        /// 预览特价。
        /// </summary>
        public string PreviewSpecialPrice
        {
            get
            {
                return this.PreviewItem == null ? "0.00" : this.PreviewItem.SpecialPrice.ToString("0.00");
            }
        }

        /// <summary>
        /// 预览折扣文本。
        /// </summary>
        public string PreviewDiscount
        {
            get
            {
                return this.PreviewItem == null ? LocalizeExtensions.Localize("0折") : this.PreviewItem.DiscountText;
            }
        }

        /// <summary>
        /// 预览数量。
        /// </summary>
        public string PreviewQuantity
        {
            get
            {
                // The "0.###" format keeps up to three decimals without trailing zeros: 2 gives
                // "2", 1.5 gives "1.5", 0.1234 gives "0.123".
                return this.PreviewItem == null ? "0" : this.PreviewItem.ProductQuantity.ToString("0.###");
            }
        }

        /// <summary>
        /// 预览小计。
        /// </summary>
        public string PreviewSubtotal
        {
            get
            {
                return this.PreviewItem == null ? "0.00" : this.PreviewItem.SpecialSubtotal.ToString("0.00");
            }
        }

        /// <summary>
        /// 当前选中的预览模板UID。
        /// </summary>
        public string SelectedPreviewTemplateUid
        {
            get
            {
                return this.selectedPreviewTemplateUid;
            }
            set
            {
                // Equal values return early, so reselecting the current template neither clears
                // the image nor re-renders.
                if (this.selectedPreviewTemplateUid == value)
                {
                    return;
                }

                this.selectedPreviewTemplateUid = value;
                // Keeps each option's IsSelectedTemplate in step with the new UID.
                foreach (DiscountCodeTemplateOptionViewModel item in this.PreviewTemplateSource)
                {
                    item.RefreshSelectedState(this.SelectedPreviewTemplateUid);
                }

                // The failure flag and the image are cleared before the new render is scheduled,
                // so the stage message shows the in-progress text instead of the previous
                // template's image or error.
                this.IsPreviewRenderFailed = false;
                this.PreviewTemplateImage = null;
                this.ScheduleRefreshPreviewTemplateImage();
                this.RaiseNotifyPropertyChanged("SelectedPreviewTemplateUid");
                this.RaisePreviewTemplateLayoutChanged();
            }
        }

        /// <summary>
        /// 是否显示预览图片。
        /// </summary>
        public bool IsPreviewTemplateImageVisible
        {
            get
            {
                return this.PreviewTemplateImage != null;
            }
        }

        /// <summary>
        /// 是否渲染失败。
        /// </summary>
        public bool IsPreviewRenderFailed
        {
            get
            {
                return this.isPreviewRenderFailed;
            }
            private set
            {
                if (this.isPreviewRenderFailed == value)
                {
                    return;
                }

                this.isPreviewRenderFailed = value;
                this.RaiseNotifyPropertyChanged("IsPreviewRenderFailed");
                this.RaiseNotifyPropertyChanged("IsPreviewStageMessageVisible");
                this.RaiseNotifyPropertyChanged("PreviewStageMessage");
            }
        }

        /// <summary>
        /// 是否无可用模板。
        /// </summary>
        public bool IsNoPreviewTemplateVisible
        {
            get
            {
                // Computed live from the collection, but only LoadPreviewTemplates and the
                // PreviewTemplateImage setter raise its change notification.
                return this.PreviewTemplateSource.Count == 0;
            }
        }

        /// <summary>
        /// 是否显示预览阶段提示文案。
        /// </summary>
        public bool IsPreviewStageMessageVisible
        {
            get
            {
                return this.PreviewTemplateImage == null;
            }
        }

        /// <summary>
        /// 预览阶段提示文案。
        /// </summary>
        public string PreviewStageMessage
        {
            get
            {
                // Priority order: no templates first, then a failed render, otherwise the
                // in-progress text.
                if (this.IsNoPreviewTemplateVisible)
                {
                    return LocalizeExtensions.Localize("暂无可用折扣码标签模板");
                }

                if (this.IsPreviewRenderFailed)
                {
                    return LocalizeExtensions.Localize("模板预览生成失败，请检查模板内容");
                }

                return LocalizeExtensions.Localize("正在生成预览，请稍候…");
            }
        }

        /// <summary>
        /// 当前选中模板选项。
        /// </summary>
        public DiscountCodeTemplateOptionViewModel SelectedPreviewTemplate
        {
            get
            {
                // Linear search on each get. It returns null when the UID is empty or matches no
                // option.
                return this.PreviewTemplateSource.FirstOrDefault(delegate(DiscountCodeTemplateOptionViewModel o)
                {
                    return o.TemplateUid == this.SelectedPreviewTemplateUid;
                });
            }
        }

        /// <summary>
        /// 当前选中模板宽度文本。
        /// </summary>
        public string PreviewTemplateWidthText
        {
            get
            {
                DiscountCodeTemplateOptionViewModel currentTemplate = this.SelectedPreviewTemplate;
                if (currentTemplate == null || currentTemplate.TemplateWidthMm <= 0)
                {
                    return string.Empty;
                }

                // The "0.##" format gives 58 → "58mm" and 40.5 → "40.5mm". A non-positive size
                // yields an empty string.
                return string.Format("{0:0.##}mm", currentTemplate.TemplateWidthMm);
            }
        }

        /// <summary>
        /// 当前选中模板高度文本。
        /// </summary>
        public string PreviewTemplateHeightText
        {
            get
            {
                DiscountCodeTemplateOptionViewModel currentTemplate = this.SelectedPreviewTemplate;
                if (currentTemplate == null || currentTemplate.TemplateHeightMm <= 0)
                {
                    return string.Empty;
                }

                return string.Format("{0:0.##}mm", currentTemplate.TemplateHeightMm);
            }
        }

        /// <summary>
        /// 当前选中模板尺寸文本。
        /// </summary>
        public string PreviewTemplateSizeText
        {
            get
            {
                DiscountCodeTemplateOptionViewModel currentTemplate = this.SelectedPreviewTemplate;
                if (currentTemplate == null)
                {
                    return LocalizeExtensions.Localize("模板尺寸：-");
                }

                return string.Format(LocalizeExtensions.Localize("模板尺寸：{0}"), currentTemplate.TemplateSizeDisplay);
            }
        }

        /// <summary>
        /// 预览纸张显示宽度。
        /// </summary>
        public double PreviewPaperDisplayWidth
        {
            get
            {
                return this.GetPreviewPaperDisplaySize().Width;
            }
        }

        /// <summary>
        /// 预览纸张显示高度。
        /// </summary>
        public double PreviewPaperDisplayHeight
        {
            get
            {
                return this.GetPreviewPaperDisplaySize().Height;
            }
        }

        /// <summary>
        /// 预览缩放比例文本。
        /// </summary>
        public string PreviewScaleText
        {
            get
            {
                DiscountCodeTemplateOptionViewModel currentTemplate = this.SelectedPreviewTemplate;
                if (currentTemplate == null || currentTemplate.TemplateWidthMm <= 0 || currentTemplate.TemplateHeightMm <= 0)
                {
                    return LocalizeExtensions.Localize("缩放：--");
                }

                // The scale is display units per millimetre. For a 60×40 mm template the paper
                // size is 520×347, so widthScale = 8.667 and heightScale = 8.675. Rounding makes
                // the two differ, and the smaller one gives "8.67x".
                Size paperDisplaySize = this.GetPreviewPaperDisplaySize();
                double widthScale = paperDisplaySize.Width / currentTemplate.TemplateWidthMm;
                double heightScale = paperDisplaySize.Height / currentTemplate.TemplateHeightMm;
                double scale = Math.Min(widthScale, heightScale);
                // Guards the division results before formatting, falling back to the same "--"
                // text as a missing size.
                if (double.IsNaN(scale) || double.IsInfinity(scale) || scale <= 0)
                {
                    return LocalizeExtensions.Localize("缩放：--");
                }

                return string.Format(LocalizeExtensions.Localize("缩放：{0:0.##}x"), scale);
            }
        }

        /// <summary>
        /// 设置当前预览商品。
        /// </summary>
        /// <param name="item">当前第一条折扣码打印明细。</param>
        public void SetPreviewItem(DiscountCodePrintItemViewModel item)
        {
            // Order matters. The preheat version is bumped first so a preheat still running for
            // the old item stops at its next check. The QR payload and cache are then reset, and
            // only then does the new item schedule a render and start its own preheat.
            Interlocked.Increment(ref this.previewPreheatVersion);
            this.previewSessionQrPayload = string.Empty;
            this.ClearPreviewCache();
            this.PreviewItem = item;
            if (item != null)
            {
                this.StartPreheatTemplates(item);
            }
        }

        /// <summary>
        /// 当前是否存在可打印模板。
        /// </summary>
        public bool HasPreviewTemplate()
        {
            return this.PreviewTemplateSource.Count > 0;
        }

        /// <summary>
        /// 获取当前选中模板UID。
        /// </summary>
        public bool TryGetSelectedTemplateUid(out long templateUid)
        {
            templateUid = 0;
            // Succeeds only for text that parses as a positive long, so an empty UID, "0", or
            // non-numeric text all return false with templateUid = 0.
            return !string.IsNullOrWhiteSpace(this.SelectedPreviewTemplateUid)
                   && long.TryParse(this.SelectedPreviewTemplateUid, out templateUid)
                   && templateUid > 0;
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // The disposed flag is set first: timer ticks, queued BeginInvoke callbacks,
            // ApplyPreviewRenderResult and preheat loops all check it and bail out. The version
            // bump stops a running preheat as well.
            this.disposed = true;
            Interlocked.Increment(ref this.previewPreheatVersion);
            if (this.previewRefreshTimer != null)
            {
                this.previewRefreshTimer.Stop();
                this.previewRefreshTimer.Tick -= this.OnPreviewRefreshTimerTick;
            }

            this.ClearPreviewCache();
            this.PreviewTemplateImage = null;
        }

        /// <summary>
        /// Stop followed by Start restarts the interval. Changes at 0 ms and 100 ms therefore
        /// produce one render at about 260 ms.
        /// </summary>
        private void ScheduleRefreshPreviewTemplateImage()
        {
            if (this.disposed)
            {
                return;
            }

            this.previewRefreshTimer.Stop();
            this.previewRefreshTimer.Start();
        }

        private void OnPreviewRefreshTimerTick(object sender, EventArgs e)
        {
            // A DispatcherTimer repeats until stopped, so it is stopped first to fire once per
            // schedule.
            this.previewRefreshTimer.Stop();
            this.RefreshPreviewTemplateImage();
        }

        private void RefreshPreviewTemplateImage()
        {
            if (this.disposed)
            {
                return;
            }

            // The version is taken before the early exits, so even an "empty" result supersedes
            // any render still in flight.
            int requestVersion = Interlocked.Increment(ref this.previewRenderVersion);
            DiscountCodePrintItemViewModel currentPreviewItem = this.PreviewItem;
            // With no item or no valid template, the image is cleared without setting the failure
            // flag.
            if (currentPreviewItem == null)
            {
                this.ApplyPreviewRenderResult(requestVersion, string.Empty, null, false, false);
                return;
            }

            if (!this.TryGetSelectedTemplateUid(out long templateUid))
            {
                this.ApplyPreviewRenderResult(requestVersion, string.Empty, null, false, false);
                return;
            }

            string qrPayload = string.Empty;
            // A QR failure is only logged, and the render continues with an empty payload.
            try
            {
                qrPayload = this.GetPreviewSessionQrPayload(currentPreviewItem);
            }
            catch (Exception qrEx)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("折扣码标签模板预览二维码生成失败，模板UID：{0}", templateUid), qrEx);
            }

            // A cache hit is applied at once on the UI thread without queuing work.
            string cacheKey = BuildPreviewCacheKey(templateUid);
            ImageSource cachedImage;
            if (this.TryGetPreviewCache(cacheKey, out cachedImage))
            {
                this.ApplyPreviewRenderResult(requestVersion, qrPayload, cachedImage, cachedImage == null, false);
                return;
            }

            // The captured locals (item, UID, payload, version) keep the work item independent of
            // later changes to this view model's fields.
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                ImageSource image = null;
                Exception renderException = null;
                bool isRenderFailed = false;
                try
                {
                    image = DiscountCodePrePackagePrintBuilder.BuildPreviewImage(currentPreviewItem, templateUid, qrPayload);
                    isRenderFailed = image == null;
                }
                catch (Exception ex)
                {
                    renderException = ex;
                    isRenderFailed = true;
                }

                // Results are marshalled back through PeltalinApplication.BeginInvoke. The
                // disposed and version checks are repeated because a newer request or Dispose may
                // have happened during rendering, and stale results are neither cached nor
                // applied.
                PeltalinApplication.BeginInvoke(new Action(delegate
                {
                    if (this.disposed || requestVersion != this.previewRenderVersion)
                    {
                        return;
                    }

                    // Only successful images are cached, so a failed or null render is attempted
                    // again on the next request.
                    if (image != null && renderException == null)
                    {
                        this.SavePreviewCache(cacheKey, image);
                    }

                    this.ApplyPreviewRenderResult(requestVersion, qrPayload, image, isRenderFailed, renderException != null);
                    if (renderException != null)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(
                            string.Format("折扣码标签模板预览渲染失败，模板UID：{0}", templateUid),
                            renderException);
                    }
                }));
            });
        }

        private void ApplyPreviewRenderResult(int requestVersion, string qrPayload, ImageSource image, bool isRenderFailed, bool hasException)
        {
            // Also filters synchronous callers, since a newer request may already have incremented
            // the version.
            if (this.disposed || requestVersion != this.previewRenderVersion)
            {
                return;
            }

            this.previewQrPayload = qrPayload ?? string.Empty;
            this.RaiseNotifyPropertyChanged("PreviewQrPayload");
            // Failure is reported either for an exception or for a null image from the builder.
            // Setting the image last raises the visibility and layout notifications with the new
            // state.
            this.IsPreviewRenderFailed = hasException ? true : isRenderFailed;

            this.PreviewTemplateImage = image;
        }

        /// <summary>
        /// LastAccessTime is refreshed on each hit and drives both the 5-minute expiry and
        /// least-recently-accessed eviction.
        /// </summary>
        private class PreviewCacheItem
        {
            public System.Windows.Media.ImageSource Image
            {
                get;
                set;
            }

            public DateTime LastAccessTime
            {
                get;
                set;
            }
        }

        /// <summary>
        /// A non-positive UID gives an empty key, which both TryGetPreviewCache and
        /// SavePreviewCache treat as uncacheable. Otherwise 1024 becomes "1024", formatted with the
        /// invariant culture.
        /// </summary>
        private static string BuildPreviewCacheKey(long templateUid)
        {
            if (templateUid <= 0)
            {
                return string.Empty;
            }

            return templateUid.ToString(CultureInfo.InvariantCulture);
        }

        private bool TryGetPreviewCache(string cacheKey, out ImageSource image)
        {
            image = null;
            if (string.IsNullOrWhiteSpace(cacheKey))
            {
                return false;
            }

            lock (this.previewCache)
            {
                PreviewCacheItem cacheItem;
                if (!this.previewCache.TryGetValue(cacheKey, out cacheItem))
                {
                    return false;
                }

                // Expiry counts from the last access, not from creation. An entry untouched for
                // more than five minutes is removed on lookup and reported as a miss.
                if (DateTime.Now - cacheItem.LastAccessTime > PreviewCacheExpireWindow)
                {
                    this.previewCache.Remove(cacheKey);
                    return false;
                }

                cacheItem.LastAccessTime = DateTime.Now;
                image = cacheItem.Image;
                return true;
            }
        }

        private void SavePreviewCache(string cacheKey, ImageSource image)
        {
            if (string.IsNullOrWhiteSpace(cacheKey) || image == null)
            {
                return;
            }

            lock (this.previewCache)
            {
                // Overwrites any existing entry for the same template with a fresh access time.
                this.previewCache[cacheKey] = new PreviewCacheItem
                {
                    Image = image,
                    LastAccessTime = DateTime.Now
                };
                // Runs inside this lock. TrimPreviewCache and RemoveExpiredPreviewCache take no
                // lock themselves, so they must only be called while it is held.
                this.TrimPreviewCache();
            }
        }

        private void TrimPreviewCache()
        {
            this.RemoveExpiredPreviewCache();
            // Expired entries go first, then the least recently accessed ones until at most 50
            // remain. Each pass sorts the whole dictionary, and the blank-key check ends the loop
            // if nothing was found.
            while (this.previewCache.Count > PreviewCacheCapacity)
            {
                KeyValuePair<string, PreviewCacheItem> oldest = this.previewCache
                    .OrderBy(delegate(KeyValuePair<string, PreviewCacheItem> o) { return o.Value.LastAccessTime; })
                    .FirstOrDefault();
                if (string.IsNullOrWhiteSpace(oldest.Key))
                {
                    break;
                }

                this.previewCache.Remove(oldest.Key);
            }
        }

        private void RemoveExpiredPreviewCache()
        {
            DateTime now = DateTime.Now;
            // ToList materializes the keys before removal, because removing from a Dictionary
            // while enumerating it throws.
            foreach (string expireKey in this.previewCache
                .Where(delegate(KeyValuePair<string, PreviewCacheItem> o) { return now - o.Value.LastAccessTime > PreviewCacheExpireWindow; })
                .Select(delegate(KeyValuePair<string, PreviewCacheItem> o) { return o.Key; })
                .ToList())
            {
                this.previewCache.Remove(expireKey);
            }
        }

        private void ClearPreviewCache()
        {
            lock (this.previewCache)
            {
                this.previewCache.Clear();
            }
        }

        /// <summary>
        /// The version and the UID list are captured on the calling thread, since they read the
        /// selection and the UI-bound template collection. The selected template is left out
        /// because the debounced render covers it.
        /// </summary>
        private void StartPreheatTemplates(DiscountCodePrintItemViewModel item)
        {
            if (item == null || this.disposed)
            {
                return;
            }

            int preheatVersion = this.previewPreheatVersion;
            List<long> preheatTemplateUids = this.BuildPreheatTemplateUidList();
            if (preheatTemplateUids.Count == 0)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                foreach (long templateUid in preheatTemplateUids)
                {
                    // Checked before each template, so a new item or Dispose ends the loop between
                    // builds.
                    if (this.disposed || preheatVersion != this.previewPreheatVersion)
                    {
                        return;
                    }

                    string cacheKey = BuildPreviewCacheKey(templateUid);
                    ImageSource cachedImage;
                    // Skips templates already cached, for example one the main render finished
                    // first. The lookup also refreshes the entry's access time.
                    if (this.TryGetPreviewCache(cacheKey, out cachedImage))
                    {
                        continue;
                    }

                    try
                    {
                        // Uses the shared session payload so preheated images carry the same QR as
                        // the main render. Exceptions are logged and the loop moves on to the next
                        // template.
                        string qrPayload = this.GetPreviewSessionQrPayload(item);
                        ImageSource image = DiscountCodePrePackagePrintBuilder.BuildPreviewImage(item, templateUid, qrPayload);
                        if (image == null)
                        {
                            continue;
                        }

                        // Rechecked after the build, because the build takes time and the item may
                        // have changed in the meantime.
                        if (this.disposed || preheatVersion != this.previewPreheatVersion)
                        {
                            return;
                        }

                        this.SavePreviewCache(cacheKey, image);
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(
                            string.Format("折扣码预览预热失败，模板UID：{0}", templateUid),
                            ex);
                    }
                }
            });
        }

        /// <summary>
        /// Collects positive parsed UIDs in list order, skipping the selected one and duplicates.
        /// For options "5", "7", "5", "x" with "7" selected, the result is [5].
        /// </summary>
        private List<long> BuildPreheatTemplateUidList()
        {
            List<long> templateUids = new List<long>();
            long currentTemplateUid = 0;
            bool hasCurrentTemplateUid = long.TryParse(this.SelectedPreviewTemplateUid, out currentTemplateUid) && currentTemplateUid > 0;
            foreach (DiscountCodeTemplateOptionViewModel item in this.PreviewTemplateSource)
            {
                long templateUid;
                if (item == null
                    || string.IsNullOrWhiteSpace(item.TemplateUid)
                    || !long.TryParse(item.TemplateUid, out templateUid)
                    || templateUid <= 0)
                {
                    continue;
                }

                if (hasCurrentTemplateUid && templateUid == currentTemplateUid)
                {
                    continue;
                }

                if (!templateUids.Contains(templateUid))
                {
                    templateUids.Add(templateUid);
                }
            }

            return templateUids;
        }

        private string GetPreviewSessionQrPayload(DiscountCodePrintItemViewModel item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            // Whichever caller comes first after SetPreviewItem builds the payload. Later calls
            // return the stored value until it is reset.
            if (!string.IsNullOrWhiteSpace(this.previewSessionQrPayload))
            {
                return this.previewSessionQrPayload;
            }

            this.previewSessionQrPayload = DiscountCodeQrPayloadBuilder.Build(item);
            return this.previewSessionQrPayload;
        }

        private void LoadPreviewTemplates()
        {
            // Clearing first keeps the method from appending duplicates if it runs again.
            this.PreviewTemplateSource.Clear();
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // Reads the saved template UID, passing "0" as the default value.
            string selectedTemplateUid = systemSettingRepository.GetValue(SystemSettingKey.DiscountCodePrintTemplate, "0");
            // Keeps templates whose labelType is 9 and whose templateJson is not blank.
            IEnumerable<LabelPrintingTemplate> templates = ObjectsContainer
                .GetObject<ILabelPrintingTemplateRepository>(false)
                .GetAllLabelPrintingTemplate()
                .Where(delegate(LabelPrintingTemplate o) { return o.labelType == 9; })
                .Where(delegate(LabelPrintingTemplate o) { return !string.IsNullOrWhiteSpace(o.templateJson); });

            // ToList evaluates the filtered query once before the collection is filled.
            foreach (LabelPrintingTemplate template in templates.ToList())
            {
                this.PreviewTemplateSource.Add(new DiscountCodeTemplateOptionViewModel(template));
            }

            // Raised explicitly because the selection setter below returns early when the UID is
            // unchanged and would then notify nothing.
            this.RaiseNotifyPropertyChanged("IsNoPreviewTemplateVisible");
            this.RaiseNotifyPropertyChanged("IsPreviewStageMessageVisible");
            this.RaiseNotifyPropertyChanged("PreviewStageMessage");

            if (this.PreviewTemplateSource.Count == 0)
            {
                // Clears the selection. The explicit layout notification covers the case where the
                // setter returned early because the UID was already empty.
                this.SelectedPreviewTemplateUid = string.Empty;
                this.RaisePreviewTemplateLayoutChanged();
                return;
            }

            // Prefers the saved UID. If it is absent or matches no option, the first template is
            // selected.
            DiscountCodeTemplateOptionViewModel preferredTemplate =
                this.PreviewTemplateSource.FirstOrDefault(delegate(DiscountCodeTemplateOptionViewModel o) { return o.TemplateUid == selectedTemplateUid; });
            this.SelectedPreviewTemplateUid = preferredTemplate == null
                ? this.PreviewTemplateSource[0].TemplateUid
                : preferredTemplate.TemplateUid;
        }

        /// <summary>
        /// A blank UID is skipped so that closing with no templates leaves the saved setting
        /// untouched. Save errors are logged and do not block closing.
        /// </summary>
        private static void SaveSelectedTemplateUid(string templateUid)
        {
            if (string.IsNullOrWhiteSpace(templateUid))
            {
                return;
            }

            try
            {
                ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                systemSettingRepository.Set(SystemSettingKey.DiscountCodePrintTemplate, templateUid, "折扣码打印模板");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存折扣码模板设置失败", ex);
            }
        }

        /// <summary>
        /// Fits the template's aspect ratio into a 520×430 box. For 100×30 mm: min(5.2, 14.33) =
        /// 5.2, giving 520×156. The fallback chain is template millimetres, then the image's
        /// Width/Height, then a fixed 360×240.
        /// </summary>
        private Size GetPreviewPaperDisplaySize()
        {
            const double maxPreviewWidth = 520;
            const double maxPreviewHeight = 430;

            DiscountCodeTemplateOptionViewModel currentTemplate = this.SelectedPreviewTemplate;
            double templateWidthMm = currentTemplate == null ? 0 : currentTemplate.TemplateWidthMm;
            double templateHeightMm = currentTemplate == null ? 0 : currentTemplate.TemplateHeightMm;
            if ((templateWidthMm <= 0 || templateHeightMm <= 0) && this.PreviewTemplateImage != null)
            {
                templateWidthMm = this.PreviewTemplateImage.Width;
                templateHeightMm = this.PreviewTemplateImage.Height;
            }

            if (templateWidthMm <= 0 || templateHeightMm <= 0)
            {
                return new Size(360, 240);
            }

            double scale = Math.Min(maxPreviewWidth / templateWidthMm, maxPreviewHeight / templateHeightMm);
            if (scale <= 0)
            {
                return new Size(360, 240);
            }

            return new Size(Math.Round(templateWidthMm * scale, 0), Math.Round(templateHeightMm * scale, 0));
        }

        /// <summary>
        /// Groups the notifications for the layout-derived properties, which have no backing fields
        /// and are recomputed on each read.
        /// </summary>
        private void RaisePreviewTemplateLayoutChanged()
        {
            this.RaiseNotifyPropertyChanged("SelectedPreviewTemplate");
            this.RaiseNotifyPropertyChanged("PreviewTemplateWidthText");
            this.RaiseNotifyPropertyChanged("PreviewTemplateHeightText");
            this.RaiseNotifyPropertyChanged("PreviewTemplateSizeText");
            this.RaiseNotifyPropertyChanged("PreviewPaperDisplayWidth");
            this.RaiseNotifyPropertyChanged("PreviewPaperDisplayHeight");
            this.RaiseNotifyPropertyChanged("PreviewScaleText");
        }
    }

    /// <summary>
    /// One template option: UID text, display name, and millimetre size are fixed at construction,
    /// while only IsSelectedTemplate changes, through RefreshSelectedState.
    /// </summary>
    public class DiscountCodeTemplateOptionViewModel : Bindable
    {
        private bool isSelectedTemplate;

        /// <summary>
        /// 构造模板选项。
        /// </summary>
        /// <param name="template">模板记录。</param>
        public DiscountCodeTemplateOptionViewModel(LabelPrintingTemplate template)
        {
            // Stored as text, so selection matching elsewhere is plain string equality against
            // SelectedPreviewTemplateUid.
            this.TemplateUid = template.uid.ToString();
            this.TemplateName = string.IsNullOrWhiteSpace(template.title) ? LocalizeExtensions.Localize("未命名模板") : template.title;

            double templateWidthMm;
            double templateHeightMm;
            // When resolution fails, width and height stay 0, and the size checks elsewhere treat
            // that as an unknown size.
            if (TryResolveTemplateSize(template, out templateWidthMm, out templateHeightMm))
            {
                this.TemplateWidthMm = templateWidthMm;
                this.TemplateHeightMm = templateHeightMm;
            }

            this.TemplateSizeDisplay = BuildTemplateSizeDisplay(this.TemplateWidthMm, this.TemplateHeightMm);
        }

        /// <summary>
        /// 模板UID。
        /// </summary>
        public string TemplateUid { get; private set; }

        /// <summary>
        /// 模板名称。
        /// </summary>
        public string TemplateName { get; private set; }

        /// <summary>
        /// 模板宽度（毫米）。
        /// </summary>
        public double TemplateWidthMm { get; private set; }

        /// <summary>
        /// 模板高度（毫米）。
        /// </summary>
        public double TemplateHeightMm { get; private set; }

        /// <summary>
        /// 模板尺寸显示文案。
        /// </summary>
        public string TemplateSizeDisplay { get; private set; }

        /// <summary>
        /// 是否为当前选中模板。
        /// </summary>
        public bool IsSelectedTemplate
        {
            get
            {
                return this.isSelectedTemplate;
            }
            private set
            {
                if (this.isSelectedTemplate == value)
                {
                    return;
                }

                this.isSelectedTemplate = value;
                this.RaiseNotifyPropertyChanged("IsSelectedTemplate");
            }
        }

        /// <summary>
        /// 刷新选中态。
        /// </summary>
        /// <param name="selectedTemplateUid">当前选中模板UID。</param>
        public void RefreshSelectedState(string selectedTemplateUid)
        {
            // Called by the preview for every option on each selection change, so at most the
            // options whose UID equals the given text are selected.
            this.IsSelectedTemplate = this.TemplateUid == selectedTemplateUid;
        }

        /// <summary>
        /// 构建模板尺寸显示文案。
        /// </summary>
        /// <param name="width">模板宽度（毫米）。</param>
        /// <param name="height">模板高度（毫米）。</param>
        /// <returns>模板尺寸显示文案。</returns>
        private static string BuildTemplateSizeDisplay(double width, double height)
        {
            // A non-positive dimension gives the "not set" text. Otherwise the localized format is
            // filled with "0.##" values, so 60 and 40.5 appear as 60 and 40.5.
            if (width <= 0 || height <= 0)
            {
                return LocalizeExtensions.Localize("尺寸：未设置");
            }

            return string.Format(LocalizeExtensions.Localize("尺寸：{0:0.##}×{1:0.##}mm"), width, height);
        }

        /// <summary>
        /// 解析模板尺寸。
        /// </summary>
        /// <param name="template">模板记录。</param>
        /// <param name="width">输出宽度（毫米）。</param>
        /// <param name="height">输出高度（毫米）。</param>
        /// <returns>是否解析成功。</returns>
        private static bool TryResolveTemplateSize(LabelPrintingTemplate template, out double width, out double height)
        {
            width = 0;
            height = 0;

            // Resolution order: the template's own specTypeValue when specType is 10000 or 10001,
            // then the SpecTypeValue of the PosClientContext.SpecTypeArr entry with the same
            // SpecType, and finally the template's specTypeValue for any other type.
            string specType = string.Empty;
            if (template != null && (template.specType == 10000 || template.specType == 10001))
            {
                specType = template.specTypeValue;
            }

            if (string.IsNullOrWhiteSpace(specType) && template != null)
            {
                LabelTemplateSpec matchedSpec = PosClientContext.SpecTypeArr
                    .FirstOrDefault(delegate(LabelTemplateSpec o) { return o.SpecType == template.specType; });
                if (matchedSpec != null)
                {
                    specType = matchedSpec.SpecTypeValue;
                }
            }

            if (string.IsNullOrWhiteSpace(specType) && template != null)
            {
                specType = template.specTypeValue;
            }

            if (string.IsNullOrWhiteSpace(specType))
            {
                return false;
            }

            return TryParseTemplateSize(specType, out width, out height);
        }

        /// <summary>
        /// 从规格值中解析模板宽度和高度。
        /// </summary>
        /// <param name="specType">模板规格值。</param>
        /// <param name="width">模板宽度（毫米）。</param>
        /// <param name="height">模板高度（毫米）。</param>
        /// <returns>是否解析成功。</returns>
        private static bool TryParseTemplateSize(string specType, out double width, out double height)
        {
            width = 0;
            height = 0;
            if (string.IsNullOrWhiteSpace(specType))
            {
                return false;
            }

            // Strips the unit text, turns "×", "X" and "x" into '*', and removes spaces, so "60 x
            // 40mm" becomes "60*40".
            specType = specType.Trim()
                .Replace("毫米", string.Empty)
                .Replace("MM", string.Empty)
                .Replace("mm", string.Empty)
                .Replace("×", "*")
                .Replace("X", "*")
                .Replace("x", "*")
                .Replace(" ", string.Empty);

            // Empty pieces are dropped and anything after the second piece is ignored, so
            // "60*40*2" gives 60 by 40, while "60" alone fails.
            string[] split = specType.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length < 2)
            {
                return false;
            }

            return TryParsePositiveDouble(split[0], out width) && TryParsePositiveDouble(split[1], out height);
        }

        /// <summary>
        /// 按不区分地区配置的数字格式解析正数毫米值。
        /// </summary>
        /// <param name="value">模板尺寸原始文本。</param>
        /// <param name="result">解析出的毫米值。</param>
        /// <returns>是否解析成功。</returns>
        private static bool TryParsePositiveDouble(string value, out double result)
        {
            // Tries the invariant culture first and then the current one, allowing only a decimal
            // point: signs, thousands separators and exponents fail. "40,5" fails under the
            // invariant culture but parses under a comma-decimal culture, and a parsed 0 still
            // returns false.
            if (!double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result) &&
                !double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out result))
            {
                result = 0;
                return false;
            }

            return result > 0;
        }
    }
}
