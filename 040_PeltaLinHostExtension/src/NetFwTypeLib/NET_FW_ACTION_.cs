/*
 * Firewall rule action values from the type library: block is 0, allow is 1, and MAX, implicitly
 * 2, marks the end.
 */
using System.Runtime.InteropServices;
using NetFwTypeLib;

namespace NetFwTypeLib
{
    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_ACTION_")]
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK = 0,
        NET_FW_ACTION_ALLOW = 1,
        NET_FW_ACTION_MAX
    }
}
