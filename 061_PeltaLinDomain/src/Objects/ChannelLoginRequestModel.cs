/*
 * Defines the request and response payloads for a channel login report. The request's constructor
 * copies its arguments into public properties and appends ".exe" to the setup name. The response
 * holds a status, an array of messages and a nested Oper result. GetMsg turns a response into one
 * display string: fixed success text when the status is success, otherwise the messages joined by
 * semicolons, or fixed fallback text when there are none.
 */
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// ios渠道上报请求数据
    /// </summary>
    [Serializable]
    public class ChannelLoginRequestModel : BaseApiModel
    {
        /// <summary>
        /// Callers pass the setup name without an extension. The ".exe" suffix is always added
        /// here, so passing a name that already ends in ".exe" yields a doubled suffix.
        /// </summary>
        public ChannelLoginRequestModel(string account, string setupName, string versionInfo, uint isSetupNameFix)
        {
            this.account = account;
            this.versionInfo = versionInfo;
            // Example: "Setup" becomes "Setup.exe". A null setupName becomes ".exe", because C#
            // string concatenation treats null as empty.
            this.setupName = setupName + ".exe";
            this.isSetupNameFix = isSetupNameFix;
        }

        /// <summary>
        /// 用户账号
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 窗口包名
        /// </summary>
        public string versionInfo { get; set; }

        /// <summary>
        /// 窗口APP名
        /// </summary>
        public string setupName { get; set; }

        /// <summary>
        /// 安装包是否修改
        /// 
        /// 0未修改
        /// 1修改
        /// </summary>
        public uint isSetupNameFix { get; set; }
    }


    /// <summary>
    /// channel上传响应
    /// </summary>
    [Serializable]
    public class ChannelLoginResponseModel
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
            // A success status returns the fixed text even when Messages is populated, so server
            // messages on a successful response never reach the caller.
            if (status == ResStatus.success) return "成功";

            // A null array gets fixed fallback text. An empty, non-null array falls through to the
            // join below and yields "".
            if (Messages == null) return "未知异常消息";

            // Example: messages ["a", "b"] give "a;b". Null elements inside the array are joined
            // as empty strings.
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
