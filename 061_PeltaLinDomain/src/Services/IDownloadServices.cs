/*
 * Declares operations that download files or text and report progress through a ProgressStep
 * callback, some also decompressing into a target folder; each returns success as a bool.
 */
using PeltaLin.Domain.Objects;
using System;
using System.IO;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// File download service, which also handles image downloads through
    /// IPeltaLinImageDownloadService.
    /// </summary>
    public interface IDownloadServices : IPeltaLinImageDownloadService
    {
        /// <summary>
        /// Unlike the GZip variant below, this one also takes a fileHash.
        /// </summary>
        bool DownloadZipFileWithDecompress(string downloadPath, string fileName, string decompressPath, string fileHash, Action<ProgressStep> checkProgressCallback);

        bool DownloadGZipFileWithDecompress(string downloadPath, string fileName, string decompressPath, Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// Takes the existing file's FileInfo and gives a failure text through msg.
        /// </summary>
        bool DownloadZipFile(string downloadPath, string fileName, string decompressPath, Action<ProgressStep> checkProgressCallback, FileInfo oldFileInfo, out string msg);

        /// <summary>
        /// This overload also returns a DownloadResponseModel; the one below returns only the bool.
        /// </summary>
        bool DownloadFile(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback, out DownloadResponseModel responseModel);

        bool DownloadFile(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback);

        /// <summary>
        /// Returns the fetched text through content, with success as the result.
        /// </summary>
        bool GetText(string url, out string content);

        /// <summary>
        /// 差量更新安装包
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <param name="fileName"></param>
        /// <param name="savePath"></param>
        /// <param name="checkProgressCallback"></param>
        /// <returns></returns>
        bool DownloadFileNewGrade(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback);
    }
}
