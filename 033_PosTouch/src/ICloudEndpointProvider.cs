/*
 * Contract that supplies the remote IP endpoints currently available to try.
 */
using System.Collections.Generic;
using System.Net;

namespace PosTouch
{
    internal interface ICloudEndpointProvider
    {
        /// <summary>
        /// 获取当前可尝试的远端端点列表。
        /// </summary>
        IEnumerable<IPEndPoint> GetEndpoints();
    }
}
