/*
 * Checks whether a customer can use a subsidy now. Only the first statistics entry is examined. It
 * must have remaining uses when a use limit exists, and a positive remaining amount. On success
 * that entry is stamped with the server time, or the local time when none was given, and returned
 * through customerSubsidy.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Net;
using PeltaLin.Infrastructure.Data.Log;
using System.Linq.Expressions;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SubsidyruleServices : ISubsidyruleServices
    {
        /// <summary>
        /// 获取客户补贴金额统计
        /// </summary>
        /// <param name="customerSubsidyAmountStatitis"></param>
        /// <param name="customerSubsidy"></param>
        /// <returns></returns>
        public bool GetSubsidyAmountStatistics(CustomerSubsidyAmountStatitis customerSubsidyAmountStatitis, out Subsidyamountstatitis customerSubsidy)
        {
            bool result = false;
            customerSubsidy = null;
            try
            {

                // Missing customer info or an empty statistics list gives false with
                // customerSubsidy null.
                if (customerSubsidyAmountStatitis == null || customerSubsidyAmountStatitis.customerInfo == null ||
                    customerSubsidyAmountStatitis.subsidyAmountStatitis == null || customerSubsidyAmountStatitis.subsidyAmountStatitis.Count == 0)
                {
                    return result;
                }
                // Any further entries in the list are ignored.
                var subsidyamountstatitis = customerSubsidyAmountStatitis.subsidyAmountStatitis[0];
                //可用次数不为空时，可用次数大于0
                if (subsidyamountstatitis.mealLimitTimes != null)
                {
                    // A use limit is enforced only when mealLimitTimes is present. Then
                    // remainTimes must be above zero; for example, 0 is rejected.
                    if (!(subsidyamountstatitis.mealLimitTimes.remainTimes > 0))
                    {
                        LoggerFactory.GetLogger().DebugAsync("可用补贴次数不足");
                        return result;
                    }
                }
                //可用金额大于0
                if (subsidyamountstatitis.remainsSubsidyAmount <= 0)
                {
                    LoggerFactory.GetLogger().DebugAsync("可用补贴金额不足");
                    return result;
                }
                // Missing server time is filled in on the caller's input object, not only on the
                // output.
                if (customerSubsidyAmountStatitis.serverTime == null)
                {
                    customerSubsidyAmountStatitis.serverTime = DateTime.Now;
                    LoggerFactory.GetLogger().InfoAsync("未获取到服务器时间，使用本地时间：" + customerSubsidyAmountStatitis.serverTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                // customerSubsidy is the same object as the list entry, so the timestamp is also
                // visible through the input.
                subsidyamountstatitis.subsidyDateTime = customerSubsidyAmountStatitis.serverTime.Value;
                customerSubsidy = subsidyamountstatitis;
                result = true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and give false; customerSubsidy stays null because it is
                // assigned only on the success path.
                LoggerFactory.GetLogger().ErrorAsync("查询补贴金额异常：" + ex.Message + "\n" + ex.ToString());
            }
            return result;
        }
    }
}
