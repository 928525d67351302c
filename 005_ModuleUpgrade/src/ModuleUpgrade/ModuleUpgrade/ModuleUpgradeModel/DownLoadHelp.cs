/*
 * Downloads an update file to a local folder while concurrent requests for the same address wait
 * on one another. GetLockObjectAndAddSubscribe gives each address one lock object and adds the
 * caller's callback to that address's subscriber list. The public DownloadFileNewGrade holds that
 * lock while the private overload fetches the file. NotifySubscribers then clears the list and
 * sends one final ProgressStep to every callback in it. Both static dictionaries are shared by all
 * callers and are only changed under a lock on lockObjects. A caller queued behind a finished
 * download finds the file already present, so the fetch is skipped and it returns true.
 */
using PeltaLin.Client.Extend.ModuleUpgrade.Service;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO;

namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    /// <summary>
    /// 下载文件帮助类
    /// </summary>
    public class DownLoadHelp
    {
        /// <summary>
        /// Keyed by download address. An entry is created on the first request and never removed,
        /// so later requests for that address reuse the same lock.
        /// </summary>
        private static Dictionary<string, object> lockObjects = new Dictionary<string, object>();
        private static Dictionary<string, List<ProgressStepDelegate>> subscribers = new Dictionary<string, List<ProgressStepDelegate>>();

        private static object GetLockObjectAndAddSubscribe(string downloadUrl, Action<ProgressStep> checkProgressCallback)
        {
            object lockObject;
            lock (lockObjects)
            {
                if (!lockObjects.TryGetValue(downloadUrl, out lockObject))
                {
                    lockObject = new object();
                    lockObjects.Add(downloadUrl, lockObject);
                }

                List<ProgressStepDelegate> subscriber;
                if (!subscribers.TryGetValue(downloadUrl, out subscriber))
                {
                    subscriber = new List<ProgressStepDelegate>();
                    subscribers.Add(downloadUrl, subscriber);
                }

                // The callback is registered before the caller takes the per-address lock. A
                // caller blocked behind a running download is therefore already in the list that
                // download reports to.
                ProgressStepDelegate progressStepDelegate = new ProgressStepDelegate(checkProgressCallback.Invoke);
                subscriber.Add(progressStepDelegate);
            }

            return lockObject;
        }


        public static bool DownloadFileNewGrade(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback)
        {
            try
            {
                lock (GetLockObjectAndAddSubscribe(downloadUrl, checkProgressCallback))
                {
                    var downLoadResult = DownloadFileNewGrade(downloadUrl, fileName, savePath);
                    NotifySubscribers(downloadUrl, downLoadResult, savePath + fileName);
                    if (!downLoadResult)
                    {                        
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($@"下载文件时出错，下载url为：{downloadUrl}, 原因：{ex.ToString()}");
                return false;
            }            
        }

        // The address's subscribers (the callers waiting on it included) get its result once.
        private static void NotifySubscribers(string downloadUrl, bool isSuccess, string path)
        {
            List<ProgressStepDelegate> subscriber;
            lock (lockObjects)
            {
                if (!subscribers.TryGetValue(downloadUrl, out subscriber)) return;
                subscribers.Remove(downloadUrl);
            }
            // On success Maximum and Value both equal the file size in bytes, so a 2048-byte file
            // reports 2048 of 2048. On failure both are 0.
            int length = isSuccess ? (int)new FileInfo(path).Length : 0;
            foreach (var notify in subscriber)
                notify(new ProgressStep { Maximum = length, Value = length, IsSuccess = isSuccess, Message = isSuccess ? "下载完成" : "下载失败" });
        }

        private static bool DownloadFileNewGrade(string downloadUrl, string fileName, string filePath)
        {
            string path = filePath + fileName;
            string tempPath = String.Concat(filePath, fileName, ".downloadTemp");
            // An existing file counts as already downloaded. Writing to a ".downloadTemp" name and
            // then moving it means the final path only appears after a completed download.
            if (!File.Exists(path))
            {
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    try
                    {
                        client.DownloadFile(downloadUrl, tempPath);
                        File.Move(tempPath, path);
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.GetLogger().Info($@"插件升级--下载：{downloadUrl} 失败，失败原因：{e.ToString()}");
                        // The partial file is removed so the next attempt starts clean.
                        if (File.Exists(tempPath))
                        {
                            File.Delete(tempPath);
                        }

                        return false;
                    }
                }
            }

            return true;
        }
    }
}
