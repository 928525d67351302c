/*
 * Converts between minutes and portions for a product sold by time. One portion is
 * MinutesForSalePrice minutes at SellPrice, with an optional minimum charge in AtLeastAmount and
 * AtLeastMinutes and a number of free grace minutes. The getCopies methods turn minutes into
 * portions, and the getTime overloads turn portions back into minutes. getTimeUnit, FormatTime and
 * the string methods show days, hours or minutes, depending on whether MinutesForSalePrice divides
 * evenly by 1440 or 60. Every calculation reads the same nullable fields.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class V_TimingProduct
    {
        public V_TimingProduct()
        {
        }

        /// <summary>
        /// SellPrice stays null when product is null, and the five timing settings come from
        /// productCommonAttribute.
        /// </summary>
        public V_TimingProduct(Product product, ProductCommonAttribute productCommonAttribute)
        {
            SellPrice = product?.sellPrice;
            IsTiming = productCommonAttribute.IsTiming;
            MinutesForSalePrice = productCommonAttribute.MinutesForSalePrice;
            AtLeastMinutes = productCommonAttribute.AtLeastMinutes;
            AtLeastAmount = productCommonAttribute.AtLeastAmount;
            MinutesForFree = productCommonAttribute.MinutesForFree;
        }

        public V_TimingProduct(int? isTiming, int? minutesForSalePrice, int? atLeastMinutes, decimal? atLeastAmount, int? minutesForFree, decimal? sellPrice)
        {
            IsTiming = isTiming;
            MinutesForSalePrice = minutesForSalePrice;
            AtLeastMinutes = atLeastMinutes;
            AtLeastAmount = atLeastAmount;
            MinutesForFree = minutesForFree;
            SellPrice = sellPrice;
        }

        public int? IsTiming { get; set; }

        public int? MinutesForSalePrice { get; set; }

        public int? AtLeastMinutes { get; set; }

        public decimal? AtLeastAmount { get; set; }

        public int? MinutesForFree { get; set; }

        public decimal? SellPrice { get; set; }

        /// <summary>
        /// 获取按天、小时或分钟折算后的每份时长数值
        /// </summary>
        public int MinutesForSalePriceFormated
        {
            get
            {
                if (MinutesForSalePrice.HasValue)
                {
                    // The portion length is given in days when it is whole days, else in hours
                    // when it is whole hours, else in minutes: 2880 gives 2, 120 gives 2 and 90
                    // gives 90. The tests match getTimeUnit.
                    if (MinutesForSalePrice.Value >= 60 * 24 && MinutesForSalePrice.Value % (60 * 24) == 0)
                    {
                        return MinutesForSalePrice.Value / (60 * 24);
                    }
                    else if (MinutesForSalePrice.Value >= 60 && MinutesForSalePrice.Value % 60 == 0)
                    {
                        return MinutesForSalePrice.Value / 60;
                    }
                    else
                    {
                        return MinutesForSalePrice.Value;
                    }
                }
                else
                {
                    // With no portion length the result is 1, matching the ?? 1 fallback used
                    // elsewhere.
                    return 1;
                }
            }
        }

        /// <summary>
        /// 至低消费折合的分钟或天或小时数
        /// </summary>
        public decimal AtLeastMinutesFormated
        {
            get
            {
                if (MinutesForSalePrice.HasValue)
                {
                    // The result is the minimum charge as a count of portions: AtLeastAmount 100
                    // at SellPrice 50 gives 2. Without an amount two ints are divided, so the
                    // quotient is truncated: 90 minimum minutes at 60 per portion gives 1.
                    if (AtLeastAmount.HasValue)
                        return AtLeastAmount.Value / SellPrice.Value;
                    else
                        return AtLeastMinutes.Value / MinutesForSalePrice.Value;
                }
                else
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// 通过整数的分钟总数，计算需要份数(用于菜单创建时)
        /// </summary>
        /// <returns></returns>
        public decimal getCopies(int totalTime)
        {
            // The result is the minimum-charge portions plus overage portions beyond
            // AtLeastMinutes. Take amount 100, price 50, minimum 120, portion 60, free 10 and
            // total 195: the overage is 75, one full portion plus 15 leftover minutes above the
            // free 10, giving 2 + 2 = 4. At total 185 the 5 leftover minutes are free, giving 3.
            if (AtLeastAmount.HasValue)
            {
                //总时间小于至低时间，按最低时间计算
                if (AtLeastMinutes.HasValue && AtLeastMinutes >= totalTime)
                {
                    return AtLeastAmount.Value / SellPrice.Value;
                }
                else
                {
                    //超出部分
                    int extraCopies = 0;
                    // An overage that fits inside the free minutes adds nothing, and null free or
                    // minimum minutes count as zero.
                    if ((MinutesForFree ?? 0) < totalTime - (AtLeastMinutes ?? 0))
                    {
                        //超出部分分钟数
                        int extraTime = totalTime - (AtLeastMinutes ?? 0);
                        //超出部分总份数
                        int allCopies = extraTime / (MinutesForSalePrice ?? 1);
                        //超出部分余数分钟数
                        int extraMinute = extraTime % (MinutesForSalePrice ?? 1);
                        //超出部分有余数则加一份
                        extraCopies = allCopies + (extraMinute > (MinutesForFree ?? 0) ? 1 : 0);
                    }
                    //超出部分加起钟数，按满足至低时间计算
                    return AtLeastAmount.Value / SellPrice.Value + extraCopies;
                }
            }
            else
            {
                // Without a minimum amount, the result is the ceiling of the larger of the minimum
                // and totalTime over the portion length: minimum 90, portion 60 and total 30 give
                // ceiling(1.5) = 2.
                if (AtLeastMinutes.HasValue && AtLeastMinutes > totalTime)
                {
                    return Convert.ToInt32(Math.Ceiling(AtLeastMinutes.Value / (decimal)MinutesForSalePrice.Value));
                }
                else
                {
                    return Convert.ToInt32(Math.Ceiling(totalTime / (decimal)(MinutesForSalePrice ?? 1)));
                }
            }
        }

        /// <summary>
        /// 用于计算时间商品加入购物车时，自动计算份数的算法。
        /// </summary>
        /// <returns>返回加入购物车时长的份数</returns>
        public decimal getCopiesByTakeOrder()
        {
            // This is the starting portion count when the item is added: the minimum charge in
            // portions, with no overage.
            if (AtLeastAmount != null)
            {
                // The minimum amount is divided by SellPrice, in the same units as
                // AtLeastMinutesFormated.
                return (AtLeastAmount ?? 1) / (SellPrice ?? 1);
            }
            else
            {
                // This divides as decimals and keeps two places, so 90 over 60 gives 1.5, and a
                // null field counts as 1.
                return Math.Round(((decimal)(AtLeastMinutes ?? 1)) / ((decimal)(MinutesForSalePrice ?? 1)), 2);
            }
        }

        /// <summary>
        /// 通过格式化的整小时或天的总数，计算需要份数(用于菜单创建时)
        /// </summary>
        /// <returns></returns>
        public decimal getCopies4FormatedTime(int formatedTotalTime)
        {
            // The input is in getTimeUnit's display unit, so it is scaled to minutes first: with a
            // 120-minute portion the unit is hours, and 3 becomes 180.
            var TimeUnit = getTimeUnit();
            if (TimeUnit == "天")
            {
                formatedTotalTime = formatedTotalTime * 24 * 60;
            }
            else if (TimeUnit == "小时")
            {
                formatedTotalTime = formatedTotalTime * 60;
            }

            // From here the steps match getCopies, using the scaled minutes.
            if (AtLeastAmount.HasValue)
            {
                //总时间小于至低时间，按最低时间计算
                if (AtLeastMinutes.HasValue && AtLeastMinutes >= formatedTotalTime)
                {
                    return AtLeastAmount.Value / SellPrice.Value;
                }
                else
                {
                    //超出部分
                    int extraCopies;
                    // As in getCopies, the whole overage is dropped when it fits inside the free
                    // minutes, and a null MinutesForFree counts as zero.
                    if ((MinutesForFree ?? 0) >= formatedTotalTime - (AtLeastMinutes ?? 0))
                    {
                        extraCopies = 0;
                    }
                    else
                    {
                        //超出部分分钟数
                        int extraTime = formatedTotalTime - (AtLeastMinutes ?? 0);
                        //超出部分总份数
                        int allCopies = extraTime / (MinutesForSalePrice ?? 1);
                        //超出部分余数分钟数
                        int extraMinute = extraTime % (MinutesForSalePrice ?? 1);
                        //超出部分有余数则加一份
                        extraCopies = allCopies + (extraMinute > (MinutesForFree ?? 0) ? 1 : 0);
                    }
                    //超出部分加起钟数，按满足至低时间计算
                    return AtLeastAmount.Value / SellPrice.Value + extraCopies;
                }
            }
            else
            {
                // This uses >= where getCopies uses >, which gives the same result, because at
                // equality both branches divide the same minutes.
                if (AtLeastMinutes.HasValue && AtLeastMinutes >= formatedTotalTime)
                {
                    return Convert.ToInt32(Math.Ceiling(AtLeastMinutes.Value / (decimal)MinutesForSalePrice.Value));
                }
                else
                {
                    return Convert.ToInt32(Math.Ceiling(formatedTotalTime / (decimal)(MinutesForSalePrice ?? 1)));
                }
            }
        }


        /// <summary>
        /// 通过整数的份数，计算总时长(用于菜单显示时)
        /// </summary>
        /// <returns></returns>
        public decimal getTime(int copies)
        {
            // With a minimum amount, portions beyond AtLeastMinutesFormated are added to
            // AtLeastMinutes. With portion 60, minimum 120 minutes and 2 minimum portions, 4
            // copies give 60 × 2 + 120 = 240. Without a minimum amount, the result is portion
            // length times copies.
            var minutes = AtLeastAmount == null ? (MinutesForSalePrice ?? 1) * copies : (MinutesForSalePrice ?? 1) * (copies - AtLeastMinutesFormated) + AtLeastMinutes;
            // A result below AtLeastMinutes is raised to it, so 1 copy in the example above gives
            // 120 rather than 60.
            return (AtLeastMinutes.HasValue && minutes < (decimal)AtLeastMinutes.Value) ? (decimal)AtLeastMinutes.Value : minutes.Value;
        }

        /// <summary>
        /// 通过decimal的份数，计算总时长(用于菜单显示时)
        /// </summary>
        /// <returns></returns>
        public decimal getTime(decimal copies)
        {
            // This is the same calculation as the int overload, for fractional counts such as
            // those from getCopiesByTakeOrder.
            var minutes = AtLeastAmount == null ? (MinutesForSalePrice ?? 1) * copies : (MinutesForSalePrice ?? 1) * (copies - AtLeastMinutesFormated) + AtLeastMinutes;
            return (AtLeastMinutes.HasValue && minutes < (decimal)AtLeastMinutes.Value) ? (decimal)AtLeastMinutes.Value : minutes.Value;
        }


        /// <summary>
        /// 获取向前台展示的时间单位（天、小时、分钟）
        /// </summary>
        /// <returns></returns>
        public string getTimeUnit()
        {
            // A null MinutesForSalePrice makes both lifted comparisons false, so the unit falls
            // through to minutes. 1500 is not whole days but is 25 whole hours, so it gives hours.
            if (MinutesForSalePrice >= 60 * 24 && MinutesForSalePrice % (60 * 24) == 0)
            {
                return "天";
            }
            else if (MinutesForSalePrice >= 60 && MinutesForSalePrice % 60 == 0)
            {
                return "小时";
            }
            else
            {
                return "分钟";
            }
        }



        /// <summary>
        /// 将传入参数转化为向前台展示的字符串
        /// </summary>
        /// <returns></returns>
        public string getTimeFormatedString(decimal copies)
        {
            decimal totalMinutes = getTime(copies);
            // Whole values show no decimals and others show two: on a daily portion, 2880 minutes
            // gives 2天 and 2160 gives 1.50天.
            if (MinutesForSalePrice >= 60 * 24 && MinutesForSalePrice % (60 * 24) == 0)
            {
                return string.Format("{0}天", totalMinutes % (60 * 24) == 0 ? (totalMinutes / (60 * 24)).ToString("0") : (totalMinutes / (60 * 24)).ToString("0.00"));
            }
            else if (MinutesForSalePrice >= 60 && MinutesForSalePrice % 60 == 0)
            {
                return string.Format("{0}小时", totalMinutes % 60 == 0 ? (totalMinutes / 60).ToString("0") : (totalMinutes / 60).ToString("0.00"));
            }
            else
            {
                return string.Format("{0}分钟", totalMinutes.ToString("0"));
            }
        }




        /// <summary>
        /// 将传入参数转化为向前台展示的字符串(没有单位)
        /// </summary>
        /// <returns></returns>
        public string getTimeFormatedStringNoUnit(decimal copies)
        {
            // There is no rounding, so the text keeps every digit of the decimal quotient: 90
            // minutes on an hourly portion gives 1.5.
            decimal totalMinutes = getTime(copies);
            if (MinutesForSalePrice >= 60 * 24 && MinutesForSalePrice % (60 * 24) == 0)
            {
                return string.Format("{0}", (totalMinutes / (60 * 24)));
            }
            else if (MinutesForSalePrice >= 60 && MinutesForSalePrice % 60 == 0)
            {
                return string.Format("{0}", (totalMinutes / 60));
            }
            else
            {
                return string.Format("{0}", totalMinutes);
            }
        }

        /// <summary>
        /// 获取按展示单位换算后的时长
        /// </summary>
        /// <param name="copies"></param>
        /// <returns></returns>
        public decimal getTimeFormatedDecimal(decimal copies)
        {
            decimal totalMinutes = getTime(copies);
            return FormatTime(totalMinutes);
        }
        /// <summary>
        /// 获取总耗时多少分钟
        /// </summary>
        /// <param name="copies"></param>
        /// <returns></returns>
        public decimal GetTotalMinutes(int copies)
        {
            decimal totalMinutes = getTime(copies);
            return totalMinutes;
        }

        /// <summary>
        /// 格式化数据
        /// </summary>
        /// <param name="totalMinutes"></param>
        /// <returns></returns>
        public decimal FormatTime(decimal totalMinutes)
        {
            // The thresholds match getTimeUnit, so the value agrees with the unit shown.
            if (MinutesForSalePrice >= 60 * 24 && MinutesForSalePrice % (60 * 24) == 0)
            {
                return totalMinutes/(60 * 24);       
            }
            else if (MinutesForSalePrice >= 60 && MinutesForSalePrice % 60 == 0)
            {
                return totalMinutes / 60;
            }
            else
            {
                return totalMinutes;
            }
        }
        /// <summary>
        /// double类型的totalMinutes在菜单或购物车过期弹窗中，通过其当前值计算出一个符合条件的时长(用于菜单创建时)
        /// </summary>
        /// <param name="totalMinutes"></param>
        /// <returns></returns>
        public int getTime(double totalMinutes)
        {
            // Below the minimum, the minimum itself is returned without rounding. Otherwise the
            // time is rounded up to whole portions: with portion 60, 130 becomes 3 × 60 = 180.
            if (AtLeastMinutes.HasValue && totalMinutes < AtLeastMinutes.Value)
            {
                return AtLeastMinutes.Value;
            }
            else
            {
                int copies = Convert.ToInt32(Math.Ceiling(totalMinutes / this.MinutesForSalePrice.Value));
                return copies*MinutesForSalePrice.Value;
            }
        }
    }
}
