/*
 * Decorates another content object so that its body is sent gzip- or deflate-compressed once it is
 * large enough, and exposes the matching Content-Encoding token. Initialize drives everything. It
 * first initializes the wrapped content with the same encoding, then decides whether to compress
 * by comparing the wrapped length with the threshold, and finally builds the outgoing byte array
 * once. Length, GetBytes and WriteTo all serve that one precomputed array, so the reported length
 * always equals the bytes written. Calling any of them before Initialize throws.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// 压缩 Content 装饰器
    /// 将已存在的其他内容 Content 的正文进行压缩
    /// 并设置相关 Header 属性 Content-Encoding
    /// Buffer不超过 int.MaxValue(2GB)
    /// 初始化时自动检测内容大小，达到阈值时才进行压缩
    /// </summary>
    public class HttpEncodingContent : IHttpContent
    {
        private readonly IHttpContent _originalContent;
        private readonly CompressionAlgorithm _algorithm;
        private readonly string _contentType;
        private readonly int _compressionThreshold;
        /// <summary>
        /// This is decided only in Initialize and stays false until then, which is why
        /// GetContentEncoding returns null before initialization.
        /// </summary>
        private bool _shouldCompress;
        /// <summary>
        /// Null means Initialize has not run yet, and every member that reads it throws in that
        /// state.
        /// </summary>
        private byte[] _precomputedBytes; // 预计算的字节数据

        /// <summary>
        /// 压缩算法
        /// </summary>
        public enum CompressionAlgorithm
        {
            GZip,
            Deflate
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="originalContent">原始内容</param>
        /// <param name="algorithm">压缩算法</param>
        /// <param name="compressionThreshold">压缩阈值（字节）- 默认5KB</param>
        public HttpEncodingContent(IHttpContent originalContent, CompressionAlgorithm algorithm = CompressionAlgorithm.GZip, int compressionThreshold = 5 * 1024)
        {
            if (originalContent == null)
                throw new ArgumentNullException("originalContent");

            if (compressionThreshold < 0)
                throw new ArgumentOutOfRangeException("compressionThreshold", "压缩阈值不能为负数");

            _originalContent = originalContent;
            _algorithm = algorithm;
            _compressionThreshold = compressionThreshold;
            // The wrapped content's type is kept because compression changes only the encoding,
            // not the media type.
            _contentType = _originalContent.ContentType;
            _shouldCompress = false; // 默认不压缩
        }

        public HttpEncodingContent(IHttpContent originalContent, CompressionAlgorithm algorithm, string contentType, int compressionThreshold = 5 * 1024)
        {
            if (originalContent == null)
                throw new ArgumentNullException("originalContent");

            if (compressionThreshold < 0)
                throw new ArgumentOutOfRangeException("compressionThreshold", "压缩阈值不能为负数");

            _originalContent = originalContent;
            _algorithm = algorithm;
            _compressionThreshold = compressionThreshold;
            // The explicit type wins unless it is null or blank, in which case the wrapped
            // content's type is used.
            _contentType = string.IsNullOrWhiteSpace(contentType) ? _originalContent.ContentType : contentType;
            _shouldCompress = false; // 默认不压缩
        }

        public string ContentType
        {
            get { return _contentType; }
        }

        /// <summary>
        /// 内容长度
        /// 如果内容需要压缩，则返回压缩后的长度
        /// 如果内容不需要压缩，则返回原始内容长度
        /// 使用预计算的字节数组长度，保证长度与实际字节数一致
        /// </summary>
        public long Length
        {
            get
            {
                if (_precomputedBytes == null)
                    throw new InvalidOperationException("内容未初始化，请先调用 Initialize() 方法");
                
                return _precomputedBytes.Length;
            }
        }

        public byte[] GetBytes()
        {
            if (_precomputedBytes == null)
                throw new InvalidOperationException("内容未初始化，请先调用 Initialize() 方法");

            return _precomputedBytes;
        }

        /// <summary>
        /// 构建字节数据（压缩或原始）
        /// </summary>
        /// <returns>处理后的字节数据</returns>
        private byte[] BuildBytes()
        {
            // This is called only from Initialize, after _shouldCompress is set, so the decision
            // and the bytes come from the same state.
            byte[] originalBytes = _originalContent.GetBytes();
            
            // 如果内容为空，直接返回
            if (originalBytes == null || originalBytes.Length == 0)
                return originalBytes;

            // 如果不需要压缩，直接返回原始字节数据
            if (!_shouldCompress)
                return originalBytes;

            // 需要压缩，进行压缩
            using (MemoryStream compressedStream = new MemoryStream())
            {
                // 创建压缩流，压缩数据写入内存流
                using (Stream compressionStream = CreateCompressionStream(compressedStream))
                {
                    compressionStream.Write(originalBytes, 0, originalBytes.Length);
                    compressionStream.Flush();
                }

                // ToArray runs after the inner using because the compressor writes its final block
                // when disposed. Reading the memory stream earlier would give a truncated body.
                return compressedStream.ToArray();
            }
        }

        public void WriteTo(Stream target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            if (_precomputedBytes == null)
                throw new InvalidOperationException("内容未初始化，请先调用 Initialize() 方法");

            // 直接写入预计算的字节数组
            target.Write(_precomputedBytes, 0, _precomputedBytes.Length);
        }

        /// <summary>
        /// 创建压缩流
        /// </summary>
        /// <param name="outputStream">输出流</param>
        /// <returns>压缩流</returns>
        private Stream CreateCompressionStream(Stream outputStream)
        {
            switch (_algorithm)
            {
                case CompressionAlgorithm.GZip:
                    // The third argument keeps outputStream open when the compressor is disposed,
                    // so BuildBytes can still read the memory stream afterwards.
                    return new GZipStream(outputStream, CompressionMode.Compress, true);

                case CompressionAlgorithm.Deflate:
                    return new DeflateStream(outputStream, CompressionMode.Compress, true);

                default:
                    throw new NotSupportedException("不支持的压缩算法: " + _algorithm);
            }
        }

        /// <summary>
        /// 获取压缩类型字符串（用于HTTP头Content-Encoding）
        /// 必须在Initialize()方法调用后才能调用
        /// </summary>
        /// <returns>压缩类型字符串</returns>
        public string GetContentEncoding()
        {
            // The tokens match the streams created in CreateCompressionStream, so the header names
            // the format that was actually produced.
            if (!_shouldCompress)
                return null; // 不压缩时返回null

            switch (_algorithm)
            {
                case CompressionAlgorithm.GZip:
                    return "gzip";

                case CompressionAlgorithm.Deflate:
                    return "deflate";

                default:
                    throw new NotSupportedException("不支持的压缩算法: " + _algorithm);
            }
        }

        /// <summary>
        /// 判断是否应该进行压缩
        /// </summary>
        /// <returns>是否需要压缩</returns>
        private bool ShouldCompressContent()
        {
            // 如果阈值为0，总是压缩
            if (_compressionThreshold == 0)
                return true;

            // With the default threshold of 5 * 1024 = 5120, a 5120-byte body is compressed and a
            // 5119-byte body is not, because the comparison is greater-or-equal. Any exception
            // from the wrapped Length leaves the body uncompressed.
            try
            {
                // 检查原始内容大小是否达到阈值
                long originalSize = _originalContent.Length;
                return originalSize >= _compressionThreshold;
            }
            catch
            {
                // 如果无法获取内容长度，保守起见不压缩
                return false;
            }
        }

        /// <summary>
        /// 是否压缩了内容
        /// </summary>
        public bool IsCompressed
        {
            // This reports the threshold decision made in Initialize.
            get { return _shouldCompress; }
        }

        /// <summary>
        /// 压缩阈值（字节）
        /// </summary>
        public int CompressionThreshold
        {
            get { return _compressionThreshold; }
        }

        public void Initialize(Encoding encoding)
        {
            // 检查原始内容长度，决定是否进行压缩
            _originalContent.Initialize(encoding);
            // The order matters. The wrapped content must be initialized before its Length is
            // checked, and the decision must be set before BuildBytes reads it.
            _shouldCompress = ShouldCompressContent();
            
            // 预计算字节数据，确保Length和实际数据长度一致
            _precomputedBytes = BuildBytes();
        }
    }
}
