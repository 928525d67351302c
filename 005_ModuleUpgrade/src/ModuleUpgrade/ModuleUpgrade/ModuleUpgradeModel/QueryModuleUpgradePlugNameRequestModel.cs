/*
 * Carries the data for a module upgrade plug-name query. The request model holds an OS, a client
 * version and an account. The result holds a status, an error code, messages and a list of
 * strings, and GetMsg turns these into one display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    // 请求参数模型
    internal class QueryModuleUpgradePlugNameRequestModel
    {
        public string os { get; set; }       // 系统（Windows/macOS 等）
        public string clientVer { get; set; }// 客户端版本
        public string account { get; set; }  // 顾客账号
    }

    public class QueryPlugNameResult
    {
        private string status;
        private int code;
        private string[] messages;
        public string Status { get { return status; } set { status = value; } }
        /// <summary>
        /// Starts as an empty list, so Result is not null unless a caller assigns null.
        /// </summary>
        private List<string> result = new List<string>();
        public List<string> Result { get { return result; } set { result = value; } }
        //如果没有错误，这里返回0
        public int ErrorCode { get { return code; } set { code = value; } }
        //如果具体的错误消息
        public string[] Messages { get { return this.messages; } set { this.messages = value; } }

        //返回错误码对应的信息
        public string GetMsg()
        {
            // The match is exact and case-sensitive, so "Success" falls through to the message
            // checks.
            if ("success".Equals(status))
                return "成功";

            // Messages {"a","b"} become "a;b"; an empty array gives an empty string rather than
            // the fallback.
            if (this.Messages != null)
                return string.Join(";", this.Messages);

            return "未知异常消息";
        }
    }
}
