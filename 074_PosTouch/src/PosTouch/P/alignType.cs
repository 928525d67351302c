namespace PosTouch.P
{
    /// <summary>
    /// 头文件打印方式  0000-居中 0001-居左 0010-居右
    /// </summary>
    enum alignType
    {
        /// <summary>
        /// 居中
        /// </summary>
        CENTER = 0,
        /// <summary>
        /// 左对齐
        /// </summary>
        LEFT,
        /// <summary>
        /// 右对齐
        /// </summary>
        RIGHT
    }
}
