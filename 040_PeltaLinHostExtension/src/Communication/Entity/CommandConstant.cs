/*
 * Command codes carried in the packet header; HostClient sends them and dispatches received
 * packets by them.
 */
namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class CommandConstant
    {
        public const int HEART_BEAT = 6;
        //上下班
        public const int LOGIN = 110;
        //初始化场景
        public const int INIT_SCENE = 120;
        //同步
        public const int SYNC = 130;
        //执行动作
        public const int ACTION = 140;
        //收到新通知
        public const int NEW_NOTIFY = 200;
    }
}
