/*
 * Implements IFaceIdentify by matching a bitmap against remotely stored face groups and returning
 * the candidates above a confidence threshold. IdentifyFace encodes the image as Base64 and fills
 * the cached groupIds list through GetGroupIDS when it is empty. It then sends the image and
 * groups to FaceIdentify and filters the reply. Both network calls post JSON through WebClientTool
 * with an Authorization header that GetHeaderAuthSignCloud builds for each request by signing a
 * field string with HMAC-SHA1. The nested classes define the JSON shapes that are sent and parsed.
 * Failures inside IdentifyFace and GetGroupIDS become empty lists rather than exceptions.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Utilities;
using PeltaLin.SelfHelpModeUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 腾讯人脸检测api
    /// </summary>
    public partial class TencentCloudFaceIdentify : IFaceIdentify
    {
        /// <summary>
        /// These credentials are read once in the constructor and stay null when the configuration
        /// or its cloud section is missing. They are then signed and sent as they are.
        /// </summary>
        private string m_appid;
        private string m_secret_id;
        private string m_secret_key;
        /// <summary>
        /// FaceIdentify posts to this endpoint, and GetGroupIDS posts to the one on the next line.
        /// </summary>
        private string identifyUrl = "https://recognition.image.myqcloud.com/face/identify";
        private string getGroupIdsUrl = "https://recognition.image.myqcloud.com/face/getgroupids";
        /// <summary>
        /// Group ids are cached across calls. IdentifyFace refills the list only while it is null
        /// or empty, so once it is populated every later request from this instance reuses it.
        /// </summary>
        private List<string> groupIds = new List<string>();
        /// <summary>
        /// This lock is held while GetGroupIDS runs and its result is assigned to groupIds.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// These are optional user id prefixes. When the sequence is non-empty, it replaces the
        /// current account's user id as the filter GetGroupIDS applies to group ids.
        /// </summary>
        private IEnumerable<string> customerShareUserIds;

        /// <summary>
        /// A null faceConfig or a missing TecentCloudConfig leaves the credentials null instead of
        /// throwing, and nothing is validated here.
        /// </summary>
        public TencentCloudFaceIdentify(FaceConfigModel faceConfig, IEnumerable<string> customerShareUserIds)
        {
            var tecentCloudConfig = faceConfig?.TecentCloudConfig;
            m_appid = tecentCloudConfig?.AppId;
            m_secret_id = tecentCloudConfig?.SecretId;
            m_secret_key = tecentCloudConfig?.SecretKey;
            this.customerShareUserIds = customerShareUserIds;
        }

        /// <summary>
        /// Returns the candidates whose confidence is strictly greater than the threshold, in the
        /// order the service returned them. A null image, empty Base64, a non-zero code, missing
        /// data or any exception all yield an empty list.
        /// </summary>
        public IList<IdentifyItem> IdentifyFace(Bitmap image, decimal confidence)
        {
            try
            {
                List<IdentifyItem> returnValue = new List<IdentifyItem>();
                if (image == null)
                {
                    return returnValue;
                }

                var base64Str = BitmapUtil.BitmapToBase64(image);
                if (string.IsNullOrEmpty(base64Str))
                {
                    return returnValue;
                }

                // The group list is fetched on the first call and on any call after an empty
                // fetch. An empty result leaves the cache empty, so the fetch runs again on the
                // next call.
                if (groupIds == null || groupIds.Count == 0)
                {
                    lock (locker)
                    {
                        groupIds = GetGroupIDS();
                    }
                }
                var requestModel = new FaceIdentifyRequest
                {
                    appid = m_appid,
                    group_ids = groupIds,
                    image = base64Str
                };

                // FaceIdentify throws on a null request and can throw on network or parse errors.
                // The surrounding catch turns all of these into an empty list.
                var response = FaceIdentify(requestModel);
                // The first candidate gates the whole list. With threshold 80 and candidates 92,
                // 85, 70, the result is 92 and 85. With candidates 75, 90 nothing is returned,
                // because the first score is not above 80. A null candidates list throws here and
                // is caught.
                if (response.code == 0 && response.data != null && response.data.candidates.Count > 0 && response.data.candidates[0].confidence > (float)confidence)
                {
                    foreach (var identify in response.data.candidates)
                    {
                        // The comparison is strict, so a candidate exactly at the threshold is
                        // dropped. The decimal threshold is cast to float to match the score type.
                        if(identify.confidence > (float)confidence)
                        {
                            // Copies the four fields into the IdentifyItem type of the returned
                            // list, which is a different type from the nested response item.
                            returnValue.Add(new IdentifyItem()
                            {
                                confidence = identify.confidence,
                                face_id = identify.face_id,
                                person_id = identify.person_id,
                                tag = identify.tag
                            });
                        }
                    }
                }
                return returnValue;
            }
            catch
            {
                return new List<IdentifyItem>();
            }
        }

        /// <summary>
        /// Fetches all group ids for the app id and keeps those matching the share prefixes, or the
        /// signed-in account when there are no prefixes. It returns an empty list when code is not
        /// 0, data is missing, or any exception occurs.
        /// </summary>
        private List<string> GetGroupIDS()
        {
            try
            {
                WebClientTool web = new WebClientTool();
                string requesturl = getGroupIdsUrl;

                // Only appid is set, and person_id stays unset for this call.
                var requestModel = new BaseRequest()
                {
                    appid = m_appid
                };

                string paramsjson = requestModel.ToJson();
                var webResult = web.AccessExt(requesturl, paramsjson, "POST", "application/json", new KeyValuePair<string, string>[] { GetHeaderAuthSignCloud() });
                GetGroupIdsResult resultModel = webResult.ToObject<GetGroupIdsResult>();
                // Because code is nullable, a reply without a code fails this test and yields an
                // empty list.
                if (resultModel.code == 0 && resultModel.data != null)
                {
                    List<string> list = new List<string>();
                    foreach (var groupId in resultModel.data.group_ids)
                    {
                        // Each group id is kept at most once even when several prefixes match it.
                        // For example, prefixes 12 and 1 with groups 12a, 34b and 56c keep only
                        // 12a, added a single time.
                        if(customerShareUserIds != null && customerShareUserIds.Count() > 0)
                        {
                            foreach (var item in customerShareUserIds)
                            {
                                if(!list.Contains(groupId) && groupId.StartsWith(item))
                                {
                                    list.Add(groupId);
                                }
                            }
                        }
                        else if (groupId.StartsWith(SecurityContext.Account.UserId.ToString()))
                        {
                            // Without share prefixes, a group is kept when it starts with the
                            // current account's UserId text. For example, user 7 keeps both 7_x
                            // and 70_y.
                            list.Add(groupId);
                        }
                    }
                    return list;
                }
                else
                    return new List<string>();
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// 腾讯云 - 图片识别人
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        private FaceIdentifyResult FaceIdentify(FaceIdentifyRequest requestModel)
        {
            // A null request throws instead of being posted, and IdentifyFace catches the
            // exception.
            if (requestModel == null)
            {
                throw new Exception("请求对象为空");
            }
            WebClientTool web = new WebClientTool();
            string requesturl = identifyUrl;
            string paramsjson = requestModel.ToJson();
            // Each request gets a newly signed header, so its timestamp and nonce differ per call.
            var webResult = web.AccessExt(requesturl, paramsjson, "POST", "application/json", new KeyValuePair<string, string>[] { GetHeaderAuthSignCloud() });
            //转换结果
            FaceIdentifyResult resultModel = webResult.ToObject<FaceIdentifyResult>();
            return resultModel;
        }
        /// <summary>
        /// Builds the Authorization value from the field string a=appid&amp;b=&amp;k=secret
        /// id&amp;e=expiry&amp;t=now&amp;r=nonce&amp;u=0&amp;f=. That string is signed with
        /// HMAC-SHA1 under the secret key, and the digest followed by the UTF-8 bytes of the same
        /// string is Base64-encoded. The expiry is the current local time plus 30 days, passed
        /// through ToUnixTimestamp.
        /// </summary>
        private KeyValuePair<string, string> GetHeaderAuthSignCloud()
        {

            string signStr = string.Empty;
            string strSign = string.Empty;
            string now = string.Empty;
            string expired = string.Empty;
            string nonce = string.Empty;
            string uid = string.Empty;//空

            nonce = NextNonce().ToString();
            now = Convert.ToInt64(DateTime.Now.ToUnixTimestamp()).ToString();
            expired = Convert.ToInt64(DateTime.Now.AddDays(30).ToUnixTimestamp()).ToString();
            strSign = "a=" + m_appid + "&b=" + uid + "&k=" + m_secret_id + "&e=" + expired + "&t=" + now + "&r=" + nonce + "&u=" + 0 + "&f=";
            signStr = Convert.ToBase64String(JoinByteArr(HmacSha1Sign(m_secret_key, strSign), Encoding.UTF8.GetBytes(strSign)));
            return new KeyValuePair<string, string>("Authorization", signStr);

        }

        /// <summary>
        /// Returns a nonce in 1000..999999 from a cryptographic generator. Four random bytes form
        /// an unsigned integer, which is reduced modulo 999000 and offset by 1000. For example,
        /// 5,000,000 reduces to 5,000 and becomes 6,000.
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
        /// Produces the 20-byte HMAC-SHA1 digest of the UTF-8 data keyed by the UTF-8 secret. A
        /// null secret throws from Encoding.GetBytes, which the callers' catch blocks absorb.
        /// </summary>
        private byte[] HmacSha1Sign(string secret, string strOrgData)
        {
            HMACSHA1 myHMACSHA1 = new HMACSHA1(Encoding.UTF8.GetBytes(secret));
            byte[] formData = System.Text.Encoding.UTF8.GetBytes(strOrgData);
            return myHMACSHA1.ComputeHash(formData);

        }

        /// <summary>
        /// Concatenates the first array and then the second into a new array; both must be
        /// non-null.
        /// </summary>
        private byte[] JoinByteArr(byte[] byte1, byte[] byte2)
        {
            byte[] b = new byte[byte1.Length + byte2.Length];
            byte1.CopyTo(b, 0);
            byte2.CopyTo(b, byte1.Length);
            return b;
        }

        /// <summary>
        /// Holds the common JSON request fields; IdentifyFace and GetGroupIDS both set only appid.
        /// </summary>
        [Serializable]
        public class BaseRequest
        {
            /// <summary>
            /// app_id
            /// </summary>
            public string appid { get; set; }

            /// <summary>
            /// 选填 人物ID，3-64个字符组成，可包含[a-z A-Z 0-9 _]字符。个体名称，以帮助您更容易进行管理和应用。
            /// </summary>
            public string person_id { get; set; }
        }

        /// <summary>
        /// Holds the common reply fields; the callers treat only code 0 as success.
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
        /// Identify request body, where group_ids limits which groups are searched and either image
        /// or url supplies the picture. IdentifyFace sends image.
        /// </summary>
        [Serializable]
        public class FaceIdentifyRequest : BaseRequest
        {
            /// <summary>
            /// 必须	数组	由group_id（长度6-64）组成的数组，采用字母、数字或者下划线，如果person不在这个里面，不返回推荐结果
            /// </summary>
            public List<string> group_ids { get; set; }

            /// <summary>
            ///String型 base64图片内容  |url	查询图片的base64数据，支持jpg，png，图片大小不能超过2M，图片大小6M后才做Base64编码，不能过小否则检测不到人脸
            /// </summary>
            public string image { get; set; }

            /// <summary>
            ///   String型 base64图片内容   |image	图片URL地址
            /// </summary>
            public string url { get; set; }
        }

        /// <summary>
        /// Identify reply, where IdentifyFace reads code and data.candidates.
        /// </summary>
        [Serializable]
        public class FaceIdentifyResult : BaseResult
        {
            /// <summary>
            /// 返回数据集
            /// </summary>
            public FaceIdentifyResultSub data { get; set; }

            /// <summary>
            /// 返回数据子集
            /// </summary>
            [Serializable]
            public class FaceIdentifyResultSub
            {
                /// <summary>
                ///String 任务流唯一标识，或者HTTP请求唯一标识
                /// </summary>
                public int? session_id { get; set; }

                /// <summary>
                /// List<Dict>	识别到的人  可能返回多条
                /// </summary>
                public List<IdentifyItem> candidates { get; set; }
            }

            /// <summary>
            /// 根据图片检索得分
            /// </summary>
            [Serializable]
            public class IdentifyItem
            {
                /// <summary>
                /// String 个体唯一标志
                /// </summary>
                public string person_id { get; set; }

                /// <summary>
                /// String 人脸唯一标志
                /// </summary>
                public string face_id { get; set; }

                /// <summary>
                /// Int 识别得分（0-100）
                /// </summary>
                public float confidence { get; set; }

                /// <summary>
                /// String 别名
                /// </summary>
                public string tag { get; set; }

            }
        }

        /// <summary>
        /// Group list reply, whose data.group_ids is filtered by GetGroupIDS.
        /// </summary>
        [Serializable]
        public class GetGroupIdsResult : BaseResult
        {
            /// <summary>
            /// 返回数据集
            /// </summary>
            public GetGroupIdsResultCloudSub data { get; set; }

            /// <summary>
            /// 返回数据子集
            /// </summary>
            [Serializable]
            public class GetGroupIdsResultCloudSub
            {
                /// <summary>
                /// List String型 组名列表
                /// </summary>
                public List<string> group_ids { get; set; }
            }
        }

    }
}
