/*
 * Uploads a captured face image to Upyun in the background, under a folder per account and day.
 * Collect builds the remote path on the calling thread. A thread-pool work item then encodes the
 * image as JPEG into memory and uploads it with replaceExist true, overwriting any file at that
 * path. Failures on either side are logged, not thrown.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using PeltaLin.SelfHelpModeUtils;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
namespace PosTouch.SelfHelpMode.FaceImageCollect
{
    public class PeltalinFaceImageCollect : IFaceImageCollect
    {
        public PeltalinFaceImageCollect()
        {
        }

        public void Collect(Image bitmap, string imageName, string floder= "/customer_faces/faces", string customerUid = "0")
        {
            try
            {
                if (string.IsNullOrEmpty(customerUid))
                {
                    customerUid = "0";
                }
                // With customerUid empty, account ABC gives
                // floder/abc/<yyyyMMdd>/abc&0&<yyyyMMddHHmmss>pc.jpg.
                var path = string.Format("{0}/{1}/{2}/{3}pc.jpg", floder, SecurityContext.Account.Account.ToLower(), DateTime.Now.ToString("yyyyMMdd"), SecurityContext.Account.Account.ToLower() + "&" + customerUid + "&" + DateTime.Now.ToString("yyyyMMddHHmmss"));  //路径
                // The work item reads bitmap later, so the caller must keep it undisposed until
                // the upload has run.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        LoggerFactory.GetLogger().Info(string.Format("开始采集人脸图片：{0}", path));
                        using (MemoryStream ms = new MemoryStream())
                        {
                            bitmap.Save(ms, ImageFormat.Jpeg);
                            UpyunUtils.UploadFile(ms, true, path);
                        }
                        LoggerFactory.GetLogger().Info(string.Format("人脸图片采集完成：{0}", path));
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }
    }
}
