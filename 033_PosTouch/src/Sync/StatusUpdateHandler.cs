/*
 * Callback signature for reporting a socket status change with an accompanying object.
 */
using FenlaTra.Constant;

namespace PosTouch.Sync
{
    public delegate void StatusUpdateHandler(SocketStatusEnum status, object obj); 
}
