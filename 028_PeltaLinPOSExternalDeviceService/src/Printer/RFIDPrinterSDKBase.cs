/*
 * Abstract base for RFID label printer SDKs. It converts DPI to dots per millimetre, keeps the
 * current task's first error, and supplies permissive readiness and recovery hooks that subclasses
 * can override; connection, drawing and sending are abstract. Decrypt checks an EPC hex string by
 * undoing a block swap and a per-digit XOR with a fixed key. It then looks for an A5 pair at the
 * position the digit checksum selects.
 */
using System;
using System.Drawing;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public abstract partial class RFIDPrinterSDKBase : IRFIDPrinterSDK
    {
        // 异或加密固定秘钥
        private const string FixedXorKey = "124578";
        /// <summary>
        /// Holds the first non-blank error of the task; cleared by ResetCurrentTaskState.
        /// </summary>
        private string printStageErrorMessage;

        protected string RfidProductUid;

        public int BindViersion { get; set; }
        // 标签DPI
        public int Dpi { get; set; }
        // 转换系数 1mm转换多少个点
        public double Conversion { get; set; }
        // 锁定标签
        public bool RFIDTagLock { get; set; }


        protected RFIDPrinterSDKBase(int dpi)
        {
            Dpi = dpi;
            // Dots per millimetre rounded to one decimal: 203 dpi gives 7.99, stored as 8.0; 300
            // dpi gives 11.81, stored as 11.8.
            Conversion = Math.Round(dpi / 25.4, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// By default no ready-state support, and the printer always counts as ready and
        /// recoverable with an empty message.
        /// </summary>
        public virtual bool SupportsReadyStateCheck => false;

        public virtual bool EnsurePrinterReady(out string errorMsg)
        {
            errorMsg = string.Empty;
            return true;
        }

        public virtual bool EnsurePrinterReadyForContinue(out string errorMsg)
        {
            return EnsurePrinterReady(out errorMsg);
        }

        public virtual bool TryRecoverBeforeContinue(out string errorMsg)
        {
            errorMsg = string.Empty;
            return true;
        }

        public virtual void PrepareForContinueAfterRebuild()
        {
        }

        public virtual void ResetCurrentTaskState()
        {
            printStageErrorMessage = string.Empty;
            RfidProductUid = string.Empty;
        }

        public virtual bool TryGetCurrentTaskError(out string errorMsg)
        {
            errorMsg = printStageErrorMessage;
            // Only a non-blank message counts as an error.
            return !string.IsNullOrWhiteSpace(errorMsg);
        }

        protected void SetCurrentTaskError(string errorMsg)
        {
            if (string.IsNullOrWhiteSpace(errorMsg) || !string.IsNullOrWhiteSpace(printStageErrorMessage))
                return;

            printStageErrorMessage = errorMsg;
        }

        /// <summary>
        /// The reason is inserted after the heading only when it is not blank, followed by two
        /// numbered handling steps on separate lines.
        /// </summary>
        protected static string BuildPauseAndHandlePrintedLabelMessage(string reason)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("打印机异常");
            if (!string.IsNullOrWhiteSpace(reason))
            {
                sb.Append("，");
                sb.Append(reason);
            }
            sb.Append("，请处理后再点击继续打印");
            sb.AppendLine("：");
            sb.Append("1、如打印机已打印出标签，请撕掉并作废最后一张异常标签；");
            sb.AppendLine();
            sb.Append("2、检查纸张、碳带、打印头及RFID标签状态后继续打印。");
            return sb.ToString();
        }

        // 连接设备
        public abstract bool ConnectionToDevice();

        // 断开连接
        public abstract bool CloseToDevice();

        // 初始化标签
        public abstract bool InitLabelHeader(float height, float width, out string errorMsg);

        // 打印文本
        public abstract void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg);

        // 打印图片
        public abstract void PrintImage(Bitmap bmp, string imgFileName, RecF recf);

        // 打印条形码
        public abstract void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg);

        // 打印二维码
        public abstract void PrintQRCode(QRCodeCell qrCodeCell, RecF recf, int deg);

        // 打印RFID
        public abstract void PrintRFIDText(RFIDCell rfidCell);

        // 发送打印
        public abstract bool PrintLabel(out string msg);

        /// <summary>
        /// 逆向字节位置交换
        /// </summary>
        /// <returns>从第3个字符开始每4个字符块前后两半互换后的字符串</returns>
        private string ReverseByteOrder(string encryptedEpc)
        {
            // 转换为字符数组便于操作
            char[] chars = encryptedEpc.ToCharArray();

            // 从第3字节(索引2)开始的每4字节块进行逆向
            int startIndex = 2;

            // Blocks start at index 2 and must end before the last two characters. For 24
            // characters, end is 22, so blocks start at 2, 6, 10, 14 and 18, and each block ABCD
            // becomes CDAB. Strings shorter than 8 come back unchanged.
            for (int i = startIndex, end = Math.Max(startIndex, chars.Length - 2); i + 3 < end; i += 4)
            {
                // 交换前两个与后两个字节
                char temp1 = chars[i];
                char temp2 = chars[i + 1];
                chars[i] = chars[i + 2];
                chars[i + 1] = chars[i + 3];
                chars[i + 2] = temp1;
                chars[i + 3] = temp2;
            }

            return new string(chars);
        }

        /// <summary>
        /// 逆向异或加密
        /// </summary>
        private string ReverseXorEncryption(string encryptedEpc)
        {
            // 转换为字符数组便于操作
            char[] chars = encryptedEpc.ToCharArray();

            // 从第3字节(索引2)开始逆向每个字节
            int startIndex = 2;

            // Unlike the swap, this covers every character from index 2 to the end. Each character
            // must be a hex digit, or int.Parse throws and Decrypt returns false. The key digit
            // comes from the absolute index modulo 6, and output digits are uppercase.
            for (int i = startIndex; i < chars.Length; i++)
            {
                // 获取当前字节(16进制单字符)
                char currentChar = chars[i];

                // 秘钥循环使用
                int keyIndex = i % FixedXorKey.Length;

                // 参与异或的秘钥数字
                int keyDigit = int.Parse(FixedXorKey[keyIndex].ToString());

                // 将16进制字符转换为数字
                int encryptedValue = int.Parse(currentChar.ToString(), System.Globalization.NumberStyles.HexNumber);

                // 异或逆向：原始值 = (加密值 ^ 秘钥数字) % 16
                int decryptedValue = (encryptedValue ^ keyDigit) % 16;

                // 转换回16进制字符
                chars[i] = decryptedValue.ToString("X")[0];
            }

            return new string(chars);
        }
        /// <summary>
        /// 代码移植 TID的代码
        /// </summary>
        /// <param name="encryptedEpc"></param>
        /// <returns></returns>
        public bool Decrypt(string encryptedEpc)
        {
            // Null, empty and short inputs fail before any decoding.
            if (string.IsNullOrEmpty(encryptedEpc))
                return false;

            // 至少需要24个字符才能验证加密字节
            if (encryptedEpc.Length < 24)
                return false;

            // Any decoding exception, such as a non-hex character, makes the check return false
            // instead of propagating.
            try
            {
                // 获取字符串长度
                int length = encryptedEpc.Length;

                // 1. 逆向位置逆向
                string step1 = ReverseByteOrder(encryptedEpc);

                // 2. 逆向异或加密
                string step2 = ReverseXorEncryption(step1);

                // 从第2字节、到倒数第3个字节，查找加密字节 A5
                for (int i = 2; i <= length - 3; i++)
                {
                    if (step2[i] == 'A' && step2[i + 1] == '5')
                    {
                        // 找到A5位置,然后去掉A5,去掉前2字节
                        string s = step2.Substring(2).Remove(i - 2, 2);
                        if (string.IsNullOrEmpty(s)) continue;

                        try
                        {
                            // 计算字符串所有字符的16进制数值之和
                            int sum = 0;
                            foreach (char c in s)
                                sum += int.Parse(c.ToString(), System.Globalization.NumberStyles.HexNumber);

                            // 计算实际数据区起始位置
                            int totalLength = length - 4;
                            // s has length-4 characters, the same as totalLength. Example: for 24
                            // characters, a digit sum of 47 gives 2 + 47 % 20 = 9, so only an A5
                            // at index 9 validates.
                            int dataAreaStart = 2 + (sum % totalLength);

                            // 验证当前位置是否为该位置
                            if (dataAreaStart == i)
                            {
                                return true; // 验证成功
                            }
                        }
                        catch
                        {
                            // 数据格式异常，继续查找
                            continue;
                        }
                    }
                }
                // 未找到有效的加密字节
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
