/*
 * Decides how an appointment's phone number is displayed and which cashier is recorded as its
 * creator. The full number is shown when the user has permission, is the cashier who created the
 * appointment, or is the guider it is reserved for. Otherwise an 11-digit, all-digit number
 * starting with 1 is masked, and any other string is returned as given. A new appointment records
 * the current cashier as creator, while an edit keeps the original creator.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单手机号隐私策略
    /// </summary>
    public static class AppointmentPhonePrivacyPolicy
    {
        /// <summary>
        /// 获取应展示的预约单手机号
        /// </summary>
        public static string GetDisplayPhone(
            string phone,
            bool hasPermission,
            long currentCashierUid,
            long currentGuiderUid,
            long? creatorCashierUid,
            long? reservedEmployeeUid)
        {
            bool isPlainVisible = hasPermission ||
                creatorCashierUid == currentCashierUid ||
                (currentGuiderUid > 0 && reservedEmployeeUid == currentGuiderUid);

            if (isPlainVisible)
                return phone;

            if (!IsMobilePhone(phone))
                return phone;

            // Keeps the first three and the last four digits; for example, 13812345678 becomes
            // 138****5678.
            return phone.Substring(0, 3) + "****" + phone.Substring(7, 4);
        }

        /// <summary>
        /// 确定保存本次修改时应使用的创建人
        /// </summary>
        public static long? ResolveCreatorCashierUid(bool isNew, long? originalCreatorCashierUid, long currentCashierUid)
        {
            return isNew ? (long?)currentCashierUid : originalCreatorCashierUid;
        }

        private static bool IsMobilePhone(string phone)
        {
            if (string.IsNullOrEmpty(phone) || phone.Length != 11 || phone[0] != '1')
                return false;

            for (int i = 0; i < phone.Length; i++)
            {
                if (!char.IsDigit(phone[i]))
                    return false;
            }

            return true;
        }
    }
}
