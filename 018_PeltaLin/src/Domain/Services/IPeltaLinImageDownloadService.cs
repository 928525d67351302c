/*
 * Declares a single file download from a source path to a save path, returning success as a bool.
 */
#region Using Directives

using PeltaLin.Utility;

#endregion

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 操作图片的接口
    /// </summary>
    public interface IPeltaLinImageDownloadService
    {
        bool DownloadFile(string downloadPath, string fileName, string savePath);
    }
}
