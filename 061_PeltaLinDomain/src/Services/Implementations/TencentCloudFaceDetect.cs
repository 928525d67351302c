/*
 * Detects a face with the Tencent Cloud face detect endpoint and crops the caller's bitmap around
 * the first face found. DetectFace encodes the bitmap as base64. FaceDetectCloud posts it as JSON
 * through WebClientTool.AccessExt with an Authorization header from GetHeaderAuthSignCloud, and
 * the reply is read into the nested result classes. Credentials are read once in the constructor
 * and reused for every request body and signature.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using PeltaLin.Domain.Objects;
using System.Drawing;
using PeltaLin.SelfHelpModeUtils;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Utilities;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class TencentCloudFaceDetect : IFaceDetect
    {
        #region 腾讯云接口

        private string m_appid;
        private string m_secret_id;
        private string m_secret_key;
        private string detectUrl = "https://recognition.image.myqcloud.com/face/detect";

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);


        public TencentCloudFaceDetect(SelfHelpModeContext context)
        {
            // The ?. chain means a null context or config leaves all three credentials null
            // instead of throwing here; a later detect then fails when the null secret is encoded,
            // and DetectFace returns false.
            var config = context?.FaceConfig?.TecentCloudConfig;
            this.m_appid = config?.AppId;
            this.m_secret_id = config?.SecretId;
            this.m_secret_key = config?.SecretKey;
        } 
        #endregion

        /// <summary>
        /// Returns true and replaces image with the cropped copy only when the service answers code
        /// 0 with at least one face. A null image, empty base64, non-zero code or any exception
        /// returns false and leaves image unchanged; that includes a null reply after AccessExt
        /// fails.
        /// </summary>
        public bool DetectFace(ref Bitmap image)
        {
            try
            {
                if (image != null)
                {
                    var base64 = BitmapUtil.BitmapToBase64(image);
                    if (!string.IsNullOrEmpty(base64))
                    {
                        //检测人脸
                        var faceDetect = this.FaceDetectCloud(new FaceDetectRequest
                        {
                            appid = m_appid,
                            image = base64,
                            mode = 1
                        });
                        if (faceDetect.code == 0 && faceDetect.data.face.Count > 0)
                        {
                            var fImage = faceDetect.data.face[0];
                            var intX = fImage.x;
                            var intY = fImage.y;
                            var intWidth = (int)fImage.width;
                            var intHeight = (int)fImage.height;
                            // Only face[0] is used. The box moves 150 px left and 120 px up and
                            // grows by 300 px each way, clamped to the image. Example: x 400, y
                            // 300, width 200, height 250 in 1280×720 gives intX 250 and intY 180.
                            // Width becomes 500 since 200+250+300 < 1280, and height becomes
                            // 720−180 = 540.
                            intX = intX > 150 ? intX - 150 : 0;
                            intY = intY > 120 ? intY - 120 : 0;
                            intWidth = intWidth + intX + 300 < image.Width ? intWidth + 300 : image.Width - intX;
                            intHeight = intHeight + intY + 300 < image.Height ? intHeight + 300 : image.Height - intY;
                            var rec = new Bitmap(intWidth, intHeight);
                            var g = Graphics.FromImage(rec);
                            g.DrawImage(image, 0, 0, new Rectangle(intX, intY, intWidth, intHeight), GraphicsUnit.Pixel);
                            // The crop passes through an HBITMAP, and DeleteObject in finally
                            // frees that GDI handle even if FromHbitmap throws. The incoming
                            // bitmap is not disposed, so the caller still owns it.
                            var hBitmap = rec.GetHbitmap();
                            try
                            {
                                image = Bitmap.FromHbitmap(hBitmap);
                            }
                            finally
                            {
                                DeleteObject(hBitmap);
                            }
                            g.Dispose();
                            rec.Dispose();
                            return true;
                        }
                    }


                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        #region 腾讯云 发起请求


        /// <summary>
        /// 获取图片中的人脸信息
        /// </summary>
        /// <param name="requestModel"></param>
        private FaceDetectResult FaceDetectCloud(FaceDetectRequest requestModel)
        {
            // A null request throws before any network call. Each call signs afresh, and whatever
            // AccessExt returns, null included, goes straight to JsonHelper.ToObject.
            if (requestModel == null)
            {
                throw new Exception("请求对象为空");
            }
            var instance = new WebClientTool();

            var url = detectUrl;
            var requestData = JsonHelper.ToJson(requestModel);
            var data = instance.AccessExt(url, requestData, "POST", "application/json", GetHeaderAuthSignCloud());
            return JsonHelper.ToObject<FaceDetectResult>(data);
        }



        /// <summary>
        /// 获取腾讯服务器请求签名
        /// </summary>
        private KeyValuePair<string, string> GetHeaderAuthSignCloud()
        {
            var authorization = string.Empty;
            var strSign = string.Empty;
            var requestUnixTime = string.Empty;
            var expireUnixTime = string.Empty;
            var random_text = string.Empty;
            var path = string.Empty;
            var nowDate = DateTime.Now;
            // Next excludes its upper bound, so r ranges from 1000 to 999999.
            random_text = new Random().Next(1000, 1000000).ToString();
            var dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, nowDate.Kind);
            requestUnixTime = Convert.ToInt64(DateTime.Now.ToUnixTimestamp()).ToString();
            // t is the current time and e is 30 days later, both whole numbers from the
            // ToUnixTimestamp extension.
            expireUnixTime = Convert.ToInt64(DateTime.Now.AddDays(30).ToUnixTimestamp()).ToString();
            // This a, b, k, e, t, r, u, f text is what gets signed; u is filled with the literal
            // 0.
            strSign = string.Format("a={0}&b={1}&k={2}&e={3}&t={4}&r={5}&u={6}&f=", m_appid, path, m_secret_id,
                    expireUnixTime, requestUnixTime, random_text, 0);
            // The header value is base64 of the 20-byte HMAC-SHA1 digest followed by the UTF-8
            // bytes of the signed text; a 90-byte text gives 110 bytes before encoding.
            authorization = Convert.ToBase64String(JoinByteArr(HmacSha1Sign(m_secret_key, strSign), Encoding.UTF8.GetBytes(strSign)));
            return new KeyValuePair<string, string>("Authorization", authorization);
        }

        /// <summary>
        /// 腾讯HMAC sha1签名函数
        /// </summary>
        /// <param name="secret"></param>
        /// <param name="strOrgData"></param>
        private byte[] HmacSha1Sign(string secret, string strOrgData)
        {
            // HMAC-SHA1 keyed with the UTF-8 bytes of secret over the UTF-8 bytes of strOrgData; a
            // null secret throws from GetBytes.
            var ret = default(byte[]);

            var desEncrypt = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.UTF8.GetBytes(secret));
            byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(strOrgData);
            ret = desEncrypt.ComputeHash(messageBytes);
            return ret;
        }

        /// <summary>
        /// 数组拼接
        /// </summary>
        /// <param name="byte1"></param>
        /// <param name="byte2"></param>
        private byte[] JoinByteArr(byte[] byte1, byte[] byte2)
        {
            // Copies byte1 then byte2 into one new array; lengths 20 and 90 give 110 bytes, with
            // byte2 starting at index 20.
            var buffer = new byte[byte1.Length + byte2.Length];
            byte1.CopyTo(buffer, 0);
            byte2.CopyTo(buffer, byte1.Length);
            return buffer;
        }

        #endregion


        #region 请求及响应实体

        /// <summary>
        /// Property names serve as the JSON field names exchanged with the service, so renaming one
        /// changes the request or stops a reply field from loading.
        /// </summary>
        [Serializable]
        public class BaseRequest
        {
            public string appid { get; set; }

            public string person_id { get; set; }
        }

        [Serializable]
        public class BaseResult
        {
            public int? code { get; set; }
            public string message { get; set; }
        }


       

        [Serializable]
        public class FaceDetectRequest : BaseRequest
        {
            /// <summary>
            /// DetectFace always sends mode 1 with image holding base64 data and leaves url null.
            /// </summary>
            public int mode { get; set; }

            public string image { get; set; }

            public string url { get; set; }
        }

        [Serializable]
        public class FaceDetectResult : BaseResult
        {
            /// <summary>
            /// DetectFace reads data.face with no null check, so a reply without data raises an
            /// exception that DetectFace catches.
            /// </summary>
            public FaceDetectResultSub data { get; set; }

            [Serializable]
            public class FaceDetectResultSub
            {
                public int? session_id { get; set; }
                public int? image_width { get; set; }
                public int? image_height { get; set; }

                public List<FaceItem> face { get; set; }
            }

            [Serializable]
            public class FaceItem
            {
                public string face_id { get; set; }
                public int x { get; set; }
                public int y { get; set; }
                /// <summary>
                /// Width and height arrive as floats and are truncated to int in DetectFace before
                /// the crop box is built.
                /// </summary>
                public float width { get; set; }
                public float height { get; set; }
                public int gender { get; set; }
                public int age { get; set; }
                public int expression { get; set; }
                public bool glass { get; set; }
                public int pitch { get; set; }
                public int yaw { get; set; }
                public int roll { get; set; }
                public int Beauty { get; set; }
            }
        }




        #endregion
    }
}
