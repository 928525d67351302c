using System;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// The members carry implicit values 0 and 1 in order, so reordering them swaps the meaning of
    /// stored values.
    /// </summary>
    [Serializable]
    public enum CustomerBirthdayMode
    {
        /// <summary>
        /// 顾客生日
        /// </summary>
        CustomerBirthday,

        /// <summary>
        /// 宝贝生日
        /// </summary>
        BabyBirthday
    }
}
