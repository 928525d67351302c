using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The till's web calls in PosTouch's namespace: store API requests (the Domain's WebHelper),
    /// picture downloads for the screens and the customer display, and a smaller copy of a
    /// downloaded picture. Held in no part; written from its callers (033 FirstSyncManager and the
    /// managers, the customer display's FirstSyncManager).
    /// </summary>
    internal static class WebHelper
    {
        /// <summary>
        /// Posts query to url through the store API (the Domain's request).
        /// </summary>
        internal static string RequestUrl(string url, string query, int timeout = 3000, PeltaLin.Domain.Services.IApiSignature apiSignature = null)
        {
            return PeltaLin.Domain.Objects.WebHelper.RequestUrl(url, query, timeout, apiSignature);
        }

        /// <summary>
        /// Downloads url to filePath (the Domain's download, which creates the folder); false when
        /// it fails.
        /// </summary>
        internal static bool SaveFile(string url, string filePath)
        {
            return PeltaLin.Domain.Objects.WebHelper.SaveFile(url, filePath);
        }

        /// <summary>
        /// Writes to targetPath the picture at sourcePath scaled down to width pixels (kept as it
        /// is when it is no wider or no width is given), in the source's format; deleteSource
        /// removes the source afterwards. False when the picture cannot be read or written.
        /// </summary>
        internal static bool ConvertToSmallImage(string sourcePath, string targetPath, double? width = null, bool deleteSource = false)
        {
            try
            {
                using (var source = Image.FromFile(sourcePath))
                {
                    var format = source.RawFormat;
                    var directory = Path.GetDirectoryName(targetPath);
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    if (width == null || width.Value <= 0 || width.Value >= source.Width)
                    {
                        source.Save(targetPath, format);
                    }
                    else
                    {
                        var targetWidth = (int)width.Value;
                        var targetHeight = Math.Max(1, (int)Math.Round(source.Height * width.Value / source.Width));
                        using (var target = new Bitmap(targetWidth, targetHeight))
                        using (var graphics = Graphics.FromImage(target))
                        {
                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(source, 0, 0, targetWidth, targetHeight);
                            target.Save(targetPath, format.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : format);
                        }
                    }
                }
                if (deleteSource && !string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(sourcePath);
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("图片转换失败：" + sourcePath, ex);
                return false;
            }
        }
    }
}
