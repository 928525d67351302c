/*
 * Reads and decodes one reply from the compute stick after CTBRequest.DoRequest has sent a
 * command. GetBuffer reads a 48-byte header from the request's CTBInterface in pipe and splits it
 * into three 16-byte UTF-8 text fields: command, error code and payload length. It then reads up
 * to that many payload bytes into ResponseBuffer. GetBlocks and GetString both interpret
 * ResponseBuffer, so they depend on a prior successful GetBuffer.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// CTB请求的返回类
    /// </summary>
    public class CTBResponse
    {
        /// <summary>
        /// 编码
        /// </summary>
        private Encoding encoding;

        /// <summary>
        /// 单次可读取最大值
        /// </summary>
        private const int MAX_READ_SIZE = 16000;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CTBResponse()
        {
            encoding = Encoding.UTF8;
            Timeout = 500;
        }

        /// <summary>
        /// 响应的命令
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 响应的CTB错误代码
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 响应的缓存二进制数据
        /// </summary>
        public byte[] ResponseBuffer { get; set; }

        /// <summary>
        /// 响应的缓存二进制数据头
        /// </summary>
        public byte[] ResponseHeader { get; set; }

        /// <summary>
        /// 超时时间
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// 是否超时
        /// </summary>
        public bool IsTimeout { get; set; }

        /// <summary>
        /// 获取缓存二进制数据
        /// </summary>
        public bool GetBuffer(CTBRequest request, out string msg)
        {
            byte[] buffer;
            // ResponseBuffer is assigned on every path and becomes null when reading fails.
            var result = GetResponseBuffer(request.CTBInterface, out buffer, out msg);
            ResponseBuffer = buffer;
            return result;
        }

        /// <summary>
        /// 读取缓冲区数据
        /// </summary>
        private bool GetResponseBuffer(USBInterface ctbInterface, out byte[] buffer, out string msg)
        {
            // The header array is also exposed through ResponseHeader.
            byte[] responseHeader = ResponseHeader = new byte[48];
            int offset = 0;
            msg = string.Empty;

            System.Exception error = null;
            if (ctbInterface == null)
            {
                buffer = null;
                msg = "未能连接到计算棒！";
                return false;
            }

            // The callback stores any EndRead exception in error. The caller then blocks on
            // AsyncWaitHandle, so the header read completes before parsing begins.
            IAsyncResult r = ctbInterface.InPipe.BeginRead(responseHeader, offset, responseHeader.Length, (s) =>
            {
                try
                {
                    ctbInterface.InPipe.EndRead(s);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取返回数据出现异常", ex);
                    error = ex;
                    return;
                }
            }, null);
            // WaitOne is called without a timeout, so this blocks until the read completes or
            // fails.
            r.AsyncWaitHandle.WaitOne();

            if(error != null)
            {
                buffer = null;
                msg = "获取返回数据出现异常：" + error.Message;
                return false;
            }

            Command = encoding.GetString(responseHeader, 0, 16).Trim();
            ErrorCode = encoding.GetString(responseHeader, 16, 16).Trim();
            var bufferLength = encoding.GetString(responseHeader, 32, 16).Trim();

            // A non-numeric or negative length rejects the reply; zero gives an empty buffer
            // without further reads.
            if (!int.TryParse(bufferLength, out int contentLength) || contentLength < 0)
            {
                buffer = null;
                msg = "Key_CTB_Response_Len_Error".Localize("Full", "获取返回数据长度时出错！");
                return false;
            }

            byte[] responseBuffer = new byte[contentLength];
            if (contentLength > 0)
            {
                int restBufferSize = contentLength;
                int startOffset = 0;
                int read;
                // Example: a 20000-byte payload is read as 16000 bytes, then 4000. A read
                // returning 0 or less ends the loop early; the rest of the array stays zero-filled
                // and the method still returns true.
                while (restBufferSize > 0)
                {
                    if (restBufferSize > MAX_READ_SIZE)
                    {
                        read = ctbInterface.InPipe.Read(responseBuffer, startOffset, MAX_READ_SIZE);
                    }
                    else
                    {
                        read = ctbInterface.InPipe.Read(responseBuffer, startOffset, restBufferSize);
                    }
                    if (read <= 0)
                    {
                        break;
                    }
                    startOffset += read;
                    restBufferSize -= read;
                }
            }

            buffer = responseBuffer;
            return true;
        }

        /// <summary>
        /// 获取响应数据块
        /// </summary>
        public IEnumerable<CTBResponseBlock> GetBlocks()
        {
            // Returns null when ResponseBuffer is too short or malformed, following
            // CTBResponseBlock.GetBlocks.
            return CTBResponseBlock.GetBlocks(encoding, ResponseBuffer);
        }

        /// <summary>
        /// 获取返回二进制转换后的字符串
        /// </summary>
        public string GetString()
        {
            return encoding.GetString(ResponseBuffer);
        }
    }
}
