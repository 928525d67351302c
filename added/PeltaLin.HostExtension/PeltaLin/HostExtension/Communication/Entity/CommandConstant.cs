namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// The reply a host sends back for a request it passed on to the cloud host carries the
    /// request's command plus one (INIT_SCENE 120 gives 121, SYNC 131, ACTION 141).
    /// </summary>
    public partial class CommandConstant
    {
        public static int reverse(int command)
        {
            return command + 1;
        }
    }

    /// <summary>
    /// Commands the host sends to its terminals for requests answered by the cloud host, and the
    /// new-notify push.
    /// </summary>
    public enum RemoteCommand
    {
        InitReverse = CommandConstant.INIT_SCENE + 1,
        SyncReverse = CommandConstant.SYNC + 1,
        ActionReverse = CommandConstant.ACTION + 1,
        ActionNotify = CommandConstant.NEW_NOTIFY
    }

    /// <summary>
    /// Commands of requests passed between a terminal, this host and the cloud host
    /// (ForHostDto.notifyType): to the host, to the target terminal, and the device-state query.
    /// </summary>
    public class NotifyType
    {
        public const int HOST_URL = 300;

        public const int TARGET_URL = 310;

        public const int GET_DEVICE_STATE = 320;
    }

    /// <summary>
    /// What a ForHostDto asks the host to do; the print ones carry the action codes of the same
    /// requests (ActionCodes.PrintReceipt, QueryPrintLog, PrintReceiptCommon).
    /// </summary>
    public class ActionType
    {
        public const int PRINTRECEIPT = 3501;

        public const int PRINT_HISTRYE = 3502;

        public const int PRINTRECEIPT_COMMON = 3503;
    }
}
