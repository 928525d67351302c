/*
 * Packs objects or strings as GZip-compressed UTF-8 and returns the bytes as Base64, and reverses
 * both. The object methods serialize through Json.NET with DefaultJsonSettings, so both directions
 * read the same contract; the string methods skip JSON. Compression is forgiving and returns null
 * on null or empty input. Decompression rejects null or whitespace with ArgumentException, so a
 * null from a compress call cannot be handed straight back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// 压缩文本, 返回进行base64计算过的字符串
    /// </summary>
    public static class CompressionHelper
    {
        /// <summary>
        /// 统一的Json序列化设置
        /// </summary>
        private static readonly JsonSerializerSettings DefaultJsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MaxDepth = 64,  // 防止过深嵌套
            ContractResolver = new DefaultContractResolver()
        };

        /// <summary>
        /// 将对象序列化为 JSON 字符串后进行 GZip 压缩（流式处理，支持大对象）
        /// </summary>
        public static string CompressObject<T>(T obj)
        {
            // A null object yields null rather than an empty Base64 string.
            if (obj == null)
                return null;

            var serializer = JsonSerializer.Create(DefaultJsonSettings);

            using (var outputStream = new MemoryStream())
            {
                // leaveOpen is true so outputStream survives the disposal of gZipStream; that
                // disposal, at the end of this using block, writes the final GZip block and
                // trailer, which is why the Base64 read happens only after the block closes.
                using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress, true))
                using (var streamWriter = new StreamWriter(gZipStream, Encoding.UTF8, bufferSize: 1024))
                using (var jsonWriter = new JsonTextWriter(streamWriter))
                {
                    serializer.Serialize(jsonWriter, obj);
                    // Flushing writer by writer pushes buffered JSON text down into the compressor
                    // before disposal.
                    jsonWriter.Flush();
                    streamWriter.Flush();
                    gZipStream.Flush();
                }

                // 将压缩后的字节转换为 Base64 字符串
                return Convert.ToBase64String(outputStream.GetBuffer(), 0, (int)outputStream.Length);
            }
        }

        /// <summary>
        /// 压缩字符串 
        /// </summary>
        /// <param name="originalString"> 要压缩的字符串</param>
        /// <returns>返回压缩后的字符串</returns>
        public static string CompressString(string originalString)
        {
            // Both null and the empty string return null, not an empty result.
            if (string.IsNullOrEmpty(originalString))
                return null;

            using (var outputStream = new MemoryStream())
            {
                // 流式压缩（与 CompressObject 风格一致）
                using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress, true))
                {
                    // GetBytes adds no byte-order mark, so DecompressString's ReadToEnd gives back
                    // exactly the original text.
                    var bytes = Encoding.UTF8.GetBytes(originalString);
                    gZipStream.Write(bytes, 0, bytes.Length);
                    gZipStream.Flush();
                }

                // 转换为 Base64
                return Convert.ToBase64String(outputStream.GetBuffer(), 0, (int)outputStream.Length);
            }
        }

        /// <summary>
        /// 解压字符串并反序列化为指定类型对象
        /// </summary>
        /// <param name="compressedBase64">Base64 压缩字符串</param>
        /// <returns>反序列化后的对象</returns>
        /// <exception cref="ArgumentException">输入为空或空白</exception>
        /// <exception cref="FormatException">输入不是有效的 Base64</exception>
        /// <exception cref="InvalidDataException">GZip 解压失败</exception>
        /// <exception cref="JsonSerializationException">JSON 解析失败</exception>
        public static T DecompressToObject<T>(string compressedBase64)
        {
            if (string.IsNullOrWhiteSpace(compressedBase64))
                throw new ArgumentException("压缩字符串不能为空或空白", nameof(compressedBase64));

            // Built from the same settings as CompressObject, so property naming and null handling
            // match on the way back.
            var serializer = JsonSerializer.Create(DefaultJsonSettings);

            try
            {
                var compressedBytes = Convert.FromBase64String(compressedBase64);
                using (var inputStream = new MemoryStream(compressedBytes))
                using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                using (var streamReader = new StreamReader(gZipStream, Encoding.UTF8))
                using (var jsonReader = new JsonTextReader(streamReader))
                {
                    // Deserialize reads straight from the decompressing stream, so the JSON text
                    // is never held as one string; a JSON literal null gives default(T).
                    return serializer.Deserialize<T>(jsonReader);
                }
            }
            catch (FormatException ex)
            {
                // Each catch rethrows the same exception type with a fixed message and the
                // original as InnerException; exception types not caught here, such as a
                // JsonReaderException from malformed JSON, pass through unchanged.
                throw new FormatException("压缩字符串不是有效的 Base64 格式", ex);
            }
            catch (InvalidDataException ex)
            {
                throw new InvalidDataException("压缩数据已损坏或不是 GZip 格式", ex);
            }
            catch (JsonSerializationException ex)
            {
                throw new JsonSerializationException("反序列化失败，请检查对象类型是否匹配", ex);
            }
        }

        /// <summary>
        /// 解压字符串
        /// </summary>
        /// <param name="compressedBase64">要解压的字符串</param>
        /// <returns>解压后的字符串</returns>
        /// <exception cref="ArgumentException">输入为空或空白</exception>
        /// <exception cref="FormatException">输入不是有效的 Base64</exception>
        /// <exception cref="InvalidDataException">GZip 解压失败</exception>
        public static string DecompressString(string compressedBase64)
        {
            if (string.IsNullOrWhiteSpace(compressedBase64))
                throw new ArgumentException("压缩字符串不能为空或空白", nameof(compressedBase64));

            try
            {
                // Same Base64 and GZip path as DecompressToObject, without JSON; the whole text is
                // read into memory at once.
                var compressedBytes = Convert.FromBase64String(compressedBase64);
                using (var inputStream = new MemoryStream(compressedBytes))
                using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                using (var streamReader = new StreamReader(gZipStream, Encoding.UTF8))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException("压缩字符串不是有效的Base64格式", ex);
            }
            catch (InvalidDataException ex)
            {
                throw new InvalidDataException("压缩数据已损坏或不是GZip格式", ex);
            }
        }
    }
}
