using FenlaTra.Entity;



namespace PosTouch.Sync
{
    /// <summary>
    /// 通知类
    /// </summary>
    public delegate void INotifyHandler(NotifyMessage message);  
}
