/*
 * Supplies the one TravelToCustomerRule the application reads; the call takes no arguments.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IGuestRepository
    {
        /// <summary>
        /// 获取根据本地时间，注册时长，购买时长，购买频率获取游客提醒规则
        /// </summary>
        /// <returns></returns>
        TravelToCustomerRule GetTravelToCustomerRule();
    }
}
