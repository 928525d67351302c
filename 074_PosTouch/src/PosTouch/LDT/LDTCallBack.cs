namespace PosTouch.LDT
{
    /// <summary>
    /// 串口映射回调
    /// </summary>
    /// <param name="port">串口号</param>
    public delegate void LDTCallBack(int port);
}
