/*
 * Writes label content to a label printer on a named serial port after checking that the port
 * exists; a shared static lock makes every instance print one at a time.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    //串口标签打印机
    internal class SerialTagPrinter : TagPrinter, IPrinter
    {
        private static object syncstate = new object();

        internal SerialTagPrinter(string devicePort, string content, bool isOpenBox)
        {
            DeviceName = devicePort;
            Content = content;
            IsOpenBox = isOpenBox;
        }

        public bool Print(SubmitAction logWrite = null)
        {
            lock (syncstate)
            {
                try
                {
                    // Port names are compared with exact, case-sensitive string equality, so any
                    // name not in the system list is logged and returns false before a port is
                    // opened.
                    var ports = SerialPort.GetPortNames();
                    bool isHasThePort = ports.Any(o => o == DeviceName);
                    if (!isHasThePort)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(this.DeviceName + "串口标签打印机已经断开，请检查！"); //log
                        return false;
                    }

                    // The port runs at 9600 baud with no parity, and its other line settings keep
                    // the SerialPort defaults; any exception from opening or writing is logged and
                    // returns false.
                    using (SerialPort port = new SerialPort(DeviceName, 9600, Parity.None))
                    {
                        port.Open();//打开串口
                        port.Encoding = Encoding.Default;
                        port.Write(Content); //写数据  
                        port.Close();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("串口标签打印失败!", ex); //log
                    return false;
                }
            }
        }

        public void OpenBox()
        {
        }
    }
}
