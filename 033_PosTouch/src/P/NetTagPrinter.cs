/*
 * Sends label content to a network label printer over a TCP connection on a fixed port and reports
 * success as a bool; TagPrinter.DoPrint builds one on every label print, passing in IpAddress and
 * Content.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Net.Sockets;
using System.Text;

namespace PosTouch.P
{
    //网口标签打印机
    internal class NetTagPrinter : TagPrinter, IPrinter
    {
        private const int port = 9100; //固定的端口

        internal NetTagPrinter(string deviceName)
        {
            DeviceName = deviceName;
        }

        internal NetTagPrinter(string ipAddress, string content, bool isOpenBox)
        {
            IpAddress = ipAddress;
            Content = content;
            IsOpenBox = isOpenBox;
        }

        public bool Print(SubmitAction logWrite = null)
        {
            bool result = false;
            try
            {
                // An empty IpAddress skips the send but still returns true, so an instance built
                // with only a device name reports success without printing anything.
                if (!string.IsNullOrEmpty(IpAddress))
                {
                    using (TcpClient tcpclnt = new TcpClient(IpAddress, port))
                    {
                        using (NetworkStream stream = tcpclnt.GetStream())
                        {
                            write(stream, Content);
                            stream.Close();
                        }
                    }
                }
                result = true;
            }
            catch (Exception ex) //网口标签打印机不能正确判断是否连接上了，所以不写网络不通的判断
            {
                // Any failure to connect or write ends up here, is logged, and leaves the result
                // false.
                LoggerFactory.GetLogger().ErrorAsync("网口标签打印失败：" + ex.Message + "\r\n" + ex.StackTrace); //log
            }
            return result;
        }

        public void OpenBox()
        {
        }

        //写入打印数据
        private void write(NetworkStream stream, string value)
        {
            // Content is encoded with Encoding.Default and written to the stream in a single call.
            byte[] data = Encoding.Default.GetBytes(value);
            stream.Write(data, 0, data.Length);
        }
    }
}
