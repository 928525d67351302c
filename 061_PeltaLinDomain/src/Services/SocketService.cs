/*
 * Callback signature carrying a SocketStatusEnum status and an untyped object payload.
 */
using FenlaTra.Constant;

namespace PeltaLin.Domain.Services
{
    public delegate void StatusUpdateHandler(SocketStatusEnum status, object obj);
}
