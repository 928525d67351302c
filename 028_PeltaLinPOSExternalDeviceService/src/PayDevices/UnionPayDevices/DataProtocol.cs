/*
 * Builds request frames for a serial payment terminal, parses the terminal's reply frames, and
 * reads hex, text, integers and cent amounts out of byte arrays. An outgoing frame is a header
 * byte, a two-byte request index, a command head, a command code, a two-byte length, the payload
 * and an XOR check byte, and WriteToStream sends it. GetBuffer reads one reply frame and checks
 * its header against the same request index. It returns only the payload, which GetPayStatus turns
 * into a status. The class keeps no state, so each caller can create its own instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using PeltaLin.Core;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 数据协议。
    /// </summary>
    public class DataProtocol
    {
        /// <summary>
        /// 获取接收到的 8583 报文。
        /// </summary>
        /// <param name="stream">流。</param>
        /// <param name="requestPackageIndex">请求包序号。</param>
        /// <returns>数据。</returns>
        public byte[] GetBuffer(Stream stream, ushort requestPackageIndex)
        {
            // Any exception from the read, such as a port error, is logged and becomes a null
            // result, the same result a caller gets for a rejected frame.
            try
            {
                if (stream != null)
                {
                    byte[] buffer;
                    // ReadFromStream sets buffer to null before its checks, so a wrong header,
                    // index or command, or a zero length, also gives null here.
                    ReadFromStream(stream, requestPackageIndex, out buffer);

                    return buffer;
                }
            }
            catch(Exception ex)
            {
                var logger = InstanceFactory.Current.GetInstance<Core.ILogger>(null);
                logger.ErrorAsync("调用设备失败！", ex);
            }

            return null;
        }

        /// <summary>
        /// 获取设备支付状态。
        /// </summary>
        /// <param name="buffer">缓存。</param>
        /// <returns>
        /// 支付状态。
        /// </returns>
        public DevicePayStatus GetPayStatus(byte[] buffer)
        {
            if (buffer == null) return DevicePayStatus.None;
            // Only a payload of exactly one byte is a status; an empty payload or any longer one
            // maps to None.
            if (buffer.Length != 1) return DevicePayStatus.None;

            // The single byte is cast straight to the enum, so its numeric value must match a
            // DevicePayStatus member.
            return (DevicePayStatus) buffer[0];
        }

        /// <summary>
        /// 获取 HEX 字符串。
        /// </summary>
        /// <param name="buffer">缓存。</param>
        /// <param name="bufferIndex">起始位。</param>
        /// <param name="bufferLen">长度。</param>
        /// <returns>
        /// 所需的 HEX 字符串。
        /// </returns>
        public string GetHexString(byte[] buffer, int bufferIndex, int bufferLen)
        {
            if (buffer == null) return null;

            var txtBuilder= new StringBuilder();
            
            for (int i = bufferIndex; i < buffer.Length && i < bufferLen; i++)
            {
                // "X2" gives two upper-case hex digits for each byte, so 0x0A becomes "0A".
                txtBuilder.Append(buffer[i].ToString("X2"));
            }

            return txtBuilder.ToString();
        }

        /// <summary>
        /// 按当前编码获取字符串。
        /// </summary>
        /// <param name="buffer">缓存。</param>
        /// <param name="encoding">编码方式。</param>
        /// <param name="bufferIndex">起始位。</param>
        /// <param name="bufferLen">长度。</param>
        /// <returns>
        /// 所需的字符串。
        /// </returns>
        public string GetString(byte[] buffer, Encoding encoding, int bufferIndex, int bufferLen)
        {
            // Returns null instead of throwing when the range runs past the end; for example,
            // index 3 with length 5 needs at least 8 bytes.
            if ((buffer == null) || (buffer.Length < (bufferIndex + bufferLen))) return null;

            return encoding.GetString(buffer, bufferIndex, bufferLen);
        }

        /// <summary>
        /// 获取整数。
        /// </summary>
        /// <param name="buffer">缓存。</param>
        /// <param name="bufferIndex">起始位。</param>
        /// <returns>
        /// 所需的整数。
        /// </returns>
        public int GetInt(byte[] buffer, int bufferIndex)
        {
            // Needs four bytes starting at bufferIndex, and a null or short buffer gives -1;
            // BitConverter reads the bytes in machine byte order.
            if ((buffer == null) || (buffer.Length < (bufferIndex + 4))) return -1;

            return BitConverter.ToInt32(buffer, bufferIndex);
        }

        /// <summary>
        /// 获取以分为单位的金额数。
        /// </summary>
        /// <param name="buffer">缓存。</param>
        /// <param name="bufferIndex">起始位。</param>
        /// <returns>
        /// 所需的数值。
        /// </returns>
        public decimal GetDecimal(byte[] buffer, int bufferIndex)
        {
            int intVal = GetInt(buffer, bufferIndex);

            // The -1 failure marker is passed on unscaled, so a failed read returns -1 and not
            // -0.01.
            if (intVal == -1) return intVal;

            // The stored value is in cents, so 1234 becomes 12.34.
            return (decimal)intVal / 100m;
        }

        /// <summary>
        /// The amount becomes whole cents, and the int cast drops any remaining fraction (12.345
        /// becomes 1234). It is then written as four bytes with BitConverter order reversed, which
        /// gives 00 00 04 D2 on a little-endian machine, and the finished frame is 12 bytes long.
        /// </summary>
        public byte[] BuildPayAmountPackage(ushort requestPackageIndex, decimal payAmount)
        {
            int len = (int) (payAmount*100);
            byte[] array = BitConverter.GetBytes((int) len).Reverse().ToArray();
            byte[] buffer = BuildPackageBuffer(requestPackageIndex, array);

            return buffer;
        }

        /// <summary>
        /// The payload is five zero bytes, so the length field is 00 05; the frame layout is the
        /// same as for a pay request.
        /// </summary>
        public byte[] BuildPayCancelPackage(ushort requestPackageIndex)
        {
            byte[] array = new byte[5] {0x00, 0x00, 0x00, 0x00, 0x00};
            byte[] buffer = BuildPackageBuffer(requestPackageIndex, array);

            return buffer;
        }

        /// <summary>
        /// The index bytes stay in BitConverter order so that ReadFromStream's ToUInt16 comparison
        /// matches on the same machine. The length bytes are reversed, and the header byte is left
        /// out of the check byte.
        /// </summary>
        private byte[] BuildPackageBuffer(ushort requestPackageIndex, byte[] buffer)
        {
            List<byte> package = new List<byte>();

            //构造数据包。
            //帧头。
            const byte HEAD = 0x5A;
            var serialBuffer = BitConverter.GetBytes(requestPackageIndex); //请求包序号。
            const byte CMD_HEAD = 0x01; //命令头。
            const byte CMD_CODE = 0xA2; //支付金额。
            // The length is cast to short and then reversed: a 4-byte payload gives 00 04 on a
            // little-endian machine.
            var dataLenBuffer = BitConverter.GetBytes((short) buffer.Length).Reverse().ToArray(); //数据长度。

            // The check byte covers every byte after the header and before itself.
            var LRC = BuildLRC(serialBuffer, CMD_HEAD, CMD_CODE, dataLenBuffer, buffer);

            package.Add(HEAD);
            package.AddRange(serialBuffer);
            package.Add(CMD_HEAD);
            package.Add(CMD_CODE);
            package.AddRange(dataLenBuffer);
            package.AddRange(buffer);
            package.Add(LRC);

            return package.ToArray();
        }

        /// <summary>
        /// Returns false and writes nothing when stream is null. Otherwise the whole buffer is
        /// written and true is returned; write errors propagate to the caller.
        /// </summary>
        public bool WriteToStream(Stream stream, byte[] buffer)
        {
            //判断该端口的状态。
            if (stream == null)
            {
                //端口没有打开， 返回错误。
                return false;
            }

            //向端口写入数据。
            stream.Write(buffer, 0, buffer.Length);

            //返回操作成功。
            return true;
        }

        /// <summary>
        /// 读取指定字节数组。
        /// </summary>
        /// <param name="stream">流。</param>
        /// <param name="buffer">缓存。</param>
        private void ReadBytes(Stream stream, byte[] buffer)
        {
            // Stream.Read may return fewer bytes than requested, so the loop keeps reading into
            // the rest of the buffer, starting at readPos, until it is full.
            int readPos = stream.Read(buffer, 0, buffer.Length);

            //继续读取剩余内容。
            while (readPos < buffer.Length)
            {
                readPos += stream.Read(buffer, readPos, buffer.Length - readPos);
            }
        }

        /// <summary>
        /// 从流中读取数据协议。
        /// </summary>
        /// <param name="stream">流。</param>
        /// <param name="requestPackageIndex">请求包序号。</param>
        /// <param name="buffer">数据。</param>
        /// <returns>是否正常的处理流程。</returns>
        private bool ReadFromStream(Stream stream, ushort requestPackageIndex, out byte[] buffer)
        {
            // Assigned before any check so that every early return leaves buffer as null.
            buffer = null;

            //5A 00 01 01 52 XX 00 XX XXXXXXXXXXXXXXXXXXXXXXXXX DD
            var head = new byte[7];
            // The reply header has a fixed size of 7 bytes: header, two index bytes, command head,
            // command code and two length bytes.
            ReadBytes(stream, head);

            //帧头错误，停止读取。
            const byte HEAD = 0x5A;
            var headByte = head[0];
            if (headByte != HEAD) return false;

            //请求序号错误。
            ushort serial1 = BitConverter.ToUInt16(head, 1);
            // The reply must carry the index of the request that was sent, read in the same byte
            // order that BuildPackageBuffer wrote it.
            if (serial1 != requestPackageIndex) return false;

            //命令头错误，停止读取。
            const byte CMD_HEAD = 0x01;
            var cmdHead = head[3];
            if (cmdHead != CMD_HEAD) return false;

            //命令错误。
            const byte CMD_CODE = 0x52;
            var cmdCode = head[4];
            // Replies use command code 0x52, not the 0xA2 used in requests.
            if (cmdCode != CMD_CODE) return false;

            //第 5、6 位取长度。
            var lenBuffer = head.Skip(5).Reverse().ToArray();
            // Bytes 5 and 6 are reversed and then read as a short, so 00 01 gives a length of 1.
            var len = BitConverter.ToInt16(lenBuffer, 0);
            // A zero length, or a negative one (high bit set, such as 80 00), is rejected before
            // any payload buffer is allocated.
            if (len <= 0) return false;

            buffer = new byte[len];
            ReadBytes(stream, buffer);

            //LRC 校验码。
            var lrc = stream.ReadByte();
            // The trailing check byte has been read off the stream by now, so the next frame's
            // read starts at its header.
            return true;
        }

        /// <summary>
        /// 构造 LRC 校验码。
        /// </summary>
        /// <param name="packageBuffer">通讯序号。</param>
        /// <param name="cmdMark">命令头。</param>
        /// <param name="cmdCode">命令代码。</param>
        /// <param name="dataLenBuffer">数据长度字符数组。</param>
        /// <param name="buffer">缓存。</param>
        /// <returns>校验码数值。</returns>
        private byte BuildLRC(byte[] packageBuffer, byte cmdMark, byte cmdCode, byte[] dataLenBuffer, byte[] buffer)
        {
            // 计算校验和，8 位异或校验和。
            byte checksum = packageBuffer[0];
            // The checksum starts from the first index byte and XORs in everything else. For a
            // cancel frame with index bytes 01 00: 01^00^01^A2^00^05 = A7, and the five zero
            // payload bytes leave it unchanged.
            List<byte> checkList = new List<byte>();
            checkList.Add(packageBuffer[1]);
            checkList.Add(cmdMark);
            checkList.Add(cmdCode);
            checkList.AddRange(dataLenBuffer);
            checkList.AddRange(buffer);
            
            foreach (var value in checkList)
            {
                checksum ^= value;
            }

            return checksum;
        }  
    }
}
