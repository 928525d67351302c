/*
 * Provides the class behind the image download service interface, whose DownloadFile takes a
 * download path, a file name and a save path.
 */
namespace PeltaLin.Domain.Services.Implementations
{
    public class PeltaLinImageDownloadService : IPeltaLinImageDownloadService
    {
        public bool DownloadFile(string downloadPath, string fileName, string savePath)
        {
            throw new System.NotImplementedException();
        }
    }
}
