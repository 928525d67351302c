/*
 * Describes a web page bundle and manages its local copy. The bundle is a zip downloaded into the
 * download folder and unpacked into website/<PackId> under the application path. Create fills the
 * fields from a data row and then calls Init, which derives both paths only when ZipUrl is set.
 * For packs without a zip, Download and Decompress return true at once, and Delete skips the disk.
 * GetPackUrl picks the address to open: the remote URL, optionally exchanged for an authenticated
 * one, or a local site address keyed by PackId. GetWebPageInfo pairs that address with the browser
 * window settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Concurrent;

namespace PeltaLin.Domain.Objects
{
    public class WebPack
    {
        /// <summary>
        /// WebPack保存地址
        /// </summary>
        static readonly string webSitePath;
        /// <summary>
        /// Computed once, on the first use of WebPack, so PosClientContext.ApplicationPath must
        /// already be set by then.
        /// </summary>
        static WebPack()
        {
            webSitePath = Path.Combine(PosClientContext.ApplicationPath, "website");
        }

        /// <summary>
        /// 是否启用 默认启用
        /// </summary>
        public bool Enable { get; protected set; } = true;

        /// <summary>
        /// zip文件路径
        /// </summary>
        string zipFilePath;

        /// <summary>
        /// webPack目录路径
        /// </summary>
        string webpackDir;

        /// <summary>
        /// Uses default window settings. Create(DataRow) builds its instance through this
        /// constructor.
        /// </summary>
        protected WebPack() : this(new BrowserWindowSettings())
        {
        }
        BrowserWindowSettings browserWindowSettings;
        public WebPack(BrowserWindowSettings windowSettings)
        {
            this.browserWindowSettings = windowSettings;
        }
        /// <summary>
        /// Must run after PackId and ZipUrl are set. With PackId "abc", the zip goes to
        /// DownloadPath/abc.zip and unpacks into website/abc. With an empty ZipUrl both paths stay
        /// null, and ExistLocalPack then reports false.
        /// </summary>
        protected void Init()
        {
            if (!string.IsNullOrEmpty(ZipUrl))
            {
                zipFilePath = PathHelper.Combine(PosClientContext.DownloadPath, PackId + ".zip");
                webpackDir = Path.Combine(webSitePath, PackId);
            }
        }

        public string ZipUrl { get; protected set; }

        public string PackId { get; protected set; }

        public string PackName { get; protected set; }
        public DateTime? Expire { get; protected set; }

        /// <summary>
        /// 网页完整地址
        /// </summary>
        public string RemoteUrl { get; protected set; }

        public bool UseRemoteAuth { get; set; }

        /// <summary>
        /// 下载
        /// </summary>
        public bool Download(Action<ProgressStep> callback)
        {
            if (string.IsNullOrEmpty(ZipUrl))
                return true;
            //下载
            if (!Directory.Exists(PosClientContext.DownloadPath))
            {
                Directory.CreateDirectory(PosClientContext.DownloadPath);
            }
            // The download service receives the zip URL, the PackId and the target file, and
            // reports progress through callback. Its result is returned unchanged.
            var repo = InstanceFactory.Current.GetInstance<IDownloadServices>();
            return repo.DownloadFile(ZipUrl, PackId, zipFilePath, callback);
        }
        /// <summary>
        /// 确认路径是否文件存在
        /// </summary>
        public bool ExistFileInPack(string filePath)
        {
            // filePath is relative to the unpacked directory, so "index.html" checks
            // website/<PackId>/index.html.
            var path = Path.Combine(webpackDir, filePath);
            return File.Exists(path);
        }
        public bool ExistLocalPack()
        {
            return Directory.Exists(webpackDir);
        }
        /// <summary>
        /// 解压缩
        /// </summary>
        public bool Decompress(Action<ProgressStep> callback)
        {
            if (string.IsNullOrEmpty(ZipUrl))
                return true;
            if (!Directory.Exists(webpackDir))
            {
                Directory.CreateDirectory(webpackDir);
            }
            // The list returned by UnZip is not inspected. The method reports true whenever UnZip
            // returns without throwing.
            var list = Infrastructure.Helpers.ZipHelper.UnZip(zipFilePath, webpackDir, "");
            return true;
        }
        /// <summary>
        /// 删除本地离线包
        /// </summary>
        public bool Delete()
        {
            // Files are removed only for packs with a zip, but the repository record is removed
            // for every pack.
            if (!string.IsNullOrEmpty(ZipUrl))
            {
                //删除包文件
                var path = Path.Combine(webSitePath, PackId);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            //删除数据库纪录
            var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
            repo.RemoveByIds(new List<string>() { PackId });
            return true;
        }


        public override string ToString()
        {
            return $"PackId:{PackId},RemoteUrl:{RemoteUrl},ZipUrl:{ZipUrl},PackName:{PackName}";
        }
        /// <summary>
        /// 获取WebPack的访问地址。
        /// </summary>
        public virtual string GetPackUrl(out string msg)
        {
            if (!string.IsNullOrWhiteSpace(RemoteUrl))
            {
                // With remote auth, the system service builds an authenticated address for
                // RemoteUrl. On failure msg holds its reason, the attempt is logged and null is
                // returned.
                if (UseRemoteAuth)
                {
                    string auth_url;
                    var ss = InstanceFactory.Current.GetInstance<ISystemServices>();
                    if (ss.GotoManageSiteWithoutOpenBrowser(out msg, out auth_url, RemoteUrl))
                    {
                        return auth_url;
                    }
                    else
                    {
                        LoggerFactory.GetLogger().Debug("生成请求地址失败！msg:" + msg + "  url:" + RemoteUrl);
                        return null;
                    }
                }
                else
                {
                    msg = string.Empty;
                    return RemoteUrl;
                }
            }
            else
            {
                msg = string.Empty;
                // Packs without a remote URL are served from a local site address ending in
                // PackId.
                return $"http://localwebsite.example/{PackId}";
            }
        }

        public static WebPack Create(System.Data.DataRow dataRow)
        {
            return Create(new WebPack(), dataRow);
        }

        /// <summary>
        /// Lets a caller fill an instance it already created. Init runs last so the paths see the
        /// PackId and ZipUrl just read. Expire and UseRemoteAuth are not read from the row and keep
        /// their current values.
        /// </summary>
        public static WebPack Create(WebPack pack, System.Data.DataRow dataRow)
        {
            pack.PackId = dataRow.GetValue<string>("packId");
            pack.ZipUrl = dataRow.GetValue<string>("zipFile");
            pack.RemoteUrl = dataRow.GetValue<string>("url");
            pack.Enable = dataRow.GetValue<bool>("enable");
            pack.PackName = dataRow.GetValue<string>("name");
            pack.Init();
            return pack;
        }

        public virtual WebPageInfo GetWebPageInfo(out string msg)
        {
            // A null or empty address yields null, with the reason left in msg.
            var url = GetPackUrl(out msg);
            if (string.IsNullOrEmpty(url))
                return null;
            return new WebPageInfo(url, browserWindowSettings);
        }

        public virtual WebPageInfo GetWebPageInfo()
        {
            return GetWebPageInfo(out _);
        }
    }
}
