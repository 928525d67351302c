/*
 * Drives a kitchen display window that binds a KDSServer as its data context, keeps a USB serial
 * scanner connected, and turns each scanned or typed pickup code into a TV call-screen message and
 * an order-ready notice. The constructor starts the server, restores the first saved TV address,
 * and tries to open the scanner port on a worker task, while a 3-second timer retries whenever the
 * port is missing or closed. Serial text builds up in scanBuffer until a complete p={...} fragment
 * arrives. The number is then extracted and looked up, first as a kitchen order and then as a
 * socket order by day sequence, and a notice is sent according to the order source. Closing the
 * window saves every TV address and releases the server, the port and the timer.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.KDS.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.IO.Ports;
using System.Net;
using System.Timers;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Threading;

namespace PeltaLin.KDS
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Resolved once when the field is initialised and shared by the constructor, OnClosing and
        /// the scan handler, including from worker tasks.
        /// </summary>
        private PeltaLin.Domain.Repositories.ISystemSettingRepository settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

        /// <summary>
        /// Tick count taken at construction; Window_Loaded reports the difference as the window's
        /// startup time.
        /// </summary>
        private ulong beginTime;

        /// <summary>
        /// Hex USB identifiers that ComPortNames matches against device keys in the registry to
        /// find the scanner's COM port.
        /// </summary>
        private const string VID = "2DD6";

        private const string PID = "26EA";

        /// <summary>
        /// Serves both as the window's binding source and as the sender of TV messages and meal
        /// notices.
        /// </summary>
        private KDSServer kDSServer;

        /// <summary>
        /// Its Elapsed event runs on a thread-pool thread, so Execute changes the status text only
        /// through the Dispatcher.
        /// </summary>
        private System.Timers.Timer t;

        /// <summary>
        /// Stays null until OpenSerialPort finds a matching port, is then reused on every retry,
        /// and is set back to null in OnClosing.
        /// </summary>
        private SerialPort mySerialPort;

        /// <summary>
        /// Keeps partial scanner text across DataReceived events and is emptied once a complete
        /// code has been taken out.
        /// </summary>
        private string scanBuffer = string.Empty;

        public MainWindow()
        {
            // The timestamp is taken before InitializeComponent, so the reported load time
            // includes building the XAML.
            beginTime = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            InitializeComponent();
            kDSServer = new KDSServer();
            this.DataContext = kDSServer;

            // Opening the port on a worker task keeps the registry walk and Open off the UI
            // thread; this task and the timer can both end up calling OpenSerialPort.
            Task.Factory.StartNew(()=> { OpenSerialPort(); });

            kDSServer.Start();
            // The setting is a semicolon-separated list and only its first entry becomes the
            // primary address. An empty setting splits into one empty string, so IpAddress becomes
            // "" rather than null.
            var ips = settingRepository.GetValue(SystemSettingKey.KitchenTvIpList, "").Split(';');
            kDSServer.IpAddress = ips.FirstOrDefault();

            //系统计时器
            this.t = (new System.Timers.Timer(3000));
            this.t.Elapsed += new System.Timers.ElapsedEventHandler(Execute);
            this.t.AutoReset = true;　　//设置是执行一次（false）还是一直执行(true)；
            this.t.Enabled = true;
            this.t.Start();
        }

        /// <summary>
        /// Retry hook run every 3 seconds: if the port is null or closed it shows the disconnected
        /// status and calls OpenSerialPort on the timer thread; an open port leaves it idle.
        /// </summary>
        private void Execute(object sender, ElapsedEventArgs e)
        {
            if (mySerialPort == null || !mySerialPort.IsOpen)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.TxtMsg.Text = "扫码设备未连接!";
                }));
                OpenSerialPort();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

            // Builds the saved list as the primary address followed by the extra items. Example:
            // primary "A" with items "B" and "C" gives "A;B;C", and with no items it gives "A;".
            // The constructor reads back only the first entry.
            string ips = kDSServer.IpAddress + ";";

            if (kDSServer.KDSServerItems != null && kDSServer.KDSServerItems.Any())
            {
                ips = ips + string.Join(";", kDSServer.KDSServerItems?.Select(o => o.IpAddress));
            }

            settingRepository.Set(SystemSettingKey.KitchenTvIpList, ips,"TV显示屏IP地址");

            // The server is shut down first, then the scanner port is closed, disposed and
            // cleared, and the timer is stopped last.
            kDSServer?.CloseService();

            mySerialPort?.Close();
            mySerialPort?.Dispose();
            mySerialPort = null;

            t.Stop();
            t.Dispose();
            t = null;
            base.OnClosing(e);
        }

        /// <summary>
        /// Finds the first present COM port whose device matches VID/PID, creates or reuses the
        /// SerialPort, applies 9600 baud, 8 data bits, no parity, one stop bit and no handshake,
        /// then opens it. If no port matches, only the disconnected status is shown. Any exception,
        /// for example from a port already in use, is logged and the status text is left as it was.
        /// </summary>
        private void OpenSerialPort()
        {
            try
            {
                List<string> ComPorts = ComPortNames(VID, PID);
                if (!(string.IsNullOrEmpty(ComPorts?.FirstOrDefault())))
                {
                    if (null == mySerialPort)
                    {
                        mySerialPort = new SerialPort(ComPorts?.FirstOrDefault());
                    }

                    // SerialPort does not allow PortName to be changed while the port is open, so
                    // the port is closed before being reconfigured on each retry.
                    mySerialPort.Close();//先关闭 确保状态关闭
                    mySerialPort.PortName = ComPorts.FirstOrDefault();

                    mySerialPort.Parity = Parity.None; //无 
                    mySerialPort.BaudRate = 9600;
                    mySerialPort.StopBits = StopBits.One;//1位停止位
                    mySerialPort.ReadTimeout = 500;// 设置超时读取时间
                    mySerialPort.DataBits = 8;//数据位
                    mySerialPort.Handshake = Handshake.None;//无握手协议              
                    mySerialPort.DtrEnable = false; // 串口不可用／禁止数据终端就绪
                    mySerialPort.RtsEnable = false;// 串口不可用／禁止请求发送 

                    // Removing the handler before adding it keeps exactly one subscription, even
                    // though the timer can call this method many times on the same SerialPort.
                    mySerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceivedHandler);
                    mySerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
                    mySerialPort.Open();

                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.TxtMsg.Text = "扫码设备已连接!";
                    }));
                }

                // Covers both the case where no matching port was found and the case where Open
                // did not leave the port open.
                if (mySerialPort == null || !mySerialPort.IsOpen)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.TxtMsg.Text = "扫码设备未连接!";
                    }));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("二维码读卡器连接失败:" + ex.ToString());
            }
        }

        /// <summary>
        /// The button's own caption holds the connection state. The connected caption switches back
        /// to "connect" and clears IsConnect; any other caption tries to connect.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtIp.Text))
            {
                PeltaLin.UIKit.Controls.MessageBox.OKShow(null, "请填写电视TV显示屏IP！", "提醒");
                return;
            }
            var btn = sender as System.Windows.Controls.Button;
            if (btn.Content == (object)"电视已连接！")
            {
                btn.Content = "连接电视";
                kDSServer.IsConnect = false;
            }
            else
            {
                // Text that does not parse as an IP address returns without any message.
                IPAddress address = new IPAddress(0);
                if (!IPAddress.TryParse(txtIp.Text.Trim(), out address))
                {
                    return;
                }

                // Pings with a 30 ms timeout. Only a successful reply sets the connected caption
                // and IsConnect; a failure leaves both unchanged and shows nothing.
                Ping ping = new Ping();
                var reply = ping.Send(txtIp.Text.Trim(), 30);
                if (reply.Status == IPStatus.Success)
                {
                    btn.Content = "电视已连接！";
                    kDSServer.IsConnect = true;
                }
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread, so every UI change goes through the Dispatcher,
        /// and the lookups and notices here run on that same thread.
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort sp = (SerialPort)sender;

                byte[] buf = new byte[9600];
                // Only the bytes waiting when the event fires are read; they are kept with earlier
                // events' text until a complete p={...} is present. More than 9600 waiting bytes
                // makes Read throw, which the catch below logs.
                int count = sp.BaseStream.Read(buf, 0, sp.BytesToRead);

                string Line = Encoding.UTF8.GetString(buf, 0, count);

                // If the stream read returned nothing, ReadExisting serves as a fallback for
                // whatever text the port has buffered.
                if (string.IsNullOrEmpty(Line))
                {
                    Line = sp.ReadExisting();
                }

                scanBuffer += Line;
                // A code counts as complete once "p={" is followed somewhere later by "}".
                // Example: one event brings "...p={A1", which stays buffered; the next brings
                // "2}", so the buffer becomes "...p={A12}" and the whole buffer, prefix included,
                // is processed.
                int braceStart = scanBuffer.IndexOf("p={");
                if (braceStart < 0 || scanBuffer.IndexOf("}", braceStart) < 0)
                {
                    return;
                }
                Line = scanBuffer;
                scanBuffer = string.Empty;

                // Text without this marker is dropped, because the buffer has already been
                // cleared.
                if (Line.Contains("kds://callscreen.example"))
                {
                    LoggerFactory.GetLogger().ErrorAsync("二维码读卡器读取内容:" + Line);

                    // The number name is the text between the first "p={" and the first "}". A
                    // malformed payload yields an empty string instead of an exception.
                    string numberName = MidStrEx_New(Line, "p={", "}");

                    LoggerFactory.GetLogger().ErrorAsync("二维码读卡器解析内容:" + numberName);

                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.TxtMsg1.Text = numberName;
                    }));

                    IKitchenOrderRepository kdsOrderRepository = InstanceFactory.Current.GetInstance<IKitchenOrderRepository>();
                    IProductOrderRepository orderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();

                    LoggerFactory.GetLogger().ErrorAsync("开始查找KdsOrder信息");

                    var KdsOrder = kdsOrderRepository.GetKitchenOrdersForKDSNumberName(numberName);

                    LoggerFactory.GetLogger().ErrorAsync("发送KdsOrder信息到显示屏上");

                    // The TV message is sent on a worker task, separate from the notice path. It
                    // uses the KdsOrder already looked up, so a missing kitchen order sends null
                    // type and source fields. It also saves the number as the current call number.
                    Task.Factory.StartNew(() =>
                    {
                        TVModel tVModel2 = new TVModel
                        {
                            operateType = 1241,
                            numberName = numberName,
                            callTvMarkVo = new PeltaLin.Domain.Objects.TvMarkVoModel
                            {
                                numberName = numberName,
                                orderType = KdsOrder?.OrderType,
                                orderSource = KdsOrder?.OrderSource,
                                deliveryType = KdsOrder?.DeliveryType
                            }
                        };

                        settingRepository.Set(SystemSettingKey.CallNumber, numberName, "");

                        kDSServer.VerfyClient(tVModel2);
                    });

                    // Used only when no kitchen order matches. If the day-sequence lookup also
                    // fails, the handler returns before any notice or voice announcement.
                    SocketOrder socketOrder = null;

                    if (KdsOrder == null)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取不到KdsOrder信息");
                        socketOrder = orderRepository.GetSocketOrderByDaySeq(numberName);

                        if (socketOrder == null)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("获取不到socketOrder信息");
                            return;
                        }
                    }

                    string msg = string.Empty;

                    MealNoticeRequestModel mealNoticeRequestModel = new MealNoticeRequestModel();

                    // Chooses the notice by order source: an empty source, or one containing ZIYIN
                    // in any letter case, gets MealNotice with the order id, item names and
                    // remarks; any other source gets preparationMealComplete with the platform
                    // order number.
                    if (KdsOrder != null)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取到了KdsOrder信息");
                        var items = kdsOrderRepository.GetKdsOrderItemByOrderId(KdsOrder.Uid);
                        // A null OrderId becomes 0 in the request.
                        mealNoticeRequestModel.orderId = KdsOrder.OrderId.GetValueOrDefault();
                        if (items != null && items.Any())
                        {
                            var itemNames = items.Select(T => T.name);
                            if (itemNames != null && itemNames.Count() > 0)
                            {
                                // Item names are joined with commas, so items "A" and "B" give
                                // "A,B"; with no items orderDetail stays unset.
                                mealNoticeRequestModel.orderDetail = string.Join(",", itemNames);
                            }
                        }
                        mealNoticeRequestModel.remark = KdsOrder.Remarks;

                        if (string.IsNullOrEmpty(KdsOrder.OrderSource) || KdsOrder.OrderSource.ToUpper().Contains("ZIYIN"))
                        {
                            LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知");
                            kDSServer.MealNotice(mealNoticeRequestModel, out msg);
                        }
                        else
                        {
                            LoggerFactory.GetLogger().ErrorAsync("发送外卖平台出餐通知");
                            kDSServer.preparationMealComplete(KdsOrder.WebOrderNo, out msg);
                        }
                    }
                    else if (socketOrder != null)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取到了socketOrder信息");
                        mealNoticeRequestModel.orderId = socketOrder.Id;
                        if (socketOrder.orderItems != null && socketOrder.orderItems.Any())
                        {
                            var itemNames = socketOrder.orderItems.Select(T => T.ProductName);
                            if (itemNames != null && itemNames.Count() > 0)
                            {
                                mealNoticeRequestModel.orderDetail = string.Join(",", itemNames);
                            }
                        }

                        if (string.IsNullOrEmpty(socketOrder.OrderSource) || socketOrder.OrderSource.ToUpper().Contains("ZIYIN"))
                        {
                            LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知");
                            kDSServer.MealNotice(mealNoticeRequestModel, out msg);
                        }
                        else
                        {
                            LoggerFactory.GetLogger().ErrorAsync("发送外卖平台出餐通知");
                            kDSServer.preparationMealComplete(socketOrder.OrderNO, out msg);
                        }
                    }
                    // The voice announcement runs only after one of the two orders has been found.
                    // If the service object cannot be cast to ISpeekVoice, the exception is caught
                    // and logged below.
                    var speekVoice = (ISpeekVoice)ObjectsContainer.GetObject<PeltaLin.Domain.Services.IVoiceServices>(false);
                    speekVoice.GetVoice($"{numberName}请取餐");
                }
            }
            catch (Exception ex)
            {
                // Logs any failure. By this point scanBuffer has already been cleared for a
                // complete code, so the next scan starts fresh.
                LoggerFactory.GetLogger().ErrorAsync($"二维码读卡器读取失败:{ex}");
            }
        }
        #region 二维码相关
        /// <summary>   
        /// 获取指定VID ＆ PID的Com口名称集合
        /// </summary>
        /// <param name="VID">供应商ID的十六进制</param>
        /// <param name="PID">产品ID的十六进制</param>
        /// <returns>匹配的Com口名称集合</returns>
        private static List<string> ComPortNames(String VID, String PID)
        {
            // Matches device key names that start with VID_ and PID_ in either letter case. The
            // unescaped dot accepts any single separator character, such as the "&" in
            // "VID_xxxx&PID_xxxx".
            Regex _rxVID = new Regex("^VID_" + VID + ".PID_" + PID, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            List<string> comports = new List<string>(); RegistryKey rk1 = Registry.LocalMachine;
            // Walks three levels below HKLM\SYSTEM\CurrentControlSet\Enum: bus keys, then the
            // device keys that match the regex, then instance keys, whose Device Parameters subkey
            // holds PortName.
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");
            foreach (string s1 in rk2.GetSubKeyNames())
            {
                RegistryKey rk3 = rk2.OpenSubKey(s1);
                foreach (string s2 in rk3.GetSubKeyNames())
                {
                    if (_rxVID.Match(s2).Success)
                    {
                        RegistryKey rk4 = rk3.OpenSubKey(s2);
                        foreach (string s3 in rk4.GetSubKeyNames())
                        {
                            RegistryKey rk5 = rk4.OpenSubKey(s3);
                            string loc = (string)rk5.GetValue("LocationInformation", "");
                            RegistryKey rk6 = rk5.OpenSubKey("Device Parameters");
                            string portName = (string)rk6.GetValue("PortName", "");
                            // A port is kept only if the system currently lists it, which filters
                            // out registry entries left behind by devices that are unplugged.
                            // Several ports can match, and callers use the first one.
                            if (!string.IsNullOrEmpty(portName) && SerialPort.GetPortNames().Contains(portName) == true)
                                comports.Add((string)rk6.GetValue("PortName", ""));
                        }
                    }
                }
            }
            return comports;
        }

        /// <summary>
        /// Takes the text between startstr and the first endstr. The fixed +3 equals the length of
        /// "p={", the only start marker callers pass. Example: "x p={A12} y" gives a start of
        /// 2+3=5, an end of 8 and a result of "A12". If no "}" follows the start, Substring gets a
        /// negative length and throws; the exception is logged and "" is returned.
        /// </summary>
        private string MidStrEx_New(string sourse, string startstr, string endstr)
        {
            try
            {
                int startindex = sourse.IndexOf(startstr) + 3;     //计算开始截取的index
                int endindex = sourse.IndexOf(endstr);
                string result = sourse.Substring(startindex, endindex - startindex);
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取内容解析失败:" + ex.ToString());
                return "";
            }
        }
        #endregion

        /// <summary>
        /// Adds an extra TV target with a loopback default address, creating the collection first
        /// if it is null. Its RemoveAction points back to kDSServer.RemoveItem so the item can
        /// delete itself.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (kDSServer.KDSServerItems == null)
            {
                kDSServer.KDSServerItems = new ObservableCollection<KDSServerItem>();
            }
            kDSServer.KDSServerItems.Add(new KDSServerItem() { IpAddress = "127.0.0.1", RemoveAction = kDSServer.RemoveItem });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reports the ticks elapsed since the constructor began as the window's load time.
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_KDSFORPC_TIME, (long)(DataReportServicesFactory.DataReportService.SafeGetTickCount() - beginTime));
        }

        /// <summary>
        /// Keyboard path for a code typed or sent into the text box. On Enter it extracts the
        /// number and sends the same notices as the serial path, but it runs the lookups on the UI
        /// thread, does not save the call number, makes no voice announcement and leaves the box
        /// text in place.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textblock = sender as System.Windows.Controls.TextBox;
                var numberName = textblock.Text;
                LoggerFactory.GetLogger().ErrorAsync("二维码读卡器读取内容:" + numberName);
                numberName = MidStrEx_New(numberName, "p={", "}");
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.TxtMsg1.Text = numberName;
                }));

                // Unlike the serial path, this TV message carries only the operation type and the
                // number, with no order details.
                Task.Factory.StartNew(() =>
                {
                    TVModel tVModel = new TVModel
                    {
                        operateType = 1241,
                        numberName = numberName,
                    };

                    kDSServer.VerfyClient(tVModel);
                });

                IKitchenOrderRepository kdsOrderRepository = InstanceFactory.Current.GetInstance<IKitchenOrderRepository>();
                IProductOrderRepository orderRepository = InstanceFactory.Current.GetInstance<IProductOrderRepository>();

                var KdsOrder = kdsOrderRepository.GetKitchenOrdersForKDSNumberName(numberName);

                SocketOrder socketOrder = null;

                if (KdsOrder == null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取不到KdsOrder信息");
                    socketOrder = orderRepository.GetSocketOrderByDaySeq(numberName);
                    if (socketOrder == null)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取不到socketOrder信息");
                        return;
                    }
                }

                string msg = string.Empty;
                MealNoticeRequestModel mealNoticeRequestModel = new MealNoticeRequestModel();

                if (KdsOrder != null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取到了KdsOrder信息");
                    var items = kdsOrderRepository.GetKdsOrderItemByOrderId(KdsOrder.Uid);
                    mealNoticeRequestModel.orderId = KdsOrder.OrderId.GetValueOrDefault();
                    if (items != null && items.Any())
                    {
                        var itemNames = items.Select(T => T.name);
                        if (itemNames != null && itemNames.Count() > 0)
                        {
                            mealNoticeRequestModel.orderDetail = string.Join(",", itemNames);
                        }
                    }
                    mealNoticeRequestModel.remark = KdsOrder.Remarks;

                    if (string.IsNullOrEmpty(KdsOrder.OrderSource) || KdsOrder.OrderSource.ToUpper().Contains("ZIYIN"))
                    {
                        LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知");
                        kDSServer.MealNotice(mealNoticeRequestModel, out msg);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("发送外卖平台出餐通知");
                        kDSServer.preparationMealComplete(KdsOrder.WebOrderNo, out msg);
                    }
                }
                else if (socketOrder != null)
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取到了socketOrder信息");
                    mealNoticeRequestModel.orderId = socketOrder.Id;
                    if (socketOrder.orderItems != null && socketOrder.orderItems.Any())
                    {
                        var itemNames = socketOrder.orderItems.Select(T => T.ProductName);
                        if (itemNames != null && itemNames.Count() > 0)
                        {
                            mealNoticeRequestModel.orderDetail = string.Join(",", itemNames);
                        }
                    }

                    if (string.IsNullOrEmpty(socketOrder.OrderSource) || socketOrder.OrderSource.ToUpper().Contains("ZIYIN"))
                    {
                        LoggerFactory.GetLogger().ErrorAsync("发送微信取餐通知");
                        kDSServer.MealNotice(mealNoticeRequestModel, out msg);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("发送外卖平台出餐通知");
                        kDSServer.preparationMealComplete(socketOrder.OrderNO, out msg);
                    }
                }

            }
        }

        /// <summary>
        /// Typing the literal clear-screen command into the IP box and pressing Enter deletes every
        /// kitchen order, empties the box and sends a null message to the TV clients; any other
        /// text is ignored.
        /// </summary>
        private void txtIp_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textblock = sender as System.Windows.Controls.TextBox;
                if (textblock.Text.Equals("清屏"))
                {
                    IKitchenOrderRepository kdsOrderRepository = InstanceFactory.Current.GetInstance<IKitchenOrderRepository>();
                    kdsOrderRepository.DeleteAll();
                    textblock.Clear();
                    kDSServer.VerfyClient(null);
                }
            }
        }
    }
}
