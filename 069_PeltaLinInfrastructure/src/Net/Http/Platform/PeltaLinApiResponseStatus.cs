/*
 * Response status with fixed numeric values, so stored or transmitted integers keep their meaning.
 */
using System;

namespace PeltaLin.Infrastructure.Net.Http.Platform
{
    [Serializable]
    public enum PeltaLinApiResponseStatus
    {
        Error = 0,
        Fail = 1,
        Success = 2,
        /// <summary>
        /// 请求服务器等待后续人工操作
        /// </summary>
        Waiting = 3,
    }
}
