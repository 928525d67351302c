/*
 * Single query: a logistics order uid goes in, a QueryOrderAllPositionResponeModel comes out, with
 * no success flag or message.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IPositionServices : IBaseServices
    {
        /// <summary>
        /// 查询物流订单当前位置、物流轨迹
        /// </summary>
        /// <param name="LogisticsOrderUid"></param>
        /// <returns></returns>
        QueryOrderAllPositionResponeModel QueryOrderAllPosition(long LogisticsOrderUid);
    }
}
