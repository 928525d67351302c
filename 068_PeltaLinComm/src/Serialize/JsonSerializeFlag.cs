using System;

namespace PeltaLin.Comm.Serialize {
    /// <summary>
    /// 指示输出JSON时需要添加的内容
    /// </summary>
    [Flags]
    public enum JsonSerializeFlag {
        /// <summary>
        /// 默认只输出数据
        /// </summary>
        Default = 0,
        /// <summary>
        /// 需要类型输出
        /// </summary>
        WriteClassType = 0x1,
        /// <summary>
        /// 输出每个数值的ValueType值
        /// </summary>
        WriteValueType = 0x2,
        /// <summary>
        /// 不输出用引文起来的属性名
        /// </summary>
        IgnoreQuoteName = 0x4,
        /// <summary>
        /// 输出缩进
        /// </summary>
        UseIndent = 0x8,
        /// <summary>
        /// 不转换转义字符
        /// </summary>
        EscapeSpecialChar = 0x10
    }
}
