/*
 * Sends card payments to a terminal over a raw TCP socket, with each request and reply carried as
 * AES-encrypted JSON. Reading Enable loads the terminal's IP, serial number and port from system
 * settings, so it must be read before CallDevice. Otherwise SendData connects with an empty IP and
 * port 0 and fails into its error result. CallDevice builds a RequestModel, and SendData encrypts
 * it, sends it and decrypts the reply into a ResponseModel. GetErrorMessage then turns the reply
 * code into text.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 银联设备
    /// </summary>
    public class YingRongDevice : IPayDevice
    {
        /// <summary>
        /// The same key is passed to Encrypt and Decrypt, so both directions use one key.
        /// </summary>
        private const string aesKey = "YOUR_AES_KEY";
        /// <summary>
        /// Besides checking the configured device type, this getter stores IP, deviceSN and Port as
        /// a side effect. It returns false, and leaves Port unchanged, when the port setting is not
        /// an integer.
        /// </summary>
        public bool Enable
        {
            get {
                var systemSetting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                var deviceName = systemSetting.GetValue(SystemSettingKey.DeviceType);
                IP = systemSetting.GetValue(SystemSettingKey.SingleDeviceData1);
                deviceSN = systemSetting.GetValue(SystemSettingKey.SingleDeviceData3);
                var portStr = systemSetting.GetValue(SystemSettingKey.SingleDeviceData2);
                int port;
                if (!int.TryParse(portStr, out port))
                    return false;
                Port = port;
                return deviceName == PayDeviceType.YingRongDevice.ToString();
            }
        }

        public string IP { get; set; }
        public string deviceSN { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// Only sales reach the terminal. A void returns true and a null result without contacting
        /// the device, and any other type returns false with a null result.
        /// </summary>
        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            if (request.TransactionType == TransactionType.Consumption)
            {
                result = null;
                // The amount is converted to minor units by truncation, not rounding: 12.345 gives
                // 1234.5, then 1234.
                var responseModel = SendData(new RequestModel() { deviceNo = deviceSN, orderAmount = ((int)(request.Amount * 100)).ToString() });
                result = new PayDeviceResult() { Amount = request.Amount.ToString(), Message = GetErrorMessage(responseModel.code), RetCode = responseModel.code };
                // Success needs both reply code "0" and orderStatus "1". A reply with code "0" but
                // any other status fails, even though its message reads as success.
                return result.RetCode == "0" && responseModel.orderStatus == "1";
            }
            else if (request.TransactionType == TransactionType.Cancel)
            {
                result = null;
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Connects, writes the encrypted request, then reads up to 2048 bytes. It decrypts a
        /// second read only when the first equals "connected successful". Any other first reply,
        /// and any exception, returns code "-11" with orderStatus "0".
        /// </summary>
        ResponseModel SendData(RequestModel requestModel)
        {
            var logger = InstanceFactory.Current.GetInstance<PeltaLin.Core.ILogger>();
            try
            {
                using (TcpClient clientSocket = new TcpClient())
                {
                    clientSocket.Connect(IP, Port);
                    // Reads wait up to 30 seconds for the terminal, for example while a card is
                    // being presented.
                    clientSocket.ReceiveTimeout = 30000;//30秒的超时
                    var json = requestModel.ToJson();
                    var enJson = Encrypt(json, aesKey);
                    byte[] outStream = System.Text.Encoding.UTF8.GetBytes(enJson);
                    using (NetworkStream networkStream = clientSocket.GetStream())
                    {
                        networkStream.Write(outStream, 0, outStream.Length);
                        byte[] bytes = new byte[2048];
                        int readLength = networkStream.Read(bytes, 0, bytes.Length);
                        string receiveString = Encoding.UTF8.GetString(bytes, 0, readLength);
                        // The first message is a plain-text handshake; only the second read
                        // carries the encrypted JSON.
                        if (receiveString == "connected successful")
                        {
                            bytes = new byte[2048];
                            readLength = networkStream.Read(bytes, 0, bytes.Length);
                            receiveString = Encoding.UTF8.GetString(bytes, 0, readLength);
                            var respStr = Decrypt(receiveString, aesKey);
                            return respStr.ToObject<ResponseModel>();
                        }
                        else
                        {
                            return new ResponseModel { orderStatus = "0", code = "-11" };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into the same "-11" result as a failed handshake,
                // so callers see no exception.
                logger.ErrorAsync("发送数据失败！", ex);
                return new ResponseModel { orderStatus = "0", code = "-11" };
            }
        }

        /// <summary>
        /// Maps a reply code to display text. Unknown codes, including the "-11" used for
        /// connection failures, fall through to the generic message.
        /// </summary>
        public string GetErrorMessage(string code)
        {
            switch (code)
            {
                case "0":
                    return "交易成功";


                case "2001":
                    return "请求数据中的必要参数缺失";
                case "2002":
                    return "请求数据中的参数格式错误";
                case "2003":
                    return "违反了唯一约束";
                case "2004":
                    return "系统未查询到补扣的原始订单";
                case "2005":
                    return "账户未注册";
                case "2006":
                    return "账户未绑定IC卡";
                case "2007":
                    return "IC卡已挂失";
                case "2008":
                    return "账户已冻结";
                case "2009":
                    return "IC卡当前状态不可交易";
                case "3001":
                    return "鉴权失败";
                case "1001":
                    return "系统异常";
                case "1002":
                    return "签名节点不对/没有签名";
                case "1003":
                    return "设备未登记|未审核通过";
                case "1004":
                    return "该用户未签约";
                case "1005":
                    return "单日累计限额已达上限";
                case "1006":
                    return "单次消费超过限额";
                case "1007":
                    return "重复请求";
                case "1008":
                    return "重复支付";
                case "1009":
                    return "缴费机构关闭|隐藏|已注销|未注册";
                case "1010":
                    return "参数错误";
                case "1011":
                    return "查无此数据";
                case "1012":
                    return "不在下载对账时间";
                case "1014":
                    return "非正常卡<校园卡>";
                case "1015":
                    return "调用接入方错误";
                case "1016":
                    return "账单支付处理中,不能再次支付";
                case "1017":
                    return "订单已支付";
                case "1018":
                    return "调用接入方超时";
                case "1019":
                    return "调用接入方响应超时";
                case "1020":
                    return "账户信息异常";
                case "1021":
                    return "数据库操作异常";
                case "1022":
                    return "订单中心下单失败";
                case "1023":
                    return "扣款异常";
                case "1024":
                    return "店铺不存在,或者已经关闭";
                case "1025":
                    return "交易金额超过绑定账户设置";
                case "1026":
                    return "账户余额不足";
                default:
                    return "调用设备失败，请检测连接与配置";
            }
        }

        /// <summary>
        /// Serialized with ToJson as the request body. Only deviceNo and orderAmount are set by
        /// CallDevice; the rest keep the defaults below.
        /// </summary>
        internal class RequestModel
        {
            public string cmd { get; set; } = "201";
            /// <summary>
            /// seq, orderNo and orderTime each call DateTime.Now separately, so they can differ in
            /// the last digits. Each one is 19 characters long, since fffff gives five fractional
            /// digits.
            /// </summary>
            public string seq { get; set; } = DateTime.Now.ToString("yyyyMMddHHmmssfffff");
            public string versonNo { get; set; } = "1";
            public string charset { get; set; } = "9";
            public string deviceNo { get; set; }
            public string orderNo { get; set; } = DateTime.Now.ToString("yyyyMMddHHmmssfffff");
            public string orderAmount { get; set; }
            public string orderTime { get; set; } = DateTime.Now.ToString("yyyyMMddHHmmssfffff");

        }

        /// <summary>
        /// Filled from the decrypted reply JSON; CallDevice reads only code and orderStatus.
        /// </summary>
        internal class ResponseModel
        {
            public string code { get; set; }
            public string orderNo { get; set; }
            public string orderStatus { get; set; }
            public string msg { get; set; }
            public string payNo { get; set; }
            public string payTime { get; set; }
        }
        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="toEncrypt">明文</param>
        /// <param name="key">密文秘钥</param>
        public static string Encrypt(string toEncrypt, string key)
        {
            // A null key is treated as empty, and a key shorter than 16 characters is right-padded
            // with '0' to 16 characters. A longer key is used as it is, so its UTF-8 length must
            // be a valid AES key size.
            key = key ?? "";
            if (key.Length < 16)
                key = key.PadRight(16, '0');
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            // ECB mode with PKCS7 padding, and no IV is set; Decrypt must use the same settings
            // for the terminal to read the result.
            var rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            // The ciphertext is sent as text produced by ToHexString, not as raw bytes.
            return resultArray.ToHexString(true);
        }
        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="toDecrypt">密文</param>
        /// <param name="key">密文秘钥</param>
        public static string Decrypt(string toDecrypt, string key)
        {
            // ToByteArray turns the received text back into cipher bytes, and the key is
            // normalised exactly as in Encrypt.
            byte[] toEncryptArray = toDecrypt.ToByteArray();
            key = key ?? "";
            if (key.Length < 16)
                key = key.PadRight(16, '0');
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
            var rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            // TransformFinalBlock throws on a wrong key or malformed input, and SendData's catch
            // turns that into the "-11" result.
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}
