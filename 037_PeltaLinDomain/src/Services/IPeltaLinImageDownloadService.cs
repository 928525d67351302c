/*
 * Declares one file-download operation that reports its outcome as a bool.
 */
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 图片下载接口
    /// </summary>
    public interface IPeltaLinImageDownloadService
    {
        bool DownloadFile(string downloadPath, string fileName, string savePath);
    }
}
