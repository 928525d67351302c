/*
 * Fetches store images to local disk and re-encodes images to a target size. DownPic is the entry
 * point for pictures: it skips files that already exist, tries the area domains returned for
 * "/storeimage/" through areaDownPic, and falls back to APIHelper.API_IMG_URL. Both download
 * routes write to the target path plus ".temp", which ConvertToSmallImage then turns into the
 * final file at the requested width. ZipImage separately binary-searches the encoder quality until
 * the encoded size lands just under a kilobyte budget.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PosTouch;
using System.IO;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Helpers;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// 首次同步管理器
    /// </summary>
    class FirstSyncManager
    {
        #region 收银机同步图片
        /// <summary>
        /// 收银机同步图片相关信息
        /// </summary>
        /// <param name="absoluteUri">要同步的图片的绝对URL,例如"/product/xxx.jpg",不包括域名</param>
        /// <param name="path">图片保存路径，绝对路径</param>
        /// <param name="dWidth">图片目标宽度</param>
        /// <returns>是否同步成功，如果已经存在该图片或该图片下载成功，则视为同步成功</returns>
        public static bool DownPic(string absoluteUri, string path, double? dWidth = null)
        {
            // Stays false when either argument is null or empty, or when both downloads or the
            // conversion fail.
            bool reBool = false;
            if (!string.IsNullOrEmpty(absoluteUri) && !string.IsNullOrEmpty(path))
            {
                // An existing file counts as success with no network call, so a stale image is
                // never refreshed here.
                if (!(System.IO.File.Exists(path)))//先确定是否下载
                {
                    //尝试用区域域名下载
                    if (areaDownPic(absoluteUri, path) || PosTouch.WebHelper.SaveFile(PosTouch.APIHelper.API_IMG_URL + absoluteUri, path + ".temp"))
                    {
                        // The API_IMG_URL fallback runs only when every area domain failed,
                        // because || short-circuits.
                        reBool = PosTouch.WebHelper.ConvertToSmallImage(path + ".temp", path, dWidth, true);
                    }
                }
                else
                {
                    reBool = true;
                }
            }
            return reBool;
        }
        /// <summary>
        /// 尝试用区域域名下载
        /// </summary>
        /// <param name="miniName"></param>
        /// <param name="miniPicPath"></param>
        /// <returns></returns>
        private static bool areaDownPic(string miniName, string miniPicPath)
        {
            // Tries each candidate base URL in list order and stops at the first successful save.
            bool reBool = false;

            var urlList = Infrastructure.ObjectsContainer.GetObject<Domain.Services.IAreaDomainServices>().DispatchAreaDomains("/storeimage/");
            if (urlList==null)
            {
                // With no area domains, the API image host is the only candidate.
                urlList = new List<Uri>() { new Uri(APIHelper.API_IMG_URL) };
            }

            lock (urlList)
            {
                string siUrl = "";
                foreach (var item in urlList)
                {
                    siUrl = item.ToString();
                    reBool = WebHelper.SaveFile(siUrl + miniName, miniPicPath + ".temp");
                    if (reBool)
                    {
                        break;
                    }
                    // Cleared after each failure, so after the loop siUrl is non-empty only when
                    // some URL succeeded.
                    siUrl = null;
                }

                if (!string.IsNullOrEmpty(siUrl))
                {
                    // Hands the list to ListHelper.Top with a predicate that matches only the URL
                    // that just worked.
                    ListHelper.Top(urlList, T => T.ToString() == siUrl);
                }
            }
            return reBool;
        }
        #endregion

        /// <summary>
        /// 产品图片下载
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="downloadPath"></param>
        /// <returns></returns>
        public static bool ProductImageDownload(string filePath, string downloadPath)
        {
            // The fixed image host is joined with downloadPath, the saved name comes from
            // filePath, and progress steps are ignored.
            return Infrastructure.ObjectsContainer.GetObject<Domain.Services.IDownloadServices>().DownloadFile(PathHelper.Combine(new string[] { "https://storeimg.example/", downloadPath }), Path.GetFileName(filePath), filePath, delegate(Domain.Objects.ProgressStep step) { });
        }
        /// <summary>
        /// 压缩图片文件,假设，最大原始图片为3M
        /// </summary>
        /// <param name="img">原始图片</param>
        /// <param name="format">原始图片格式</param>
        /// <param name="targetLen">目标大小的图片,单位KB,要大于3M/1024/3</param>
        /// <param name="newImageFileName">压缩后的新图片文件路径</param>
        /// <param name="srcLen">原始文件大小，如果是已知的大文件的压缩，使用该函数前先获取</param>
        /// <returns></returns>
        public static bool ZipImage(Image img, ImageFormat format, Int64 targetLen, string newImageFileName, Int64 srcLen = 0)
        {
            //首先，将原始图片保存在内存流中
            MemoryStream ms = new MemoryStream();
            // A nonzero srcLen skips this encode, leaving the stream empty until the loop fills
            // it.
            if (srcLen == 0)//如果原始文件大小是已知的，则不需要内存流取得文件大小
            {
                img.Save(ms, format);
                srcLen = ms.Length;
            }


            // Kilobytes to bytes.
            targetLen *= 1024;

            if (targetLen > srcLen)//如果大小正常，则不需要压缩
            {
                // Returns false for "no compression needed"; no output file is written.
                return false;
            }

            // Accepted window is [targetLen − 10 KB, targetLen]. Example: srcLen 3,145,728 and
            // targetLen 200 KB give min 194,560, bot floor(6.51) = 6, top 100, first avg 53.
            Int64 min = targetLen - 10 * 1024,
                bot = (Int64)Math.Floor(100.0 * targetLen / srcLen),//最小压缩质量
                top = 100,//最大压缩质量
                avg = (bot + top) / 2;//二分法进行搜索

            EncoderParameters ep = new EncoderParameters(1);
            ImageCodecInfo jgpEncoder = null;
            // The encoder is picked by matching the codec's FormatID to format.Guid.
            foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders())
            {
                if (ici.FormatID == format.Guid)
                {
                    jgpEncoder = ici;
                    break;
                }
            }
            while (true)
            {
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, avg);

                ms.SetLength(0);
                ms.Position = 0;
                img.Save(ms, jgpEncoder, ep);

                // Stops when the size fits the window, or when the quality range has collapsed.
                if ((ms.Length >= min && ms.Length <= targetLen) || top <= bot)
                {
                    break;
                }
                else if (ms.Length < min)
                {
                    // Output too small, so quality may rise: search the upper half.
                    bot = avg;
                }
                else
                {
                    // Output too large: search the lower half.
                    top = avg;
                }
                //重新计算avg，决定是不是退出循环
                Int64 newavg = (bot + top) / 2;
                // Integer halving can repeat the same quality; breaking here ends the loop once
                // the range no longer narrows.
                if (newavg == avg)
                {
                    break;
                }
                else {
                    avg = newavg;
                }
            }

            //首先读出压缩之后的图片流，因为原始的内存流已经抛弃了，直接在流中拿图片就可以
            Image newImg = Image.FromStream(ms);
            // The stream holds the last encoding tried, which is saved even if it never reached
            // the window.
            newImg.Save(newImageFileName, format);

            return true;
        }

        /// <summary>
        /// 获取图片文件格式
        /// </summary>
        /// <param name="img">要获取格式的图片</param>
        /// <returns>图片格式</returns>
        public ImageFormat GetImageFormat(Image img)
        {
            if (img.RawFormat.Equals(ImageFormat.Jpeg))
            {
                return ImageFormat.Jpeg;
            }
            else if (img.RawFormat.Equals(ImageFormat.Gif))
            {
                return ImageFormat.Gif;
            }
            else if (img.RawFormat.Equals(ImageFormat.Png))
            {
                return ImageFormat.Png;
            }
            else if (img.RawFormat.Equals(ImageFormat.Bmp))
            {
                return ImageFormat.Bmp;
            }
            // Any format other than the four checked falls back to Jpeg.
            return ImageFormat.Jpeg;
        }
    }
}
