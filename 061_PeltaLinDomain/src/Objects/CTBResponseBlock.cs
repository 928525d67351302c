/*
 * Decodes a reply payload into typed blocks. GetBlocks reads an 8-character block count, a table
 * of 32-bit block lengths and the block bytes that follow. Each block's ParseDatas reads a 24-byte
 * text header (type, dimension-table size, rank), a table of 32-bit dimension sizes and then the
 * elements, and fills a multi-dimensional array of the named type into Data. For the malformed
 * cases it checks, GetBlocks returns null or the block's Data stays null instead of an exception
 * escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// CTB响应数据块
    /// </summary>
    public class CTBResponseBlock
    {
        /// <summary>
        /// 获取当前数据块的长度
        /// </summary>
        public int BlockLength { get; set; }

        /// <summary>
        /// 获取当前数据块的二进制数据
        /// </summary>
        public byte[] BlockBuffer { get; set; }

        /// <summary>
        /// 当前响应数据块的顺序
        /// </summary>
        public int BlockIndex { get; set; }

        /// <summary>
        /// 当前响应数据块的数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 获取响应数据块
        /// </summary>
        public static IEnumerable<CTBResponseBlock> GetBlocks(Encoding encoding, byte[] buffer)
        {
            if (encoding == null)
                return null;
            if (buffer == null || buffer.Length < 8)
                return null;

            string blockCountText = encoding.GetString(buffer, 0, 8).Trim();
            if (!int.TryParse(blockCountText, out int blockCount) || blockCount < 0)
            {
                return null;
            }
            var dataIndex = 8;
            // Computed as long so a huge count cannot overflow. Example: count 2 with lengths 30
            // and 50 puts block data at bytes 16..45 and 46..95, so the buffer needs at least 96
            // bytes.
            long blockStart = (long)blockCount * 4 + 8;
            if (blockStart > buffer.Length)
                return null;
            var blocks = new List<CTBResponseBlock>();
            for (long i = 0; i < blockCount; i++)
            {
                var block = new CTBResponseBlock();
                block.BlockIndex = (int)i;
                // Lengths are read with BitConverter, so they follow the machine's byte order.
                block.BlockLength = BitConverter.ToInt32(buffer, dataIndex);
                // Any block running past the buffer end discards the whole result.
                if (block.BlockLength < 0 || blockStart + block.BlockLength > buffer.Length)
                    return null;
                block.BlockBuffer = buffer.Skip((int)blockStart).Take(block.BlockLength).ToArray();
                
                // A block whose contents cannot be parsed is still kept, with Data left null.
                block.ParseDatas(encoding);

                blocks.Add(block);
                blockStart += block.BlockLength;
                dataIndex += sizeof(Int32);
            }

            return blocks;
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        public void ParseDatas(Encoding encoding)
        {
            if (encoding == null)
                return;

            // The 24 bytes are the three 8-character header fields; shorter blocks stay unparsed.
            if (this.BlockBuffer == null || this.BlockBuffer.Length < 24)
                return;

            string dataTypeText = encoding.GetString(BlockBuffer, 0, 8).Trim().ToLower();

            Func<byte[], int, Array, int[], int> func;
            Type type = GetTargetType(dataTypeText, out func);

            if (type == null)
                return;

            string dataLengthText = encoding.GetString(BlockBuffer, 8, 8).Trim();
            // dataLength is the size in bytes of the dimension table. It must hold at least one
            // 4-byte entry and fit in the block after the header.
            if (!long.TryParse(dataLengthText, out long dataLength) || dataLength < 4 || dataLength > BlockBuffer.Length - 24)
            {
                return;
            }

            string dataRankText = encoding.GetString(BlockBuffer, 16, 8).Trim();
            // The rank field is only checked to be positive; the number of dimensions actually
            // used is dataLength / 4.
            if (!long.TryParse(dataRankText, out long dataRank) || dataRank <= 0)
            {
                return;
            }

            long dataItemCount = dataLength / 4;
            int[] dataItemLengths = new int[dataItemCount];
            var dataItemLengthBuffer = BlockBuffer.Skip(24).Take((int)dataLength).ToArray();
            // On a big-endian machine the whole table is reversed before it is read.
            if (!BitConverter.IsLittleEndian)
            {
                dataItemLengthBuffer = dataItemLengthBuffer.Reverse().ToArray();
            }

            var contentRank = 24 + (int)dataLength;
            // The bound counts 4 bytes per element: the product of the dimensions may not exceed
            // the remaining bytes divided by 4. Example: dimensions 2 and 3 need 6 ≤ (length - 24
            // - 8) / 4.
            long maxElementCount = (BlockBuffer.Length - contentRank) / 4;
            long elementCount = 1;
            for (int i = 0; i < dataItemCount; i++)
            {
                dataItemLengths[i] = BitConverter.ToInt32(dataItemLengthBuffer, i * 4);
                // A negative dimension leaves the block unparsed.
                if (dataItemLengths[i] < 0)
                    return;
                elementCount *= dataItemLengths[i];
                if (elementCount > maxElementCount)
                    return;
            }

            // Array.CreateInstance builds an array of the given rank, e.g. float[2,3] for float32
            // with dimensions 2 and 3.
            Array array = Array.CreateInstance(type, dataItemLengths);
            int[] indices = new int[dataItemCount];

            try
            {
                // Fills elements in row-major order like an odometer: the last index runs through
                // its range, then carries move leftwards. For [2,3] the order is
                // (0,0),(0,1),(0,2),(1,0),(1,1),(1,2), and the loop stops when indices[0] reaches
                // 2. A zero dimension makes elementCount 0 and skips filling, leaving an empty
                // array in Data.
                while (contentRank < BlockBuffer.Length && elementCount > 0 && indices[0] < dataItemLengths[0])
                {
                    for (; indices[dataItemCount - 1] < dataItemLengths[dataItemCount - 1]; indices[dataItemCount - 1]++)
                    {
                        contentRank = func(BlockBuffer, contentRank, array, indices);
                    }
                    // Running from last to first lets one pass carry through several dimensions,
                    // e.g. [2,2,2] goes from (0,1,2) to (1,0,0).
                    for (int i = (int)dataItemCount - 1; i > 0; i--)
                    {
                        if (indices[i] == dataItemLengths[i])
                        {
                            indices[i - 1]++;
                            indices[i] = 0;
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // BitConverter and Encoding throw ArgumentException or a subclass of it when an
                // element would read past the buffer end. The block is then left without Data.
                return;
            }

            Data = array;
        }

        /// <summary>
        /// 获取目标数据类型
        /// </summary>
        private Type GetTargetType(string typeText, out Func<byte[], int, Array, int[], int> typeHandler)
        {
            Type type = null;
            typeHandler = null;
            // typeText arrives lower-cased from ParseDatas. float32 and int32 elements take 4
            // bytes each, and float64 and int64 take 8.
            switch (typeText)
            {
                case "float32":
                    type = typeof(float);
                    typeHandler = new Func<byte[], int, Array, int[], int>((buffer, index, arr, indices) =>
                    {
                        float value = BitConverter.ToSingle(buffer, index);
                        arr.SetValue(value, indices);
                        return index + 4;
                    });
                    break;
                case "float64":
                    type = typeof(double);
                    typeHandler = new Func<byte[], int, Array, int[], int>((buffer, index, arr, indices) =>
                    {
                        double value = BitConverter.ToDouble(buffer, index);
                        arr.SetValue(value, indices);
                        return index + 8;
                    });
                    break;
                case "int64":
                    type = typeof(long);
                    typeHandler = new Func<byte[], int, Array, int[], int>((buffer, index, arr, indices) =>
                    {
                        long value = BitConverter.ToInt64(buffer, index);
                        arr.SetValue(value, indices);
                        return index + 8;
                    });
                    break;
                case "int32":
                    type = typeof(int);
                    typeHandler = new Func<byte[], int, Array, int[], int>((buffer, index, arr, indices) =>
                    {
                        int value = BitConverter.ToInt32(buffer, index);
                        arr.SetValue(value, indices);
                        return index + 4;
                    });
                    break;
                default:
                    // Fixed-width strings: <u10 means 10 UTF-32 characters, so each element spans
                    // 40 bytes. Trailing spaces and then NUL characters are trimmed.
                    if (typeText.StartsWith("<U", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Capping length at int.MaxValue / 4 keeps length * 4 from overflowing.
                        if (!int.TryParse(typeText.Substring(2), out int length) || length <= 0 || length > int.MaxValue / 4)
                            break;
                        type = typeof(string);
                        typeHandler = new Func<byte[], int, Array, int[], int>((buffer, index, arr, indices) =>
                        {
                            var str = Encoding.UTF32.GetString(buffer, index, length * 4).TrimEnd(' ').TrimEnd('\0');
                            arr.SetValue(str, indices);
                            return index + length * 4;
                        });
                    }
                    break;
            }

            // A null type marks an unsupported type name, and ParseDatas then leaves Data null.
            return type;
        }
    }
}
