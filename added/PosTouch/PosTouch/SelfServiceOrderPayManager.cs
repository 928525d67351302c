using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch
{
    /// <summary>
    /// The till's handling of self-service (scan-to-order) orders paid online.
    /// </summary>
    public static class SelfServiceOrderPayManager
    {
        /// <summary>
        /// Whether an online-paid self-service order is cashed at the till at once and its receipt printed
        /// (the web-order setting "自动打印竹单", WebOrderAutoCashier, on).
        /// </summary>
        public static bool IsAutoCashierAndPrint
        {
            get
            {
                var repo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                return repo != null && repo.EqualsValue(SystemSettingKey.WebOrderAutoCashier, "1", "0");
            }
        }
    }
}
