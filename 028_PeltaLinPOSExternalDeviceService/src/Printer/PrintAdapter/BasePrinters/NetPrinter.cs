/*
 * Sends a print task to a network printer as a sequence of protocol commands over a socket taken
 * from SocketPool. Subclasses supply the commands by overriding BuildPrintData; the defaults here
 * return empty arrays, which make Print fail before any connection is made. Each command's bytes
 * are written in order. A command that is an IPrintStateProtocol also has its reply read and
 * checked, so a bad state can stop the rest of the sequence.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using System.Net.Sockets;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class NetPrinter : BasePrinter, IPrintProtocoAdapter, IPrintAdapter
    {
        public NetPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        /// <summary>
        /// 获取或设置端口
        /// </summary>
        public int Port { get; protected internal set; }

        /// <summary>
        /// 获取或设置地址
        /// </summary>
        public string Address { get; protected internal set; }

        /// <summary>
        /// Accepts any non-empty Address and a Port of zero or more; it does not try to connect.
        /// </summary>
        public virtual bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(Address))
            {
                return false;
            }

            if (Port < 0)
            {
                return false;
            }

            return true;
        }

        public virtual bool Print(PrintTask printTask,out string msg)
        {

            var invokeLog = "";

            IPrintProtocol[] builds = BuildPrintData(printTask);

            if (builds == null || builds.Length == 0)
            {
                msg = "打印协议未正常准备！";
                LoggerFactory.GetLogger().ErrorAsync(string.Format("打印协议未正常准备！{0}",GetPrintAdapterId(printTask.PrintAction)));
                return false;
            }

            try
            {

                // The wrapper is disposed at the end of the using block. If it reports no
                // connection, nothing is sent and Print returns false with msg as GetSocket left
                // it.
                using (SocketWrapper socketWrapper=SocketPool.GetSocket(Address,Port,out msg))
                {
                    if (socketWrapper.IsConnected)
                    {

                        foreach (var build in builds)
                        {

                            // invokeLog collects the type names of the commands already attempted,
                            // separated by semicolons, so the exception message shows how far the
                            // sequence got.
                            invokeLog =invokeLog+build.GetType()?.Name?.ToString()+";";
                            NetPrinterHepler.WriteRaw(socketWrapper.Socket, build.GetBytes());

                            if (build is IPrintStateProtocol printStateProtocol)
                            {
                                // The reply buffer is sized by the protocol's ResponseLength and
                                // is filled before CheckState reads it.
                                byte[] printStateBytes = new byte[printStateProtocol.ResponseLength];
                                NetPrinterHepler.ReadRaw(socketWrapper.Socket, printStateBytes);

                                EscPosReturnStateEnum pr = printStateProtocol.CheckState(printStateBytes, out CheckPrinterStateMessage message);
                                if (pr != EscPosReturnStateEnum.Normal)
                                {
                                    if (message != null)
                                    {
                                        msg = message.Message;
                                        LoggerFactory.GetLogger().ErrorAsync("打印出错，Msg:"+message.Message);
                                    }
                                    else
                                    {
                                        msg = "打印出错，未知错误类型！";
                                        LoggerFactory.GetLogger().ErrorAsync("打印出错，未知错误类型！");
                                    }
                                    // A Warning keeps msg and the log entry but continues with the
                                    // next command, so Print can still return true while msg holds
                                    // the warning text. Any other non-Normal state stops at once.
                                    if (pr == EscPosReturnStateEnum.Warning)
                                    {
                                        continue;
                                    }
                                    return false;
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch (System.Exception e)
            {
                msg = $"网络打印出错啦！已执行请求：{invokeLog}";
                LoggerFactory.GetLogger().ErrorAsync(msg,e);
            }
            return false;
        }

        public string GetPrintAdapterId(PrintAction printAction)
        {
            // The id joins the type's full name, the address and the port with no separators.
            return this.GetType().FullName + this.Address + this.Port;
        }

        /// <summary>
        /// 获取检查打印机状态命令序列
        /// </summary>
        /// <returns></returns>
        public virtual IPrintProtocol[] GetCheckPrinterStateCommand()
        {
            return new IPrintProtocol[0];
        }

        public virtual IPrintProtocol[] BuildPrintData(byte[] printData)
        {
            return new IPrintProtocol[0];
        }

        public virtual IPrintProtocol[] BuildPrintData(PrintTask task)
        {
            return new IPrintProtocol[0];
        }
    }
}
