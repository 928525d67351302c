/*
 * Contract returning local candidate addresses as LocalNetworkAddress values.
 */
using System.Collections.Generic;

namespace PosTouch
{
    internal interface ILocalNetworkAddressProvider
    {
        /// <summary>
        /// 获取本地候选地址。
        /// </summary>
        IEnumerable<LocalNetworkAddress> GetAvailableAddresses();
    }
}
