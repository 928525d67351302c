using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// Commands recorded in the host's operation log (TableOptLog.Command).
    /// </summary>
    public class TcpMessageConstant
    {
        /// <summary>
        /// A table or order change a terminal sent as an action.
        /// </summary>
        public const int COMMAND_CHANGE_TABLE_STATUS_BY_CLIENT = CommandConstant.ACTION;
    }

    /// <summary>
    /// Who made a change (AsyncUserToken.Platform, TableOptLog.OptPlatform); HOST is the host's
    /// own compensation, made by no terminal.
    /// </summary>
    public enum Platform : byte
    {
        HOST = 0
    }
}
