/*
 * Defines the request and response payloads for a channel start report. The request's constructor
 * stores the setup name with ".exe" appended, the version info, and a 0/1 flag for upgrading at
 * launch. The response mirrors the login response: a status, a messages array and a nested Oper
 * result. GetMsg reduces the response to one display string, preferring fixed success text, then
 * the joined messages, then a fallback.
 */
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// ios渠道上报请求数据
    /// </summary>
    [Serializable]
    public class ChannelStartRequestModel : BaseApiModel
    {
        /// <summary>
        /// The setup name is passed without its extension; the constructor always appends ".exe".
        /// </summary>
        public ChannelStartRequestModel(string setupName, string versionInfo, uint isLanuchImmediately)
        {
            // Example: "Client" is stored as "Client.exe". A null name is stored as ".exe".
            this.setupName = setupName + ".exe";
            this.versionInfo = versionInfo;
            this.isLanuchImmediately = isLanuchImmediately;
        }

        /// <summary>
        /// 窗口APP名
        /// </summary>
        public string setupName { get; set; }
        /// <summary>
        /// 窗口包名
        /// </summary>
        public string versionInfo { get; set; }

        /// <summary>
        /// 是否启动时就升级
        /// 
        /// 0：不是
        /// 1：是
        /// </summary>
        public uint isLanuchImmediately { get; set; }
    }

    /// <summary>
    /// 渠道启动数据的BASE返回对象
    /// </summary>
    [Serializable]
    public class ChannelStartResponseModel
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        private ResStatus status;

        /// <summary>
        /// 响应消息
        /// </summary>
        private string[] messages;

        /// <summary>
        /// 数据对象
        /// </summary>
        private Oper result;

        /// <summary>
        /// 返回状态
        /// </summary>
        public ResStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        /// <summary>
        /// 响应消息集合
        /// </summary>
        public string[] Messages
        {
            get
            {
                return messages;
            }
            set
            {
                messages = value;
            }
        }

        /// <summary>
        /// 响应数据对象
        /// </summary>
        public Oper Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        /// <summary>
        /// 获取消息
        /// </summary>
        /// <returns></returns>
        public string GetMsg()
        {
            // Success returns the fixed text regardless of what Messages contains.
            if (status == ResStatus.success) return "成功";

            // Only a null array reaches this fallback text. An empty array produces an empty
            // string below.
            if (Messages == null) return "未知异常消息";

            // Example: ["timeout", "retry"] gives "timeout;retry".
            return string.Join(";", Messages);
        }

        /// <summary>
        /// 响应的数据对象
        /// </summary>
        [Serializable]
        public class Oper
        {
            /// <summary>
            /// 响应状态的数据包
            /// </summary>
            private string state;

            /// <summary>
            /// 响应状态的数据包
            /// </summary>
            public string State
            {
                get
                {
                    return state;
                }
                set
                {
                    state = value;
                }
            }

            /// <summary>
            /// 版本升级成功
            /// 1成功
            /// 2失败
            /// </summary>
            public int IsDirty { get; set; }

            /// <summary>
            /// 新老版本的标识,obselete 0代表新版本，1代表老版本
            /// </summary>
            public string errorCode { get; set; }
        }
    }
}
