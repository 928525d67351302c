namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{

    /// <summary>
    /// 打印机通用操作协议
    /// </summary>
    public interface IPrintProtocol
    {
        /// <summary>
        /// Raw bytes sent to the printer for this command.
        /// </summary>
        byte[] GetBytes();
    }


    /// <summary>
    /// 检查打印机状态时响应的状态值
    /// </summary>
    public enum PrinterState
    {
        /// <summary>
        /// Only Normal is non-negative. Every failure or warning is negative, so a sign test
        /// separates ok from not ok.
        /// </summary>
        Normal = 0,
        Unknown = -1, // 状态未知
        Offline = -2, // 脱机
        // 出错
        OnlineErrorRecovery = -3,//在线，出错可恢复,可能是打印机盖子未盖，打印点击到打印渠道关上即可解决
        MechanicalError = -4, //机械故障，无法恢复，
        ShaftOpened = -5,
        Error = -6,
        CutterPositionError = -7,
        UnrecoverableError = -8, //无法恢复错误
        RecoverableError = -9,
        /// <summary>
        /// Printing may continue in this state, unlike PaperRunOut.
        /// </summary>
        PaperWillRunOut = -10, //纸将用完,可以继续打印
        PaperRunOut = -11, //纸用完了，<纸将用完>，<爬纸故障>，都将提示缺纸，
        Feed = -12, //打印机正在进纸
        VoltageOver = -13, //电压过高（大于 20V 或者大于 11V）
        TemperatureOver = -14, //温度过高
        PaperJam = -15, //爬纸故障
        CutterError = -16, //切刀故障
        NotPickUpPaper = -17, //打印纸未被取走

    }


    /// <summary>
    /// 检查打印机状态后返回的消息
    /// </summary>
    public interface IPrintStateProtocol : IPrintProtocol
    {
        /// <summary>
        /// Parses a response of exactly ResponseLength bytes. The message carries detail for
        /// display.
        /// </summary>
        EscPosReturnStateEnum CheckState(byte[] response, out CheckPrinterStateMessage message);


        /// <summary>
        /// 响应值长度
        /// </summary>
        int ResponseLength { get; }
    }


}
