/*
 * Declares downloads: a gzip file fetched and decompressed, and a plain file saved, each reporting
 * ProgressStep to a callback. It also declares a text fetch returned through an out string.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface IDownloadServices
    {
        bool DownloadGZipFileWithDecompress(string downloadPath, string fileName, string decompressPath, Action<ProgressStep> checkProgressCallback);

        bool DownloadFile(string downloadUrl, string fileName, string savePath, Action<ProgressStep> checkProgressCallback);

        bool GetText(string url, out string content);
    }
}
