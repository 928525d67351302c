using FenlaTra.Entity;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 通知消息处理器
    /// </summary>
    /// <param name="message"></param>
    public delegate void INotifyHandler(NotifyMessage message);
}
