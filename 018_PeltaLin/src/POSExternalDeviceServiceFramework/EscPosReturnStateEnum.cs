/*
 * Status codes for printer command results, fixed explicitly at zero, one and two.
 */
using PeltaLin.Comm;

namespace PeltaLin.POSExternalDeviceServiceFramework
{
    /// <summary>
    /// 指令操作成功返回状态
    /// </summary>
    public enum EscPosReturnStateEnum
    {
        Success=0,
        Failed=1,
        Warning=2
    }

}
