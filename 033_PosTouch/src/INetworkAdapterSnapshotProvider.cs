/*
 * Contract returning this machine's network adapters as NetworkAdapterSnapshot values.
 */
using System.Collections.Generic;

namespace PosTouch
{
    internal interface INetworkAdapterSnapshotProvider
    {
        /// <summary>
        /// 获取本机网络适配器快照。
        /// </summary>
        IEnumerable<NetworkAdapterSnapshot> GetAdapters();
    }
}
