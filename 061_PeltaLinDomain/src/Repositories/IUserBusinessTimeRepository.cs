using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 可下单语音播报时间表
    /// </summary>
    public interface IUserBusinessTimeRepository
    {
        /// <summary>
        /// 根据用户、星期、时间段获取可下单播报设置配置
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        UserBusinessTime GetUserBusinessTime(System.DateTime dateTime);

        /// <summary>
        /// 获取全部时间段
        /// </summary>
        /// <returns></returns>
        IEnumerable<UserBusinessTime> GetAllUserBusinessTimes();
    }
}
