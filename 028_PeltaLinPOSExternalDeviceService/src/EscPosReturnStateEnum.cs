namespace PeltaLin.POSExternalDeviceServiceFramework
{
    /// <summary>
    /// Warning is a success with a note, so callers must not treat only Success as success.
    /// </summary>
    public enum EscPosReturnStateEnum
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,

        /// <summary>
        /// 成功但有警告
        /// </summary>
        Warning = 2
    }
}
