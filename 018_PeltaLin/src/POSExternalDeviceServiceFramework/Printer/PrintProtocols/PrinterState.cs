namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    /// <summary>
    /// 打印机状态
    /// </summary>
    public enum PrinterState
    {
        /// <summary>
        /// Normal is the only non-negative value. Every fault is negative, so "state &lt; 0" means
        /// the printer is not ready.
        /// </summary>
        Normal = 0,         //正常
        /// <summary>
        /// -1 is used when the state could not be read. It is distinct from the real faults from -2
        /// downward.
        /// </summary>
        Unknown = -1,       //未知
        Offline = -2,       //脱机
        OnlineErrorRecovery = -3,   //联机错误功能恢复
        MechanicalError = -4,       //机械装置错误
        ShaftOpened = -5,       //换注孔打开
        Error = -6,         //错误
        CutterPositionError = -7,  //切刀位置错误
        UnrecoverableError = -8,    //不可恢复错误
        RecoverableError = -9,      //可恢复错误
        /// <summary>
        /// A warning, not a stop. PaperRunOut (-11) is the state in which no paper is left.
        /// </summary>
        PaperWillRunOut = -10,      //纸将用尽
        PaperRunOut = -11,          //纸尽
        Feed = -12,                 //打印机供纸
        VoltageOver = -13,          //电压过高
        TemperatureOver = -14,      //温度过高
        PaperJam = -15,             //纸卡住
        /// <summary>
        /// Shares its description with CutterPositionError (-7), but the two values stay distinct
        /// and are told apart only by number.
        /// </summary>
        CutterError = -16,          //切刀位置错误  切纸刀
        /// <summary>
        /// The lowest value. A range check on known states runs from -17 to 0.
        /// </summary>
        NotPickUpPaper = -17        //纸张未取走  纸将用尽
    }
}

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Returns a bool to report whether sending the NOP over the socket succeeded.
    /// </summary>
    public delegate bool SendNopCallback(SocketWrapper socket);

    /// <summary>
    /// 收到NOP空操作包后的回调
    /// </summary>
    /// <returns>如果继续读取连接则返回true,否则返回false</returns>
    public delegate bool IsRecordNopCallback();

    /// <summary>
    /// 简单打印出票尺寸
    /// </summary>
    public enum SimplePrintTicketSize
    {
        /// <summary>
        /// 58mm
        /// </summary>
        Ticket58 = 0,

        /// <summary>
        /// 80mm
        /// </summary>
        Ticket80 = 1,

        /// <summary>
        /// 110mm
        /// </summary>
        Ticket110 = 2,
    }
}
