/*
 * Holds image bytes with target path data and uploads them. UploadImage first asks the store API
 * service for an upload authorization carrying the bytes' MD5, then on success streams the bytes
 * to the returned URL and stores the outcome in IsUpload. CollectFaceImage overrides FormatPath to
 * build a dated faces path and file name from the lower-cased account and CustomerUid. Any
 * exception is logged and swallowed, so a failed step leaves IsUpload unchanged.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Attributes;
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects {
    public class CollectAIImage {
        public string Floder { get; set; } = "collect";

        public CollectAIImage() { }

        public CollectAIImage(byte[] buffer) {
            ImageBuffer = buffer;
        }

        public byte[] ImageBuffer { get; set; }

        public string ImagePath { get; set; }

        public string ImageName { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool IsUpload { get; set; }

        /// <summary>
        /// The base version only returns today's date as yyyyMMdd and sets neither ImagePath nor
        /// ImageName.
        /// </summary>
        public virtual string FormatPath() {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        public virtual void UploadImage() {
            try {
                // A null or empty buffer skips all work, and IsUpload keeps its previous value.
                if (ImageBuffer != null && ImageBuffer.Any()) {
                    // The returned string is not used below. The override matters only because it
                    // fills ImagePath and ImageName, so for the base type those two must be set
                    // before calling.
                    string filePath = FormatPath();
                    var auth = new RenvarixAuthRequestModel {
                        Method = "POST",
                        FilePath = ImagePath,
                        FileName = ImageName,
                        ContentMd5 = Infrastructure.Utilities.UpyunUtils.GetFileMD5(ImageBuffer),
                    };

                    Delegate d = null;
                    var service = Infrastructure.ObjectsContainer.GetObject<Services.IStoreApiServices>(false);
                    // The timeout argument is 6*1000, that is 6000. d is passed by ref and not
                    // read afterwards.
                    var respon = service.DoStoreApiRequest<RenvarixAuthRequestModel, ApiResult<RenvarixAuthSuccessResponseModel>>("pos/v1_02/UpyunUpload/AiRestApiAuthCode", auth, 6*1000, ref d);
                    // Any status other than Success skips the transfer without logging.
                    if (respon.Status == ResponseStatus.Success) {
                        using (var ms = new System.IO.MemoryStream(ImageBuffer)) {
                            // IsUpload takes the UploadFile result, so a failed transfer can set
                            // it to false.
                            this.IsUpload = Infrastructure.Utilities.UpyunUtils.UploadFile(ms, respon.Result.UploadUrl, respon.Result.Authorization, respon.Result.GmtDate);
                        }
                    }
                }
            }
            catch (Exception e) {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
        }
    }

    public class CollectFaceImage : CollectAIImage {
        /// <summary>
        /// Floder becomes faces, which FormatPath puts into the path.
        /// </summary>
        public CollectFaceImage(byte[] buffer) : base(buffer) {
            Floder = "faces";
        }

        /// <summary>
        /// 顾客临时ID
        /// </summary>
        public string CustomerUid { get; set; }

        /// <summary>
        /// For account ABC and CustomerUid 7, ImagePath becomes /customer_faces/faces/abc/ followed
        /// by yyyyMMdd and a slash, and ImageName becomes abc&amp;7&amp; followed by yyyyMMddHHmmss
        /// and pc.jpg. The return value joins the two.
        /// </summary>
        public override string FormatPath() {
            string account = SecurityContext.Account.Account.ToLower();
            ImagePath = string.Format("/customer_faces/{0}/{1}/{2}/", this.Floder, account, DateTime.Now.ToString("yyyyMMdd"));
            ImageName = string.Format("{0}&{1}&{2}pc.jpg", account, this.CustomerUid, DateTime.Now.ToString("yyyyMMddHHmmss"));
            return ImagePath+ImageName;
        }
    }
}
