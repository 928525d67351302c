namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// ScanCodeGun = 0 is the unset value.
    /// </summary>
    public enum ScanCodeMachineTypes
    {
        /// <summary>
        /// 扫码枪
        /// </summary>
        ScanCodeGun = 0,
        /// <summary>
        /// 台式扫码器
        /// </summary>
        SittingScanCodeMachine = 1,

        // Both a scan gun (keyboard input) and a code reader.
        BothKeyboardAndRecognition=2,

        // The till's built-in scanner (named by the payment module's fast pay process).
        Internal = 3,
    }
}
