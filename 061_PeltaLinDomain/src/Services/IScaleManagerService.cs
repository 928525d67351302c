/*
 * Electronic scale contract: SetNetWeight and RestWeight report through a bool and a message,
 * GetCurrElectronicScale returns an ElectronicScaleCallBackResult, and TryGetStableWeight gives a
 * decimal weight within a timeout that defaults to 3.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;

namespace PeltaLin.Domain.Services
{
    public interface IScaleManagerService
    {
        bool SetNetWeight(out string message);

        bool RestWeight(out string message);

        ElectronicScaleCallBackResult GetCurrElectronicScale();

        /// <summary>
        /// 尝试获取稳定重量
        /// </summary>
        /// <param name="stableWeight"></param>
        /// <param name="msg"></param>
        /// <param name="productBaseUnit">商品基本单位，非计量单位返回一位小数点</param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        bool TryGetStableWeight(out decimal stableWeight, out string msg, string productBaseUnit, int timeout = 3);
    }
}
