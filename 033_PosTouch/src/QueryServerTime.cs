/*
 * Response carrying the server time in systeTime alongside the base result members.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryServerTime : NewJsonResult
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime systeTime { get; set; }
    }
}
