/*
 * Drives a bank card terminal through the native BankTrans export of a DLL at a fixed path. A
 * fixed-width ANSI request string goes in, and the native code writes its reply into a 300-byte
 * buffer. CallDevice builds the request from a PayDeviceRequest with BuildRequestCommand, makes
 * the native call, parses the buffer with Analyze, and reports success only when the response code
 * is "00". CallOldDevice builds the same layout from loose string arguments and returns the parsed
 * result serialized to JSON. Enable and IsExist only check that the DLL file exists, which callers
 * can test before the first native call loads the library.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    public class ICBCMISPayDevice : IPayDevice
    {
        /// <summary>
        /// The DllImport below binds to this absolute path, so the DLL must be installed exactly
        /// here. Enable and IsExist test the same path.
        /// </summary>
        private const string ComponentPath = @"C:\gmc\ICBC\ICBCMIS_melbeza.dll";

        /// <summary>
        /// The native side writes its reply into the caller-owned byte array. The array must hold
        /// the 204 bytes Analyze reads (2+20+20+4+8+6+12+100+32).
        /// </summary>
        [DllImport(ComponentPath, EntryPoint = "BankTrans", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int BankTrans(string InputData, [MarshalAs(UnmanagedType.LPArray)]Byte[] OutPutData);

        public bool Enable
        {
            get { return System.IO.File.Exists(ComponentPath); }
        }

        public static bool IsExist
        {
            get
            {
                return File.Exists(ComponentPath);
            }
        }

        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            try
            {
                byte[] data = new byte[300];
                // Zero bytes matter because Analyze trims trailing '\0' from each field, so bytes
                // the device leaves unwritten become empty strings.
                for (int i = data.Length - 1; i >= 0; i--) data[i] = 0;
                var cmd = BuildRequestCommand(request);
                // The integer returned by the native call is discarded. Success is judged only
                // from the parsed response code.
                BankTrans(cmd,data);
                result = Analyze(data);
                return result.RetCode == "00";
            }
            catch (Exception ex)
            {
                // Any exception here falls through to a null result with false. Callers must
                // null-check result before using it.
                LoggerFactory.GetLogger().ErrorAsync("工行MIS Pos出错：" + ex.Message);
            }
            result = null;
            return false;
        }

        /// <summary>
        /// transType "00", "01" and "04" map to device codes 05, 04 and 13. Any other value appends
        /// nothing, so every later field shifts two characters left. amount must already be a digit
        /// string in cents. There is no try/catch, so native or formatting failures reach the
        /// caller.
        /// </summary>
        public StringBuilder CallOldDevice(string posId, string operId, string transType, string amount, string oldDate, string oldRefNo, string oldTraceNo, long ticketUid,string QRInfo, string PayCode,string OldPayCode)
        {
            StringBuilder requestMsg = new StringBuilder();
            requestMsg.Append(posId.PadRight(8));//终端号

            requestMsg.Append(operId.PadRight(8));//操作员号
            switch (transType)
            {
                case "00"://消费
                    requestMsg.Append("05");
                    break;
                case "01"://撤销
                    requestMsg.Append("04");
                    break;
                case "04"://补打印
                    requestMsg.Append("13");
                    break;
            }
            //交易金额
            requestMsg.Append(amount.PadLeft(12, '0'));
            //优惠金额
            requestMsg.Append("0".PadLeft(12, '0'));
            // oldDate is padded with '0' and then cut to 8 characters, so "123" becomes "12300000"
            // and longer input keeps its first 8 characters.
            requestMsg.Append(oldDate.PadRight(8, '0').Substring(0, 8));   //原交易日期 原交易参考号不为空时为必送项 消费与退货交易时，MIS POS系统同时采用参考号和日期查询原交易，二者或other就原交易作交易取消动作
            requestMsg.Append(oldRefNo.PadRight(8)); //原交易参考号 不为空时为必送项
            requestMsg.Append("0".PadLeft(6, '0'));//原批次号
            requestMsg.Append("".PadRight(15));   //原交易卡号
            requestMsg.Append("".PadRight(2));   //冲正原因
            //交易验证
            requestMsg.Append("".PadRight(37));//TP2数据 支持两个明文磁道，每个磁道最多37字符
            requestMsg.Append("".PadRight(104));//TP3数据 按金额加密后的数据
            // The ticket UID is always sent here, while BuildRequestCommand sends it only for
            // cancel and refund.
            requestMsg.Append(ticketUid.ToString().PadRight(32));  //POS终端自动产生的交易编号
            requestMsg.Append((oldTraceNo??"").PadRight(32));  //MIS返回的票据编号，MIS必须是原交易成功的交易凭证号；退货时为必送项，消费和撤消时为原交易的交易号
            requestMsg.Append("1");   //磁条综合POS数据

            byte[] data = new byte[300];
            for (int i = data.Length - 1; i >= 0; i--) data[i] = 0;
            BankTrans(requestMsg.ToString(), data);
            PayDeviceResult rs = Analyze(data);
            return new StringBuilder(JsonHelper.ToJson(rs));
        }

        /// <summary>
        /// 构建发送数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string BuildRequestCommand(PayDeviceRequest request)
        {
            // Field widths are 8,8,2,12,12,8,8,6,15,2,37,104,32,32,1, which gives 287 characters
            // when every value fits. PadRight never truncates, so an over-long PosId or OperId
            // shifts all following fields.
            StringBuilder requestMsg = new StringBuilder();
            try
            {
                requestMsg.Append(request.PosId.PadRight(8));//终端号
                requestMsg.Append(request.OperId.PadRight(8));//操作员号
                // isCancel is set for both Cancel and Refund. It decides whether the two trailing
                // 32-character identifier fields carry values or stay blank.
                bool isCancel = false;
                // A TransactionType with no case (for example Settlement) appends no code, which
                // shortens the message by two characters.
                switch (request.TransactionType)
                {
                    case TransactionType.Consumption://消费
                        requestMsg.Append("05");
                        break;
                    case TransactionType.Cancel://撤销
                        isCancel = true;
                        requestMsg.Append("04");
                        break;
                    case TransactionType.Refund://退货
                        isCancel = true;
                        requestMsg.Append("04");
                        break;
                    case TransactionType.RePrint://补打印
                        requestMsg.Append("13");
                        break;
                    case TransactionType.CheckBalance://查询余额
                        requestMsg.Append("10");
                        break;
                    case TransactionType.SignIn://签到
                        requestMsg.Append("09");
                        break;
                }
                //交易金额
                decimal amount = Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero);
                // Yuan are converted to cents with midpoint rounding away from zero: 12.345
                // becomes 1234.5, then 1235, then "000000001235".
                requestMsg.Append(amount.ToString().PadLeft(12, '0'));
                //优惠金额
                requestMsg.Append("0".PadLeft(12, '0'));
                // A non-empty OldDate shorter than 8 characters throws here, and the catch logs
                // the error and rethrows it.
                requestMsg.Append(string.IsNullOrEmpty(request.OldDate) ? "".PadRight(8) : request.OldDate.Substring(0, 8));   //原交易日期 原交易参考号不为空时为必送项 消费与退货交易时，MIS POS系统同时采用参考号和日期查询原交易，二者或other就原交易作交易取消动作
                // A null OldRefNo becomes eight spaces instead of throwing.
                requestMsg.Append((request.OldRefNo??"").PadRight(8)); //原交易参考号 不为空时为必送项
                requestMsg.Append("".PadLeft(6, '0'));//原批次号
                requestMsg.Append("".PadRight(15));   //原交易卡号
                requestMsg.Append("".PadRight(2));   //冲正原因
                //交易验证
                requestMsg.Append("".PadRight(37));//TP2数据 支持两个明文磁道，每个磁道最多37字符
                requestMsg.Append("".PadRight(104));//TP3数据 按金额加密后的数据
                requestMsg.Append((!isCancel ? "" : request.TicketUId).PadRight(32));  //POS终端自动产生的交易编号
                requestMsg.Append((!isCancel ? "" : (request.OldTraceNo??"")).PadRight(32));  //MIS返回的票据编号，MIS必须是原交易成功的交易凭证号；退货时为必送项，消费和撤消时为原交易的交易号
                requestMsg.Append("1");   //磁条综合POS数据
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("构造工行MIS Pos交易数据时出错：" + ex.Message);
                // Rethrowing makes CallDevice log a second time and return false with a null
                // result.
                throw;
            }
            return requestMsg.ToString();
        }

        /// <summary>
        /// 解析响应数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private PayDeviceResult Analyze(byte[] data)
        {
            PayDeviceResult result = new PayDeviceResult();
            // A zero-length array skips parsing and returns a result with RetCode null, so
            // CallDevice reports failure.
            if (data.Length>0)
            {
                try
                {
                    // The GetData closure advances lenStart on each call, so fields must be read
                    // in exactly the reply's layout order.
                    int lenStart = 0;
                    Encoding gb2312Encoding = Encoding.GetEncoding("gb2312");
                    Func<int, string> GetData = len =>
                    {
                        byte[] val = new byte[len];
                        // If a field would run past the buffer, val stays all zeros and trims to
                        // an empty string, but the offset still advances.
                        if (lenStart + len <= data.Length)
                        {
                            for (int i = len - 1; i >= 0; i--)
                            {
                                val[i] = data[lenStart + i];
                            }
                        }
                        lenStart += len;
                        string strVal = gb2312Encoding.GetString(val);
                        // Only trailing NULs are stripped, so padding spaces the device sends
                        // remain in the values.
                        return strVal.TrimEnd('\0');
                    };
                    //响应码
                    result.RetCode =GetData(2);
                    //银联卡号
                    result.BankNO = GetData(20);
                    // BankNO and BankCard come from two consecutive 20-byte fields. txnType is
                    // read only to move past its 4 bytes.
                    result.BankCard =  GetData(20);
                    var txnType= GetData(4);
                    //检索参考号
                    result.TradingRefNumber = GetData(8);
                    //批次号
                    result.BatchNumber = GetData(6);
                    //金额
                    result.Amount = GetData(12);
                    //邦定消息
                    result.Message = GetData(100);
                    //MIS凭证号
                    result.CertificateNumber = GetData(32);
                    // CreateDate records the local time of parsing, not a time reported by the
                    // device.
                    result.CreateDate = DateTime.Now;
                }
                catch (Exception ex)
                {
                    string strData = string.Empty;
                    foreach (var d in data)
                    {
                        // Bytes are appended as decimal numbers with no separator, so the logged
                        // data cannot be split back into individual bytes.
                        strData += d.ToString();
                    }
                    LoggerFactory.GetLogger().ErrorAsync("工行MIS Pos付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + strData);
                }
            }
            return result;
        }
    }
}
