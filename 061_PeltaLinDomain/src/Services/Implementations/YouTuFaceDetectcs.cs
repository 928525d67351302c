/*
 * Implements IFaceDetect by sending a bitmap to a remote face detection endpoint. When a face is
 * found, it replaces the caller's bitmap with a padded crop around the first reported face.
 * DetectFace encodes the image, builds the request and calls FaceDetect, which posts JSON through
 * WebClientTool. The Authorization header comes from GetHeaderAuthSign, which joins an HMAC-SHA1
 * signature with the signed string and Base64-encodes both for each request. The result is true
 * only when the crop was produced.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Utilities;
using PeltaLin.SelfHelpModeUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class YouTuFaceDetectcs : IFaceDetect
    {
        /// <summary>
        /// Credentials come from the YoutuCloudConfig section and are null when the context,
        /// configuration or section is missing.
        /// </summary>
        private string m_appid;
        private string m_secret_id;
        private string m_secret_key;
        private string detectUrl = "https://youtu.api.qcloud.com/youtu/api/detectface";
        /// <summary>
        /// Holds the current account's user id, captured once at construction and used as the u
        /// field of every signature. A null account leaves it null, which concatenates as an empty
        /// value.
        /// </summary>
        private string userid;

        /// <summary>
        /// Releases the GDI handle that GetHbitmap creates in DetectFace. Image.FromHbitmap copies
        /// the pixels, so the handle can be freed right after.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public YouTuFaceDetectcs(SelfHelpModeContext context)
        {
            var youtuConfig = context?.FaceConfig?.YoutuCloudConfig;
            m_appid = youtuConfig?.AppId;
            m_secret_id = youtuConfig?.SecretId;
            m_secret_key = youtuConfig?.SecretKey;
            userid = SecurityContext.Account?.UserId.ToString();
        }

        /// <summary>
        /// Returns true only when the service reports code 0 with at least one face, and in that
        /// case image is replaced by the crop. A null image, empty Base64, a non-zero code or no
        /// faces return false without touching image, and any exception also yields false.
        /// </summary>
        public bool DetectFace(ref Bitmap image)
        {
            try
            {
                if (image == null)
                {
                    return false;
                }

                var base64Str = BitmapUtil.BitmapToBase64(image);
                if (string.IsNullOrEmpty(base64Str))
                {
                    return false;
                }

                // Mode 1 asks for every face, but only the first one returned is used below.
                var requestModel = new FaceDetectRequest
                {
                    app_id = m_appid,
                    image = base64Str,
                    mode = 1
                };

                var response = FaceDetect(requestModel);
                // A null data section throws here, and the catch turns it into false.
                if (response.code == 0 && response.data.face.Count > 0)
                {
                    // 如果检测出人脸信息，则获取第一个人脸的位置信息
                    FaceDetectResult.FaceItem faceItem = response.data.face[0];
                    int x = faceItem.x;
                    int y = faceItem.y;
                    // The width and height arrive as floats and are truncated toward zero by the
                    // int cast.
                    int width = (int)faceItem.width;
                    int height = (int)faceItem.height;
                    // 扩大截图区域
                    x = x > 150 ? x - 150: 0;
                    // The box moves 150 px left and 120 px up, clamped at 0, then grows by 300 px
                    // in each size unless that would reach the image edge. Take a 640x480 image
                    // and a face at x=200, y=100, size 120x150. x becomes 50 and y becomes 0,
                    // because 100 is not above 120. Width becomes 420, since 120+50+300=470 is
                    // below 640. Height becomes 450, since 150+0+300=450 is below 480.
                    y = y > 120 ? y - 120 : 0;
                    // 保证截图区域不超出范围
                    width = width + x + 300 < image.Width ? width + 300 : image.Width - x;
                    // At the edge the crop stops there. With x=400 on a 640-wide image, x becomes
                    // 250, and 120+250+300=670 is not below 640, so width becomes 640-250=390.
                    // Height works the same way against image.Height.
                    height = height + y + 300 < image.Height ? height + 300 : image.Height - y;

                    Bitmap cutBitmap = new Bitmap(width, height);
                    var cutSource = Graphics.FromImage(cutBitmap);
                    // Copies the source rectangle at 1:1 pixel scale onto the origin of the new
                    // bitmap.
                    cutSource.DrawImage(image, 0, 0, new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
                    // Making a GDI round trip gives the caller a bitmap independent of cutBitmap.
                    // cutBitmap and the Graphics are then disposed, and DeleteObject frees the
                    // handle.
                    IntPtr hBitmap = cutBitmap.GetHbitmap();
                    image = Image.FromHbitmap(hBitmap);
                    DeleteObject(hBitmap);
                    cutSource.Dispose();
                    cutBitmap.Dispose();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 腾讯云 - 人脸检测
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        private FaceDetectResult FaceDetect(FaceDetectRequest requestModel)
        {
            // A null request throws instead of being posted, and DetectFace catches the exception.
            if (requestModel == null)
            {
                throw new Exception("请求对象为空");
            }
            WebClientTool web = new WebClientTool();
            string requesturl =detectUrl;
            string paramsjson = requestModel.ToJson();
            // Each call is posted with a freshly signed header, so its timestamp and nonce change
            // per request.
            var webResult = web.AccessExt(requesturl, paramsjson, "POST", "application/json", new KeyValuePair<string, string>[] { GetHeaderAuthSign() });
            //转换结果
            FaceDetectResult resultModel = webResult.ToObject<FaceDetectResult>();
            return resultModel;
        }
        /// <summary>
        /// Signs the fields u=userid&amp;a=appid&amp;k=secret
        /// id&amp;e=expiry&amp;t=now&amp;r=nonce&amp;f= with HMAC-SHA1 under the secret key. The
        /// digest followed by the string's UTF-8 bytes is Base64-encoded. The expiry is local time
        /// plus 30 days.
        /// </summary>
        private KeyValuePair<string, string> GetHeaderAuthSign()
        {
            string signStr = string.Empty;
            string strSign = string.Empty;
            string now = string.Empty;
            string expired = string.Empty;
            string nonce = string.Empty;
            nonce = NextNonce().ToString();
            now = Convert.ToInt64(DateTime.Now.ToUnixTimestamp()).ToString();
            expired = Convert.ToInt64(DateTime.Now.AddDays(30).ToUnixTimestamp()).ToString();
            strSign = "u=" + userid + "&a=" + this.m_appid + "&k=" + this.m_secret_id + "&e=" + expired + "&t=" + now + "&r=" + nonce + "&f=";
            signStr = Convert.ToBase64String(JoinByteArr(HmacSha1Sign(m_secret_key, strSign), Encoding.UTF8.GetBytes(strSign)));
            return new KeyValuePair<string, string>("Authorization", signStr);
        }

        /// <summary>
        /// Draws a nonce in 1000..999999 from four random bytes taken modulo 999000, plus 1000. For
        /// example, 999,000 reduces to 0 and becomes 1000.
        /// </summary>
        private static int NextNonce()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return 1000 + (int)(BitConverter.ToUInt32(bytes, 0) % 999000u);
        }

        /// <summary>
        /// Its 20-byte digest forms the leading part of the signed header value.
        /// </summary>
        private byte[] HmacSha1Sign(string secret, string strOrgData)
        {
            HMACSHA1 myHMACSHA1 = new HMACSHA1(Encoding.UTF8.GetBytes(secret));
            byte[] formData = Encoding.UTF8.GetBytes(strOrgData);
            return myHMACSHA1.ComputeHash(formData);
        }

        /// <summary>
        /// Places the digest bytes first and the plain field string after them, so one Base64 value
        /// carries both.
        /// </summary>
        private byte[] JoinByteArr(byte[] byte1, byte[] byte2)
        {
            byte[] b = new byte[byte1.Length + byte2.Length];
            byte1.CopyTo(b, 0);
            byte2.CopyTo(b, byte1.Length);
            return b;
        }

        /// <summary>
        /// Shared request fields, where DetectFace sets app_id and leaves person_id unset.
        /// </summary>
        [Serializable]
        public class BaseRequest
        {
            /// <summary>
            /// app_id
            /// </summary>
            public string app_id { get; set; }

            /// <summary>
            /// String person_id	否	字本	人物ID，3-64个字符组成，可包含[a-z A-Z 0-9 _]字符。个体名称，以帮助您更容易进行管理和应用。
            /// </summary>
            public string person_id { get; set; }
        }

        /// <summary>
        /// Reply envelope whose code is nullable, so a reply without a code is not treated as
        /// success.
        /// </summary>
        [Serializable]
        public class BaseResult
        {
            /// <summary>
            /// 返回码
            /// </summary>
            public int? code { get; set; }
            /// <summary>
            /// 返回信息
            /// </summary>
            public string message { get; set; }
        }

        /// <summary>
        /// Detect request body, where either image or url carries the picture. DetectFace sends
        /// image.
        /// </summary>
        [Serializable]
        public class FaceDetectRequest : BaseRequest
        {
            /// <summary>
            /// Int型	可选	后续的定位（位置，属性等）是对所有人脸还是最大的人脸 0为最大人脸(只有一个，同时忽略传入的image_id)；1为所有人脸
            /// </summary>
            public int mode { get; set; }

            /// <summary>
            /// String型	若 | url	查询图片的base64数据，图片大小不能超过2M，图片大小6M后才做Base64编码，不能过小否则检测不到人脸
            /// </summary>
            public string image { get; set; }

            /// <summary>
            /// String型	若 | image	图片URL地址
            /// </summary>
            public string url { get; set; }
        }

        /// <summary>
        /// Detect reply, where DetectFace reads code and data.face from the parsed result.
        /// </summary>
        [Serializable]
        public class FaceDetectResult : BaseResult
        {
            /// <summary>
            /// 返回数据集
            /// </summary>
            public FaceDetectResultSub data { get; set; }

            /// <summary>
            /// 返回数据子集
            /// </summary>
            [Serializable]
            public class FaceDetectResultSub
            {
                /// <summary>
                ///String 任务流唯一标识，或者HTTP请求唯一标识
                /// </summary>
                public int? session_id { get; set; }

                /// <summary>
                /// 人脸检测——返回的宽 2013-11/22，用于标记输入图片规格
                /// </summary>
                public int? image_width { get; set; }

                /// <summary>
                /// 人脸检测——返回的高 2013-11/22，用于标记输入图片规格
                /// </summary>
                public int? image_height { get; set; }

                /// <summary>
                /// 人脸信息
                /// </summary>
                public List<FaceItem> face { get; set; }
            }

            /// <summary>
            /// One detected face, of which DetectFace reads only the box fields x, y, width and
            /// height.
            /// </summary>
            [Serializable]
            public class FaceItem
            {
                /// <summary>
                /// String 照片质量检测返回 face_id 2013-11/22
                /// </summary>
                public string face_id { get; set; }

                /// <summary>
                /// 人脸矩形框左上角x坐标
                /// </summary>
                public int x { get; set; }

                /// <summary>
                /// 人脸矩形框左上角y坐标
                /// </summary>
                public int y { get; set; }

                /// <summary>
                /// 人脸矩形框宽度。
                /// </summary>
                public float width { get; set; }

                /// <summary>
                /// 人脸矩形框高度。
                /// </summary>
                public float height { get; set; }

                /// <summary>
                /// 性别，0:男性，0-40(含40)用来表示女性置信度
                /// </summary>
                public int gender { get; set; }

                /// <summary>
                ///	年龄 >=0, 0表示年龄无法识别
                /// </summary>
                public int age { get; set; }

                /// <summary>
                /// 是否是表情，75-100(含100)为笑，0-24为正常
                /// </summary>
                public int expression { get; set; }

                /// <summary>
                /// 是否带眼镜
                /// </summary>
                public bool glass { get; set; }

                /// <summary>
                /// 俯仰角（人脸朝上或朝下的角度），[-30,30]
                /// </summary>
                public int pitch { get; set; }

                /// <summary>
                /// 左右旋转角（平行于水平面） [-40, 40]
                /// </summary>
                public int yaw { get; set; }

                /// <summary>
                /// 平面内旋转角 [-180, 180]
                /// </summary>
                public int roll { get; set; }

                /// <summary>
                /// 魅力值，分男性魅力值和女性魅力值，女性魅力值=Beauty，男性魅力值=100-Beauty
                /// </summary>
                public int Beauty { get; set; }
            }
        }
    }
}
