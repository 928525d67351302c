/*
 * Declares an entrance control that adds nothing, so it keeps all inherited industry-version
 * behaviour.
 */
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    class AppointmentBalanceEntranceControl : IndustryVersionEntranceControl
    {
        #region 构造函数
        public AppointmentBalanceEntranceControl()
        {
        }
        #endregion
    }
}
