namespace PeltaLin.POSExternalDeviceServiceFramework.PasswordKeyboardDevices
{
    /// <summary>
    /// PIN pad contract: Init and Cannel report failure through msg.
    /// </summary>
    public interface IPasswordKeyboardDevice
    {
        /// <summary>
        /// 初始化设备。
        /// </summary>
        /// <returns></returns>
        bool Init(out string msg);

        /// <summary>
        /// 获取密码。
        /// </summary>
        /// <returns></returns>
        string GetPassword();

        /// <summary>
        /// 取消。
        /// </summary>
        /// <returns></returns>
        bool Cannel(out string msg);
    }
}
