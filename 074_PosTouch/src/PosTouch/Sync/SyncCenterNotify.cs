using FenlaTra.Entity;
using FenlaTra.Constant;

namespace PosTouch.Sync
{
    //当接收到一个消息时，执行的回调方法
    public delegate void INotifyHandler(NotifyMessage message);

    //状态更新的回调方法
    public delegate void StatusUpdateHandler(SocketStatusEnum status, object obj);
}
