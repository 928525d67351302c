namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 会员发生变化
    /// </summary>
    interface ICustomerChange
    {
        /// <summary>
        /// 正在改变会员
        /// </summary>
        /// <param name="currentCustomerUid"></param>
        /// <param name="newCustomerUid"></param>
        void OnCustomerChanging(long? currentCustomerUid, long? newCustomerUid);

        /// <summary>
        /// 已改变会员
        /// </summary>
        /// <param name="previousCustomerUid"></param>
        /// <param name="currentCustomerUid"></param>
        void OnCustomerChanged(long? previousCustomerUid, long? currentCustomerUid);
    }
}
