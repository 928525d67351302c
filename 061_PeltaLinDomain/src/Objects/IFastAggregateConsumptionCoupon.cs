/*
 * Lets a coupon type recognise a scanned code with CheckIsCoupon and handle it in OnScan.
 */
using System;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public interface IFastAggregateConsumptionCoupon
    {
        /// <summary>
        /// 传入码是否为指定优惠券码
        /// </summary>
        /// <param name="code">传入的优惠券码</param>
        /// <returns>true:是，false:不是</returns>
        bool CheckIsCoupon(string code);

        bool OnScan(IntPtr owner, string code);
    }
}
