/*
 * Downloads product and sync images to local disk and shrinks them into thumbnails, and checks
 * fresh-goods discard quantities against server thresholds before submission. Each download first
 * writes to a ".temp" file beside the target, trying the regional image domains and then, in most
 * methods, the default image host. WebHelper.ConvertToSmallImage then produces the final file or
 * thumbnail from that temp file. An existing target file counts as success, so nothing is fetched
 * again. The threshold checker reads a submit mode from user config, merges lines per product,
 * queries thresholds and turns over-limit items into a block or a confirmation with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System.IO;
using PeltaLin.Domain.Services;
using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;
namespace PosTouch
{
    internal class FirstSyncManager
    {
        internal static int PicMaxCount = 2000;

        /// <summary>
        /// Returns false for null input or a missing AbsoluteUri or Path. Returns true without any
        /// download if the file already exists under the application path; otherwise the image is
        /// fetched to "&lt;localPath&gt;.temp".
        /// </summary>
        public static bool DownloadSyncImage(SyncImage imageInfo)
        {
            bool succeed = false;
            if (imageInfo == null)
            {
                return succeed;
            }
            if (!string.IsNullOrEmpty(imageInfo.AbsoluteUri) && !string.IsNullOrEmpty(imageInfo.Path))
            {
                var localPath = PeltaLin.Infrastructure.Helpers.PathHelper.Combine(PosClientContext.ApplicationPath, imageInfo.Path);
                if (!File.Exists(localPath))
                {
                    succeed = areaDownPic(imageInfo.AbsoluteUri, localPath);
                    if (succeed)
                    {
                        // Without a width or mini path, the temp file is shrunk straight into
                        // localPath with ConvertToSmallImage's default sizing. Otherwise the
                        // thumbnail goes to MiniPath at the given width and the temp file is kept
                        // for the next step.
                        if (imageInfo.Width == 0 || string.IsNullOrEmpty(imageInfo.MiniPath))
                            succeed = WebHelper.ConvertToSmallImage(localPath + ".temp", localPath);
                        else {
                            var miniLocalPath = PeltaLin.Infrastructure.Helpers.PathHelper.Combine(PosClientContext.ApplicationPath, imageInfo.MiniPath);
                            succeed = WebHelper.ConvertToSmallImage(localPath + ".temp", miniLocalPath, (double)imageInfo.Width);
                        }
                        // In the thumbnail case the full-size temp file replaces localPath, which
                        // is deleted first because File.Move throws if the destination exists. In
                        // every other case, including a failed conversion, only the temp file is
                        // removed.
                        if (succeed && imageInfo.Width != 0 && !string.IsNullOrEmpty(imageInfo.MiniPath))
                        {
                            File.Delete(localPath);
                            File.Move(localPath + ".temp", localPath);
                        }
                        else
                            File.Delete(localPath + ".temp");
                    }
                }
                else
                    succeed = true;
            }
            return succeed;
        }

        /// <summary>
        /// Builds two names by inserting a suffix before the last dot: "img/a.jpg" gives
        /// "img/a_60x60.jpg" for the local thumbnail and "img/a_200x200.jpg" as the remote source.
        /// A path with no dot makes LastIndexOf return -1 and Insert throw.
        /// </summary>
        public static bool DownMiniProductPic(string path)
        {
            bool succeed = false;
            if (!string.IsNullOrEmpty(path))
            {
                string miniName = path.Insert(path.LastIndexOf('.'), "_60x60");
                string miniPicPath = SysHelperBase.APPCURRPATH + miniName;
                if (!File.Exists(miniPicPath))
                {
                    string picMiniName = path.Insert(path.LastIndexOf('.'), "_200x200");
                    // Regional domains are tried first, then the default image host, and the
                    // downloaded 200x200 image is scaled to 60 into the 60x60 file.
                    if (areaDownPic(picMiniName, miniPicPath) || WebHelper.SaveFile(APIHelper.API_IMG_URL + picMiniName, miniPicPath + ".temp"))
                    {
                        succeed = WebHelper.ConvertToSmallImage(miniPicPath + ".temp", miniPicPath, 60, true);
                    }
                    // The full-size image is also saved whatever happened above; its outcome does
                    // not change the return value, which reflects only the thumbnail.
                    WebHelper.SaveFile(APIHelper.API_IMG_URL + path, SysHelperBase.APPCURRPATH + path);
                }
                else
                    succeed = true;
            }
            return succeed;
        }

        /// <summary>
        /// Uses the same download-then-convert flow for an arbitrary target path; a null dWidth
        /// leaves the sizing to ConvertToSmallImage.
        /// </summary>
        public static bool DownPic(string absoluteUri, string path, double? dWidth = null)
        {
            bool succeed = false;
            if (!string.IsNullOrEmpty(absoluteUri) && !string.IsNullOrEmpty(path))
            {
                if (!File.Exists(path))
                {
                    if (areaDownPic(absoluteUri, path) || WebHelper.SaveFile(APIHelper.API_IMG_URL + absoluteUri, path + ".temp"))
                    {
                        succeed = WebHelper.ConvertToSmallImage(path + ".temp", path, dWidth, true);
                    }
                }
                else
                    succeed = true;
            }
            return succeed;
        }

        public static bool DownOriginalAndMiniPic(string absoluteUri, string path, string miniPath, double miniWidth)
        {
            bool succeed = false;
            // Missing arguments or a zero width return true, so callers see nothing to do rather
            // than a failure.
            if (string.IsNullOrEmpty(absoluteUri) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(miniPath) || miniWidth == 0)
            {
                return true;
            }

            if (!File.Exists(path))
            {
                if (areaDownPic(absoluteUri, path) || WebHelper.SaveFile(APIHelper.API_IMG_URL + absoluteUri, path + ".temp"))
                {
                    string localOriginalPicTemp = path + ".temp";
                    // The finally block always removes the temp file. Unless both the thumbnail
                    // and the copy succeeded, it also removes any partial original at path, even
                    // when the conversion throws, and the exception still propagates.
                    try
                    {
                        if (WebHelper.ConvertToSmallImage(localOriginalPicTemp, miniPath, miniWidth))
                        {
                            File.Copy(localOriginalPicTemp, path, true);
                            succeed = true;
                        }
                    }
                    finally
                    {
                        File.Delete(localOriginalPicTemp);
                        if (!succeed)
                        {
                            File.Delete(path);
                        }
                    }
                }
            }
            else
                succeed = true;
            return succeed;
        }

        /// <summary>
        /// Despite the parameter names, this takes any relative image name and target path and
        /// writes to "&lt;target&gt;.temp". It returns true on the first domain whose SaveFile
        /// succeeds.
        /// </summary>
        private static bool areaDownPic(string miniName, string miniPicPath)
        {
            bool result = false;
            List<Uri> areaDomains = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IAreaDomainServices>().DispatchAreaDomains(@"/storeimage/");
            if (areaDomains == null)
            {
                // When no regional domains are returned, the default image host is the single
                // fallback.
                areaDomains = new List<Uri>() { new Uri(APIHelper.API_IMG_URL) };
            }
            // The lock is on the list object itself, so callers holding the same list instance
            // serialize their enumeration and reordering.
            lock (areaDomains)
            {
                string siUrl = "";
                foreach (var domain in areaDomains)
                {
                    siUrl = domain.ToString();
                    result = WebHelper.SaveFile(siUrl + miniName, miniPicPath + ".temp");
                    if (result)
                        break;
                    else
                        siUrl = null;
                }
                // siUrl is cleared after each failed domain, so here it holds only the successful
                // domain. With an empty list it stays "" and Top is not called.
                if (!string.IsNullOrEmpty(siUrl))
                {
                    // Passes the successful domain to Top by matching its string form.
                    areaDomains.Top(T => T.ToString() == siUrl);
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the service's error message when opening the management site fails.
        /// </summary>
        public static void GotoManageSite(string returnUrl = "Home")
        {
            string errorMessage;
            if (!ObjectsContainer.GetObject<ISystemServices>().GotoManageSite(out errorMessage, returnUrl))
            {
                AppMessageBox.Show(errorMessage);
            }
        }

        public static bool ProductImageDownload(string filePath,string downloadPath)
        {
            // Joins a fixed base URL with downloadPath, names the file after filePath and ignores
            // progress reports.
            return ObjectsContainer.GetObject<IDownloadServices>().DownloadFile(PeltaLin.Infrastructure.Helpers.PathHelper.Combine("https://storeimages.example/",downloadPath), Path.GetFileName(filePath) , filePath, step => { });
        }
    }

    /// <summary>
    /// Holds one discard line, or after grouping one product total together with its server
    /// threshold.
    /// </summary>
    public class FreshDiscardInventoryThresholdItem
    {
        public long ProductUid { get; set; }

        public string ProductName { get; set; }

        public decimal BaseQuantity { get; set; }

        public decimal Threshold { get; set; }
    }

    public class FreshDiscardInventoryThresholdCheckResult
    {
        public bool CanSubmit { get; set; }

        public bool RequiresConfirmation { get; set; }

        public string Message { get; set; }
    }

    public static class FreshDiscardInventoryThresholdChecker
    {
        /// <summary>
        /// Returns true only when the config value parses as 1 (block) or 2 (confirm). On false,
        /// submitMode holds either an unsupported parsed value or 0.
        /// </summary>
        public static bool TryGetSubmitMode(out int submitMode)
        {
            return int.TryParse(ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>().GetValue(UserConfigKeys.ShelfFreshDiscardInventoryThresholdSubmitMode), out submitMode) &&
                  (submitMode == 1 || submitMode == 2);
        }

        /// <summary>
        /// The result starts as submittable, and every early return keeps it so, which means query
        /// failures let the submission through.
        /// </summary>
        public static FreshDiscardInventoryThresholdCheckResult Check(IEnumerable<FreshDiscardInventoryThresholdItem> items, int submitMode)
        {
            var result = new FreshDiscardInventoryThresholdCheckResult
            {
                CanSubmit = true
            };
            // Drops null entries, non-positive ids and non-positive quantities, then sums lines
            // per product using the first line's name. For example, two lines of product 5 with 3
            // and 4 become one item with 7.
            var groupedItems = (items ?? Enumerable.Empty<FreshDiscardInventoryThresholdItem>())
                .Where(item => item != null && item.ProductUid > 0 && item.BaseQuantity > 0)
                .GroupBy(item => item.ProductUid)
                .Select(group => new FreshDiscardInventoryThresholdItem
                {
                    ProductUid = group.Key,
                    ProductName = group.First().ProductName,
                    BaseQuantity = group.Sum(item => item.BaseQuantity)
                })
                .ToList();

            if (groupedItems.Count == 0)
            {
                return result;
            }

            Dictionary<long, decimal> thresholds;
            string errorMessage;
            if (!ObjectsContainer.GetObject<IDiscardInventoryServices>().QueryDiscardInventoryThreshold(
                    groupedItems.Select(item => item.ProductUid).ToList(),
                    out thresholds,
                    out errorMessage))
            {
                // A failed threshold query is logged and the submission proceeds unchecked.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("报损阈值查询失败，继续原报损提交。策略={0}，商品数={1}，原因={2}",
                    submitMode,
                    groupedItems.Count,
                    errorMessage));
                return result;
            }

            // Products without a returned threshold are logged as a count and are never flagged.
            var missingThresholdCount = groupedItems.Count(item => !thresholds.ContainsKey(item.ProductUid));
            if (missingThresholdCount > 0)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("报损阈值未返回部分商品，继续按已返回阈值处理。商品数={0}，缺少阈值数={1}",
                    groupedItems.Count,
                    missingThresholdCount));
            }

            // The comparison is strictly greater: a total of 7 against threshold 7 passes, while 7
            // against 6 is flagged.
            var overThresholdItems = groupedItems
                .Where(item => thresholds.ContainsKey(item.ProductUid) && item.BaseQuantity > thresholds[item.ProductUid])
                .Select(item => new FreshDiscardInventoryThresholdItem
                {
                    ProductUid = item.ProductUid,
                    ProductName = item.ProductName,
                    BaseQuantity = item.BaseQuantity,
                    Threshold = thresholds[item.ProductUid]
                })
                .ToList();

            if (overThresholdItems.Count == 0)
            {
                return result;
            }

            result.Message = BuildMessage(overThresholdItems);
            // Mode 1 blocks submission and mode 2 allows it after confirmation. Any other mode
            // returns the message with CanSubmit still true and no confirmation.
            if (submitMode == 1)
            {
                result.CanSubmit = false;
                return result;
            }

            if (submitMode == 2)
            {
                result.RequiresConfirmation = true;
            }

            return result;
        }

        /// <summary>
        /// Builds a header line, then one "name: label quantity, label threshold" line per item,
        /// joined by CRLF with no trailing break.
        /// </summary>
        private static string BuildMessage(IEnumerable<FreshDiscardInventoryThresholdItem> items)
        {
            var text = new System.Text.StringBuilder();
            text.Append("以下商品报损数量超过阈值".Localize());
            text.Append("：\r\n");
            var isFirstItem = true;
            foreach (var item in items)
            {
                if (!isFirstItem)
                {
                    text.Append("\r\n");
                }
                text.Append(item.ProductName);
                text.Append("：");
                text.Append("报损量".Localize());
                text.Append(" ");
                // The quantity uses default decimal formatting, so a summed 7.000 prints as is,
                // while a threshold of 6.500 prints as "6.5" through "0.###".
                text.Append(item.BaseQuantity);
                text.Append("，");
                text.Append("阈值".Localize());
                text.Append(" ");
                text.Append(item.Threshold.ToString("0.###"));
                isFirstItem = false;
            }
            return text.ToString();
        }
    }
}
