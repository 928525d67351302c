using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO;
using System.Net;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Downloads files over HTTP to the URL the caller gives; held in no part. savePath is the full
    /// path of the file (callers test File.Exists(savePath)); the body is written to a temp file named
    /// after fileName beside it and moved into place only when complete. Progress reports the
    /// response length as Maximum and the bytes read as Value. DownloadFileNewGrade keeps the
    /// behaviour of ModuleUpgrade's DownLoadHelp: saveDir + fileName, skipped when already there.
    /// </summary>
    public class DownloadServices : IDownloadServices
    {
        public bool DownloadFile(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback)
        {
            DownloadResponseModel responseModel;
            return DownloadFile(downloadUrl, fileName, savePath, checkProgressCallback, out responseModel);
        }

        public bool DownloadFile(string downloadPath, string fileName, string savePath)
        {
            return DownloadFile(downloadPath, fileName, savePath, null);
        }

        public bool DownloadFileNewGrade(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback)
        {
            string path = Path.Combine(savePath, fileName);
            if (File.Exists(path))
            {
                return true;
            }
            return DownloadFile(downloadUrl, fileName, path, checkProgressCallback);
        }

        public bool DownloadZipFileWithDecompress(string downloadPath, string fileName, string decompressPath, string fileHash, Action<ProgressStep> checkProgressCallback)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Downloads the gzip file to decompressPath\fileName and decompresses it there into a file of
        /// the same name without the extension (callers give "name.GZip"). The callers pass a path
        /// relative to the download server ("pospaltouch/{0}.exe"), whose base no part names: such a
        /// path fails with "下载服务不可用" in the step message.
        /// </summary>
        public bool DownloadGZipFileWithDecompress(string downloadPath, string fileName, string decompressPath, Action<ProgressStep> checkProgressCallback)
        {
            Uri uri;
            if (!Uri.TryCreate(downloadPath, UriKind.Absolute, out uri))
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = false, Message = "下载服务不可用" });
                return false;
            }
            try
            {
                Directory.CreateDirectory(decompressPath);
                string gzipPath = Path.Combine(decompressPath, fileName);
                if (!DownloadFile(uri.AbsoluteUri, fileName, gzipPath, checkProgressCallback))
                {
                    checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = false, Message = "下载文件失败" });
                    return false;
                }
                string targetPath = Path.Combine(decompressPath, Path.GetFileNameWithoutExtension(fileName));
                using (FileStream input = File.OpenRead(gzipPath))
                using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(input, System.IO.Compression.CompressionMode.Decompress))
                using (FileStream output = new FileStream(targetPath, FileMode.Create, FileAccess.Write))
                {
                    gzip.CopyTo(output);
                }
                File.Delete(gzipPath);
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = true, Message = "下载完成" });
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info($"下载解压GZip文件时出错，下载url为：{downloadPath}, 原因：{ex}");
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = false, Message = ex.Message });
                return false;
            }
        }

        /// <summary>
        /// Downloads the zip to decompressPath, the zip file's full path (the caller unpacks it
        /// itself). A local copy already there (oldFileInfo) stays in place until the new body is
        /// complete, and is kept when the download fails; msg is then the reason.
        /// </summary>
        public bool DownloadZipFile(string downloadPath, string fileName, string decompressPath, Action<ProgressStep> checkProgressCallback, FileInfo oldFileInfo, out string msg)
        {
            DownloadResponseModel responseModel;
            bool result = DownloadFile(downloadPath, fileName, decompressPath, checkProgressCallback, out responseModel);
            msg = result ? string.Empty : (string.IsNullOrEmpty(responseModel.Msg) ? "下载文件失败" : responseModel.Msg);
            return result;
        }

        /// <summary>
        /// DownloadFile that also answers the remote file's Last-Modified time (null when the server
        /// sends none) and, on failure, the reason in Msg.
        /// </summary>
        public bool DownloadFile(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback, out DownloadResponseModel responseModel)
        {
            responseModel = new DownloadResponseModel();
            string dir = Path.GetDirectoryName(Path.GetFullPath(savePath));
            string tempPath = Path.Combine(dir, fileName + ".downloadTemp");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(downloadUrl);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (!string.IsNullOrEmpty(response.Headers[HttpResponseHeader.LastModified]))
                    {
                        responseModel.RemoteFileLastModifyTime = response.LastModified;
                    }
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                    {
                        ProgressStep step = new ProgressStep { Maximum = (int)Math.Max(0, response.ContentLength) };
                        byte[] buffer = new byte[81920];
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            step.Value += read;
                            checkProgressCallback?.Invoke(step);
                        }
                    }
                }
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                File.Move(tempPath, savePath);
                checkProgressCallback?.Invoke(new ProgressStep { Maximum = (int)new FileInfo(savePath).Length, Value = (int)new FileInfo(savePath).Length, IsSuccess = true });
                return true;
            }
            catch (Exception ex)
            {
                responseModel.Msg = ex.Message;
                LoggerFactory.GetLogger().Info($"下载文件时出错，下载url为：{downloadUrl}, 原因：{ex}");
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                return false;
            }
        }

        /// <summary>
        /// The body at url as text (UTF-8 unless it has another byte-order mark), through the same
        /// download into a temp file; false and an empty content when it cannot be had.
        /// </summary>
        public bool GetText(string url, out string content)
        {
            content = string.Empty;
            string tempPath = Path.GetTempFileName();
            try
            {
                if (!DownloadFile(url, Path.GetFileName(tempPath), tempPath, null))
                {
                    return false;
                }
                content = File.ReadAllText(tempPath);
                return true;
            }
            finally
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
        }
    }
}
