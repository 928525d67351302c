/*
 * Turns product and hotkey data into text commands for a barcode scale, sends them over TCP and
 * keeps a copy in a per-device temp file. DownloadPLU builds one "!0V" line per product, and
 * DownloadHotkey groups hotkeys into "!0L" lines of 36 keys each. Both pass their line list to the
 * string CommandSend, which connects with a two-second wait, sends each line and reads one reply
 * before the next. ChineseToCoding turns a product name into two-digit numbers, one per encoded
 * byte. Between calls the code shares only the Temp folder under the application startup path.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    public class DahuaBarcodeScaleDevice : IBarcodeScaleDevice
    {
        /// <summary>
        /// Returns true only when every product has a PLU code and the send succeeds. msg gathers
        /// notes about truncated PLU codes, or the exception text if something throws.
        /// </summary>
        public bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {
            msg = "";
            bool result = false;
            try
            {
                List<byte> commands = new List<byte>();
                List<string> cmdList = new List<string>();
                StringBuilder sb = new StringBuilder();
                var errMsg = "";
                bool isErrMsg = false;
                foreach (ProductForBarcodeScaleDto product in products)
                {
                    // An empty PLU code stops the loop. No command is sent, and the error text is
                    // written to the temp file in place of the commands.
                    if (string.IsNullOrEmpty(product.PluCode))
                    {
                        errMsg = $"商品[{product.name}]PLU格式错误，PLU码范围为(0001~4000)！";
                        isErrMsg = true;
                        break;
                    }
                    //不满4位补0
                    if (product.PluCode.Length < 4)
                    {
                        // Short codes are padded with zeros, so "12" becomes "0012".
                        product.PluCode = product.PluCode.PadLeft(4, '0');
                    }
                    else if (product.PluCode.Length > 4)
                    {
                        // Long codes keep their last four characters, so "123456" becomes "3456".
                        // The shortened code is written back to the product object.
                        product.PluCode = product.PluCode.Substring(product.PluCode.Length - 4, 4);
                        // The first truncation starts msg with a heading. Each later one adds an
                        // indented line with the product name and its new code.
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg += $"PLU超出称要求长度（4位）已自动截断，商品:{product.name} PLU:{product.PluCode}";
                        }
                        else
                        {
                            msg += $"\n                                    商品:{product.name} PLU:{product.PluCode}";
                        }
                    }
                    // The first two barcode characters are sent as the barcode attribute field. A
                    // barcode shorter than two characters throws here, and the catch returns
                    // false.
                    var prefix = product.barcode.Substring(0, 2);
                    // The price is sent as a six-digit count of cents. For example, 12.5 becomes
                    // 1250, which is written as "001250".
                    var salePriceNumber = Math.Round(product.sellPrice * 100);
                    var price = string.Format("{0:d6}", Convert.ToInt32(salePriceNumber));
                    // Shelf life is padded to three digits, and longer values keep their last
                    // three: 7 gives "007" and 1200 gives "200".
                    var shelfDays = product.shelfLife.ToString().PadLeft(3, '0');
                    if (shelfDays.Length > 3) shelfDays = shelfDays.Substring(shelfDays.Length - 3, 3);
                    // A new builder for each product keeps each command line separate.
                    sb = new StringBuilder();
                    // The line is a run of fixed fields in this order: header, PLU, A, barcode,
                    // price, counting flag, shelf days, attribute, discount fields, zero fields,
                    // then the name between the B and C markers.
                    sb.Append("!0V");
                    sb.Append(product.PluCode); //1-4
                    sb.Append("A");
                    sb.Append(product.barcode);
                    sb.Append(price);
                    sb.Append($"{(product.isCounting == 1 ? "1" : "0")}"); //计数开关
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append(shelfDays); // product.shelfLife
                    sb.Append(prefix); //条码属性
                    sb.Append("00"); //折扣开关
                    sb.Append("0000000000000"); //折扣价格
                    sb.Append("00000"); //折扣百分比，留空
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("00");
                    sb.Append("B");
                    sb.Append(ChineseToCoding(product.name));
                    sb.Append("C");
                    sb.Append("00");
                    sb.Append("D");
                    sb.Append("00");
                    sb.Append("E");
                    // Each product line ends in CRLF, and CommandSend sends each line as its own
                    // message.
                    sb.Append("\r\n");
                    cmdList.Add(sb.ToString());
                }
                // If a PLU error occurred, nothing is sent and result stays false.
                if (!isErrMsg)
                    result = CommandSend(device.Ip, device.Port, cmdList);
                // The temp copy is written whether the send succeeded or failed.
                if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\Temp"))
                {
                    Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Temp");
                }
                // The file is named after the device Uid and replaced on each call. Since every
                // command already ends in CRLF, adding NewLine puts a blank line between commands.
                var pluFile = Path.Combine(System.Windows.Forms.Application.StartupPath, $"Temp\\{device.Uid}.plu");
                if (File.Exists(pluFile)) File.Delete(pluFile);
                if (!string.IsNullOrEmpty(errMsg)) File.WriteAllText(pluFile, errMsg, Encoding.Unicode);
                else
                {
                    var tmpmsg = "";
                    if (cmdList != null && cmdList.Count > 0)
                    {
                        foreach (var c in cmdList)
                        {
                            tmpmsg += c + System.Environment.NewLine;
                        }
                    }
                    File.WriteAllText(pluFile, tmpmsg, Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // The full exception text replaces any truncation notes already in msg.
                msg = ex.ToString();
                return false;
            }
            return result;
        }

        public bool ClearPLU(string ip, int port)
        {
            return true;
        }

        /// <summary>
        /// More than 71 hotkeys are rejected only when the device type is DaHuaBarcodeScale. Other
        /// types go straight to row building.
        /// </summary>
        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            bool result = false;
            
            msg = "";
            try
            {
                if (hotkeys.ToList().Count > 71 && device.DeviceType == BarcodeScaleDeviceType.DaHuaBarcodeScale)
                {
                    msg = " 热键不能大于71个，请修改!";
                    return result;
                }
                StringBuilder sb = new StringBuilder();

                // Hotkeys are sorted by page, then by key. The row and gap logic below depends on
                // keys rising within a row.
                hotkeys = hotkeys.OrderBy(o => o.ButtonPageIndex).ThenBy(o => o.Key).ToList();

                // Setting row to -1 makes the first item open a row. key holds the previous key
                // number, and ink marks a row that has just opened so the gap fill is skipped.
                int row = -1;
                int key = 0;
                bool ink = false;

                //临时写入信息
                var tmpmsg = "";

                List<string> cmdList = new List<string>();
                foreach (HotkeyItem item in hotkeys)
                {
                    // Keys 1–36 fall in row 0, and keys 37–72 fall in row 1.
                    int newrow = (item.Key - 1) / 36;
                    if (newrow != row)
                    {
                        ink = true;
                        row = newrow;
                        // The row being built is closed with "B" and a line break before a new row
                        // header starts.
                        if (sb.Length > 0)
                        {
                            sb.Append("B");
                            sb.AppendLine();
                            cmdList.Add(sb.ToString());

                            tmpmsg += sb.ToString();
                            sb = new StringBuilder();
                        }
                        // Row 0 gives the header "!0L00A".
                        sb.Append(string.Format("!0L{0:d2}A", row));
                        // Each empty slot before the first key in a row is four spaces. Key 3
                        // gives two blanks, key 37 gives none, and key 36 gives -1, so the loop
                        // adds none.
                        int tmpkey = (item.Key % 36) - 1;
                        for (int i = 0; i < tmpkey; i++)
                        {
                            sb.Append("    ");
                        }
                    }
                    // Within a row, skipped keys are filled with blanks. If the previous key was 5
                    // and this one is 8, two four-space slots are added.
                    int nowkey = item.Key - key;
                    if (key > 0 && nowkey > 1 && !ink)
                    {
                        for (int j = 0; j < (nowkey - 1); j++)
                        {
                            sb.Append("    ");
                        }
                    }

                    // Codes shorter than four digits are zero-padded. Longer codes go out at full
                    // length, not truncated as in DownloadPLU.
                    sb.Append(item.PluCode.PadLeft(4, '0'));
                    key = item.Key;
                    ink = false;
                }
                // The last row is closed after the loop. With no hotkeys at all, the single line
                // sent is "B" and a line break.
                sb.Append("B");
                sb.AppendLine();
                cmdList.Add(sb.ToString());

                tmpmsg += sb.ToString();
                result = CommandSend(device.Ip, device.Port, cmdList);

                if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\Temp"))
                {
                    Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Temp");
                }
                var hotkeyFile = Path.Combine(System.Windows.Forms.Application.StartupPath, $"Temp\\{device.Uid}.hotkey");
                if (File.Exists(hotkeyFile)) File.Delete(hotkeyFile);
                File.WriteAllText(hotkeyFile, tmpmsg, Encoding.Unicode);
            }
            catch(Exception ex) { result = false; msg = ex.Message; }
            return result;
        }

        /// <summary>
        /// Both CommandSend methods pass a plain object as state, so the cast gives null and
        /// EndConnect is skipped. Connection state is read from Socket.Connected instead.
        /// </summary>
        private void Connected(IAsyncResult ar)
        {
            Socket client = ar.AsyncState as Socket;
            //此方法将完成连接异步请求的挂起操作。
            client?.EndConnect(ar);
        }
        /// <summary>
        /// Returns false without throwing if the socket has not connected within 2000 ms. Each
        /// command is encoded with Encoding.Default.
        /// </summary>
        private bool CommandSend(string ip, int port, List<string> commands)
        {
            bool result = false;
            try
            {
                //客户端采用的 Socket 对象
                using (var clientSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    //用客户端的Socket对象连接服务器，第一个参数为服务器IP地址，第二
                    //个为服务器端口，第三个是连接完成时的回调委托，
                    //第四个是传递给回调的状态对象。 
                    IAsyncResult iarConnect = clientSocket.BeginConnect(ip, port, new AsyncCallback(Connected), new object());
                    // The result of WaitOne is ignored, and the check below decides whether
                    // anything is sent.
                    iarConnect.AsyncWaitHandle.WaitOne(2000, false);//等异步的完成，或超时2000毫秒后继续。
                    if (clientSocket.Connected)
                    {
                        // If the scale stays silent past this timeout, Receive throws. The catch
                        // logs the error and the method returns false.
                        clientSocket.ReceiveTimeout = 2000;
                        foreach (var command in commands)
                        {
                            clientSocket.Send(Encoding.Default.GetBytes(command));
                            //接收秤的返回值。
                            var buffer = new Byte[1024];
                            // Waits for one reply per command before sending the next, so the
                            // scale acknowledges each line; a scale that never replies times out
                            // and the send fails.
                            clientSocket.Receive(buffer);
                        }
                        clientSocket.Close();//关闭Socket对象，防止由于循环发送，连接多个服务器并绑定，造成内存溢出等问题。
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any connect, send or receive error ends up here and is logged with the IP and
                // port.
                LoggerFactory.GetLogger().ErrorAsync($"大华连接条码秤失败：IP: {ip}, Port: {port},{ex.ToString()}");
            }
            return result;
        }

        /// <summary>
        /// Sends the whole byte list as one message and reads a single reply, with the same
        /// two-second connect and receive limits.
        /// </summary>
        private bool CommandSend(string ip, int port, List<byte> commands)
        {
            bool result = false;
            try
            {
                //客户端采用的 Socket 对象
                using (var clientSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    //用客户端的Socket对象连接服务器，第一个参数为服务器IP地址，第二
                    //个为服务器端口，第三个是连接完成时的回调委托，
                    //第四个是传递给回调的状态对象。 
                    IAsyncResult iarConnect = clientSocket.BeginConnect(ip, port, new AsyncCallback(Connected), new object());
                    iarConnect.AsyncWaitHandle.WaitOne(2000, false);//等异步的完成，或超时2000毫秒后继续。
                    if (clientSocket.Connected)
                    {
                        clientSocket.ReceiveTimeout = 2000;
                        clientSocket.Send(commands.ToArray<byte>());
                        //接收秤的返回值。
                        var buffer = new Byte[1024];
                        clientSocket.Receive(buffer);
                        clientSocket.Close();//关闭Socket对象，防止由于循环发送，连接多个服务器并绑定，造成内存溢出等问题。
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"大华连接条码秤失败：IP: {ip}, Port:{port},{ex.ToString()}");
            }
            return result;
        }

        /// <summary>
        /// The name is passed through ToSBC, turned into bytes with Encoding.Default, and each byte
        /// is written as the two-digit absolute value of byte minus 160. Byte 176 gives "16", 161
        /// gives "01", and ASCII 'A' (65) gives "95".
        /// </summary>
        private string ChineseToCoding(string chinese)
        {
            chinese = chinese.ToSBC();
            var tmpchinse = Encoding.Default.GetBytes(chinese);
            StringBuilder sb = new StringBuilder();
            foreach (var ch in tmpchinse)
            {
                sb.Append(string.Format("{0:d2}", Math.Abs(ch - 160)));
            }
            return sb.ToString();
        }
    }
}
