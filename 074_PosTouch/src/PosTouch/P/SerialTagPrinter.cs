/*
 * Sends a stored text payload to a serial-port label printer. The constructor keeps the port name,
 * content and box flag; Print checks that the port is present, opens it at 9600 baud with no
 * parity, writes the content and closes it, logging and returning false on any failure.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.P
{
    /// <summary>
    /// 用于串口标签打印
    /// </summary>
    class SerialTagPrinter : TagPrinter, IPrinter
    {
        internal SerialTagPrinter(string devicePort, string content, bool isOpenBox)
        {
            DeviceName = devicePort;
            Content = content;
            IsOpenBox = isOpenBox;
        }
         
         
        static object syncstate = new object();

        public bool Print(SubmitAction logWrite = null)
        {
            // The lock object is static, so prints from every instance in the process run one at a
            // time and never interleave.
            lock (syncstate)
            {
                try
                {
                    #region 判断是否为可用串口
                    if (!SerialPort.GetPortNames().Any(o => o == DeviceName))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(DeviceName + "串口标签打印机已经断开，请检查！");
                        return false;
                    }
                    #endregion

                    //初始化SerialPort类
                    using (SerialPort sp = new SerialPort(DeviceName, 9600, Parity.None)) { 
                        sp.Open();
                        // The encoding is set before Write so the string is sent in the system
                        // default code page instead of ASCII, the SerialPort default.
                        sp.Encoding = Encoding.Default;

                        sp.Write(Content);

                        sp.Close();
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("串口标签打印失败!", ex);
                    return false;
                }
            }
            return true;
        }

        public void OpenBox()
        {
        }
    }
}
