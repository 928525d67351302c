/*
 * Works out service fees from user fee configurations. GetServiceFee prices a single config: a
 * total-amount free threshold, then a fixed, percentage or per-person fee, capped by MaxFeeValue.
 * GetServiceFeeItems loads every config for the table and filters each by status, pre-pay state,
 * weekday and time window. It then applies the same free threshold, prices the config (time-based
 * fees through CaculateFee), caps it and keeps only positive fees as items. CaculateFee bills
 * elapsed time either per period (mode 1 or unset) or across tier tables (mode 2). It validates
 * tiers with CheckTimeCondition and minute-overtime bands with CheckOverTimeCondition.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ServiceFeeServices : IServiceFeeServices
    {
        /// <summary>
        /// Returns 0 when no config exists or its FeeType is 0.
        /// </summary>
        public decimal GetServiceFee(ServiceFeeContent serviceFeeContent)
        {
            decimal fee = 0m;

            IServiceFeeRepository serviceFeeRepository = ObjectsContainer.GetObject<IServiceFeeRepository>();
            UserServiceFeeConfig config = serviceFeeRepository.GetUserServiceFeeConfig();
            if (config == null || config.FeeType == 0)
                return fee;


            // FreeCondition is a JSON list in which only entries named totalAmount count. The
            // first whose value parses and is at most TotolAmount makes the fee 0. Unparsable
            // values and other names are ignored.
            if (!string.IsNullOrEmpty(config.FreeCondition))
            {
                List<UserServiceFeeFreeCondition> conditions = JsonHelper.ToObject<List<UserServiceFeeFreeCondition>>(config.FreeCondition);
                if (conditions != null && conditions.Count > 0)
                {
                    foreach (var item in conditions)
                    {
                        if (item.condition == "totalAmount")
                        {
                            decimal val = 0;
                            if (decimal.TryParse(item.value, out val) && serviceFeeContent.TotolAmount >= val)
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            // FeeType values not listed here leave the fee at 0. Percent with FeeValue 10 and
            // TotolAmount 250 gives 25, and PersonFee with FeeValue 5 and 4 people gives 20. A
            // MaxFeeValue of 0 or less means no cap.
            switch (config.FeeType)
            {
                case (int)ServiceFeeType.Fee:
                    fee = config.FeeValue;
                    break;
                case (int)ServiceFeeType.Percent:
                    fee = (decimal)(serviceFeeContent.TotolAmount * config.FeeValue / 100);
                    break;
                case (int)ServiceFeeType.PersonFee:
                    fee = config.FeeValue * serviceFeeContent.PeopleCount;
                    break;
            }

            //封顶高度检查
            if (config.MaxFeeValue > 0 && fee > config.MaxFeeValue)
                fee = config.MaxFeeValue;

            return fee;
        }

        /// <summary>
        /// 获取服务费明细（可能会有0或多笔）
        /// </summary>
        /// <param name="serviceFeeContent"></param>
        /// <returns></returns>
        public IEnumerable<ServiceFeeItem> GetServiceFeeItems(ServiceFeeContent serviceFeeContent)
        {
            // A null input or a table with no configs yields an empty list, never null.
            List<ServiceFeeItem> ret = new List<ServiceFeeItem>();
            if (serviceFeeContent == null)
                return ret;

            var serviceFeeRepository = ObjectsContainer.GetObject<IServiceFeeRepository>();
            var configs = serviceFeeRepository.GetUserServiceFeeConfigsByTableUid(serviceFeeContent.TableUid);
            if (configs == null || configs.Count() == 0)
            {
                return ret;
            }

            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            var isExistPrePayTableStatus = tableStatusRepository.IsExistPrePayTableStatus(serviceFeeContent.TicketGroupUid);
            // Without a pre-pay table status, the first config with an empty Name is changed in
            // place into an all-week, all-day, in-use entry so it passes the filters below. Only
            // its hour and minute are read later, so the date that Convert.ToDateTime adds does
            // not matter.
            if (!isExistPrePayTableStatus)
            {
                //处理补充旧版老数据
                var feeObj = configs.FirstOrDefault(T => string.IsNullOrEmpty(T.Name));
                if (feeObj != null)
                {
                    // 转为老版
                    feeObj.Name = "旧版服务费";
                    feeObj.EffectiveWeekDays = "1,2,3,4,5,6,7";
                    feeObj.EffectiveBeginTime = Convert.ToDateTime("00:00:00");
                    feeObj.EffectiveEndTime = Convert.ToDateTime("23:59:59");
                    feeObj.Status = (int)ServiceFeeStatus.Used;
                }

            }

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // With ServiceFeeRule "1" a start before the begin time is moved up to it; otherwise
            // such a config is skipped.
            var isTimeLimitMode = userConfigRepository.GetValue(UserConfigKeys.ServiceFeeRule, "0") == "1";

            decimal fee = 0;
            foreach (var config in configs)
            {
                // The billing end defaults to the current time, read again for each config.
                var dtNow = DateTime.Now;
                if (config.Status == (int)ServiceFeeStatus.NotUsed || config.FeeType == (int)ServiceFeeType.None)
                    continue;

                // With a pre-pay table status, fixed and per-person fees are skipped and only the
                // other fee types are billed.
                if (isExistPrePayTableStatus)
                {
                    //不是轮次单，都不结算一次性和按人计算的
                    if (config.FeeType == (int)ServiceFeeType.Fee || config.FeeType == (int)ServiceFeeType.PersonFee)
                    {
                        continue;
                    }


                }

                var calcDt = serviceFeeContent.CheckDateTime;//服务费计算时间起点
                if (!string.IsNullOrEmpty(config.EffectiveWeekDays))
                {
                    // Weekdays are numbered 1 for Monday to 7 for Sunday, so a Sunday check
                    // matches a list such as 6,7. Each list entry must be an integer, since
                    // Convert.ToInt32 throws on anything else, including an empty entry.
                    int nowWeek = GetDayOfWeek(calcDt);
                    var weeks = config.EffectiveWeekDays.Split(',').Select(T => Convert.ToInt32(T));
                    if (!weeks.Contains(nowWeek))
                    {
                        continue;
                    }
                }


                // Time-limit mode: a check at 17:30 with a begin time of 18:00 starts billing at
                // 18:00 the same day.
                if (isTimeLimitMode)
                {
                    if (config.EffectiveBeginTime != null)
                    {
                        DateTime beginTime = new DateTime(calcDt.Year, calcDt.Month, calcDt.Day, config.EffectiveBeginTime.Value.Hour, config.EffectiveBeginTime.Value.Minute, 0);
                        if (calcDt < beginTime)
                            calcDt = beginTime;
                    }
                    if (config.EffectiveEndTime != null)  //生效结束时间
                    {
                        // The end is taken on the start's date with 59 seconds, and if now is
                        // later, billing stops there; an end of 23:59 gives 23:59:59.
                        DateTime endTime = new DateTime(calcDt.Year, calcDt.Month, calcDt.Day, config.EffectiveEndTime.Value.Hour, config.EffectiveEndTime.Value.Minute, 59);
                        if (dtNow > endTime)
                            dtNow = endTime;
                    }
                }
                else
                {
                    // Standard mode: a check before the begin time on that day drops this config
                    // entirely.
                    if (config.EffectiveBeginTime != null)
                    {
                        DateTime beginTime = new DateTime(calcDt.Year, calcDt.Month, calcDt.Day, config.EffectiveBeginTime.Value.Hour, config.EffectiveBeginTime.Value.Minute, 0);
                        if (calcDt < beginTime)
                        {
                            continue;
                        }
                    }
                    if (config.EffectiveEndTime != null)
                    {
                        DateTime endTime = new DateTime(calcDt.Year, calcDt.Month, calcDt.Day, config.EffectiveEndTime.Value.Hour, config.EffectiveEndTime.Value.Minute, 59);
                        if (dtNow > endTime)
                            dtNow = endTime;
                    }
                }

                // Same totalAmount free threshold as GetServiceFee, but here it only skips this
                // config.
                if (!string.IsNullOrEmpty(config.FreeCondition))
                {
                    bool freeLabel = false;
                    List<UserServiceFeeFreeCondition> conditions = JsonHelper.ToObject<List<UserServiceFeeFreeCondition>>(config.FreeCondition);
                    if (conditions != null && conditions.Count > 0)
                    {
                        foreach (var item in conditions)
                        {
                            if (item.condition == "totalAmount")
                            {
                                decimal val = 0;
                                if (decimal.TryParse(item.value, out val) && serviceFeeContent.TotolAmount >= val)
                                {
                                    freeLabel = true;
                                    break;
                                }
                            }
                        }
                        if (freeLabel)
                        {
                            continue;
                        }
                    }
                }

                decimal feeTmp = 0;
                switch (config.FeeType)
                {
                    case (int)ServiceFeeType.Fee:
                        feeTmp = config.FeeValue;
                        break;
                    case (int)ServiceFeeType.Percent:
                        feeTmp = (decimal)(serviceFeeContent.TotolAmount * config.FeeValue / 100);
                        break;
                    case (int)ServiceFeeType.PersonFee:
                        feeTmp = config.FeeValue * serviceFeeContent.PeopleCount;
                        break;
                    // Time fees bill the span from the possibly moved start to the possibly capped
                    // end.
                    case (int)ServiceFeeType.TimeFee:
                        feeTmp = CaculateFee(config, calcDt, dtNow);
                        break;
                }

                //封顶高度检查
                if (config.MaxFeeValue > 0 && feeTmp > config.MaxFeeValue)
                    feeTmp = config.MaxFeeValue;

                //如果费用0，则不显示
                if (feeTmp > 0)
                {
                    // Fees of zero or less, including those from an end earlier than the start,
                    // produce no item. A MaxFeeValue of 0 or less means no cap.
                    fee = fee + feeTmp;
                    ServiceFeeItem item = new ServiceFeeItem()
                    {
                        Uid = config.Uid,
                        Name = config.Name,
                        ServiceFee = feeTmp,
                    };
                    ret.Add(item);
                }
            }
            return ret;
        }

        /// <summary>
        /// 组装费用按照时间规则
        /// </summary>
        /// <param name="config"></param>
        /// <param name="checkDt"></param>
        /// <param name="dtNow"></param>
        /// <returns></returns>
        private decimal CaculateFee(UserServiceFeeConfig config, DateTime checkDt, DateTime dtNow)
        {
            decimal fee = 0;
            // Mode 1, or no mode set, bills whole periods of FeeTimeValue minutes or hours, and a
            // period length of 0 or less gives 0.
            if (config.FeeCalcMode == null || config.FeeCalcMode == (int)Objects.FeeCalcMode.Mode1)
            {
                if (config.FeeTimeValue <= 0)
                    return fee;
                if (config.FeeTimeType == (int)TimeType.Minute)//计费时间规则是分钟
                {
                    decimal totalMinute = (decimal)(dtNow - checkDt).TotalMinutes;
                    // Started periods are rounded up: 95 minutes with a 30-minute period is
                    // ceil(3.17) = 4 periods, so a FeeValue of 5 gives 20.
                    int dirtyMinute = (int)Math.Ceiling(totalMinute / config.FeeTimeValue);
                    fee = config.FeeValue * dirtyMinute;
                }
                else if (config.FeeTimeType == (int)TimeType.Hour)   //计费时间规则是小时
                {
                    // With an overtime table, whole periods are truncated and the minutes past the
                    // last full hour are billed by band. For 150 minutes with a one-hour period
                    // there are 2 periods and a 30-minute tail; bands 0-15 at 1 and 15-60 at 2 add
                    // 15 and 30.
                    if (!string.IsNullOrEmpty(config.FeeCalcOverTimeCondition))//规则2 超时计费
                    {
                        decimal totalHour = (decimal)(dtNow - checkDt).TotalHours;
                        int dirtyHour = (int)(totalHour / config.FeeTimeValue);
                        fee = config.FeeValue * dirtyHour;
                        int totalMin = (int)Math.Ceiling((dtNow - checkDt).TotalMinutes);
                        decimal tailMin = totalMin - 60 * Math.Floor(totalHour);
                        var conditions = JsonHelper.ToObject<IEnumerable<TimeCondition>>(config.FeeCalcOverTimeCondition);
                        if (conditions != null && conditions.Count() > 0)
                        {
                            foreach (var condition in conditions)
                            {
                                if (!CheckOverTimeCondition(condition))
                                    continue;
                                // A band is charged in full when the tail reaches its max, or
                                // partly from its min when the tail falls inside it.
                                if (tailMin - condition.max >= 0)
                                {
                                    fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                                }
                                else if (tailMin - condition.min >= 0)
                                    fee += (tailMin - condition.min) * condition.fee;
                            }
                        }
                    }
                    else
                    {
                        //如果多于一定的整数，或不是一个整数，则加计一个小时
                        decimal mintHour = (decimal)(dtNow - checkDt).TotalHours;
                        // Without an overtime table, hours are rounded up and then divided by the
                        // period with truncation: 2.2 hours becomes 3, and a 2-hour period gives 1
                        // charge.
                        decimal dirtyHour = Math.Ceiling(mintHour);
                        int dirtyHour2 = (int)(dirtyHour / config.FeeTimeValue);
                        fee = config.FeeValue * dirtyHour2;
                    }
                }

            }
            else if (config.FeeCalcMode == (int)Objects.FeeCalcMode.Mode2)
            {
                // Mode 2 bills tiers read from FeeCalcTimeCondition, and a missing or empty tier
                // list gives 0.
                if (string.IsNullOrEmpty(config.FeeCalcTimeCondition))
                    return fee;
                var conditions = JsonHelper.ToObject<IEnumerable<TimeCondition>>(config.FeeCalcTimeCondition);
                if (conditions == null || conditions.Count() == 0)
                    return fee;
                if (config.TieredModeTimeType == (int)TimeType.Minute)//计费时间规则是分钟
                {
                    // Minutes are rounded up. Each valid tier adds its full width times fee once
                    // the span reaches its max, or the part above its min otherwise. Tiers 0-30 at
                    // 1 and 30-open at 2 with 45 minutes give 30 + 30 = 60.
                    decimal minuteSpan = Math.Ceiling((decimal)(dtNow - checkDt).TotalMinutes);
                    foreach (var condition in conditions)
                    {
                        if (!CheckTimeCondition(condition))
                            continue;

                        if (condition.max != null && minuteSpan - condition.max >= 0)
                        {
                            fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                        }
                        else if (minuteSpan - condition.min >= 0)
                            fee += (minuteSpan - condition.min) * condition.fee;

                    }
                }
                else if (config.TieredModeTimeType == (int)TimeType.Hour)//计费时间规则是小时
                {
                    if (!string.IsNullOrEmpty(config.FeeCalcOverTimeCondition))  //阶级计费
                    {
                        // Hours are rounded up. A tier containing the span adds its full width
                        // when the span exceeds one hour, and a passed tier adds its full width.
                        // An open tier adds the hours above its min less the last one, which is
                        // left to the overtime bands.
                        decimal hourSpan = Math.Ceiling((decimal)(dtNow - checkDt).TotalHours);
                        int maxHour = 0;
                        foreach (var condition in conditions)
                        {
                            if (!CheckTimeCondition(condition))
                                continue;

                            if (condition.max != null && hourSpan > condition.min && hourSpan <= condition.max)
                            {
                                if (hourSpan > 1)
                                    fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                                else
                                    fee += (hourSpan - condition.min) * condition.fee;
                            }
                            else if (condition.max != null && hourSpan - condition.max >= 0)
                            {
                                fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                            }
                            else if (condition.max == null && hourSpan - 1 - condition.min > 0)
                                fee += (hourSpan - 1 - condition.min) * condition.fee;
                            // maxHour ends as the max of the last bounded tier in list order.
                            if (condition.max != null)
                                maxHour = condition.max.GetValueOrDefault();
                        }

                        decimal fhour = (decimal)Math.Floor((dtNow - checkDt).TotalHours);
                        // When elapsed whole hours reach that max, the minutes past the last full
                        // hour are billed through the overtime bands. For 2h20m with tiers 0-1 at
                        // 10 and 1-open at 8, the tiers give 10 + 8. A 20-minute tail with bands
                        // 0-15 at 1 and 15-60 at 2 then adds 15 + 10, for 43.
                        if (maxHour <= fhour)
                        {
                            int totalMinute = (int)Math.Ceiling((dtNow - checkDt).TotalMinutes);
                            int tailMinute = totalMinute - (int)Math.Floor((dtNow - checkDt).TotalHours) * 60;  //处理最后一个小时超时需计费部分
                            var overTimeCondition = JsonHelper.ToObject<IEnumerable<TimeCondition>>(config.FeeCalcOverTimeCondition);
                            if (overTimeCondition != null && overTimeCondition.Count() > 0)
                            {
                                foreach (var condition in overTimeCondition)
                                {
                                    if (!CheckOverTimeCondition(condition))
                                        continue;

                                    if (condition.max != null && tailMinute - condition.max >= 0)
                                        fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                                    else if (tailMinute - condition.min >= 0)
                                        fee += (tailMinute - condition.min) * condition.fee;
                                }
                            }
                        }
                    }
                    else  //多于一定的整数，或不是一个整数，则加计一个小时
                    {
                        // Without an overtime table, rounded-up hours are charged across the tiers
                        // the same way as in the minute branch.
                        decimal dirtyHour = (decimal)Math.Ceiling((dtNow - checkDt).TotalHours);
                        foreach (var condition in conditions)
                        {
                            if (!CheckTimeCondition(condition))
                                continue;

                            if (condition.max != null && dirtyHour - condition.max >= 0)
                                fee += (condition.max.GetValueOrDefault() - condition.min) * condition.fee;
                            else if (dirtyHour - condition.min >= 0)
                                fee += (dirtyHour - condition.min) * condition.fee;
                        }
                    }
                }
            }

            return fee;
        }

        /// <summary>
        /// A tier is used only if min is not negative, max is absent or at least min, and fee is
        /// positive.
        /// </summary>
        private bool CheckTimeCondition(TimeCondition timeCondition)
        {
            if (timeCondition.min < 0)
                return false;
            else if (timeCondition.max != null && timeCondition.max < timeCondition.min)
                return false;
            else if (timeCondition.fee <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// An overtime band needs min and max both within 0 to 60 minutes, max at least min, and a
        /// positive fee. A band without a max is rejected.
        /// </summary>
        private bool CheckOverTimeCondition(TimeCondition timeCondition)
        {
            if (timeCondition.min < 0 || timeCondition.min > 60)
                return false;
            else if (timeCondition.max == null || timeCondition.max < 0 || timeCondition.max > 60)
                return false;
            else if (timeCondition.max != null && timeCondition.max < timeCondition.min)
                return false;
            else if (timeCondition.fee <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Maps DayOfWeek so Monday is 1 and Sunday, which .NET numbers 0, becomes 7.
        /// </summary>
        private int GetDayOfWeek(DateTime dt)
        {
            int dayOfWeek = (int)dt.DayOfWeek;
            if (dayOfWeek == 0)
                return 7;
            else
                return dayOfWeek;
        }
    }
}
