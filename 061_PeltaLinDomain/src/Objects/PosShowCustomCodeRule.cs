/*
 * Holds the POS rule for which code to show on tickets and which coupons it covers, plus a helper
 * that pulls coupon ids out of the stored comma-separated uid_id text.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// POS小票显示自定义编码规则
/// </summary>
public class PosShowCustomCodeRule
{
    /// <summary>
    /// 使用范围 0: 全部（电子券和商券都显示 ）1: 仅营销券 2: 商券 3: 电子券
    /// </summary>
    public int useType
    {
        get; set;
    }

    /// <summary>
    /// 数据库存储的类型uid_id,uid_id， 此处不用序列化反序列化 构造一个field:promotionCouponUserIds 如下格式 只要优惠券id List<string>
    /// \\"promotionCouponUserIds\\":[\\"8:9_1\\",\\"8:9_2\\",\\"8:9_9\\"],
    /// </summary>
    public string promotionCouponUserIdUids
    {
        get; set;
    }

    /// <summary>
    /// 0：展示自定义编码，默认值； 1：展示对应的扩展编码
    /// </summary>
    public int showCodeForPos
    {
        get; set;
    }


    /// <summary>
    /// 获取优惠券uids
    /// </summary>
    /// <returns></returns>
    public List<string> GetCouponUids()
    {
        // Null, empty or whitespace-only text gives a new empty list, not null.
        if (string.IsNullOrWhiteSpace(this.promotionCouponUserIdUids))
        {
            return new List<string>();
        }

        var result = new List<string>();
        // Splits on commas, then each item on underscores, keeping the second part only when there
        // are exactly two: "8:9_1,8:9_2" gives ["1","2"], while "5" or "a_b_c" are skipped;
        // duplicates are kept and order follows the text.
        var list = this.promotionCouponUserIdUids.Split(',').ToList();
        foreach (var item in list)
        {
            var temp = item.Split('_').ToList();
            if (temp.Count == 2)
            {
                result.Add(temp[1]);
            }
        }
        return result;
    }

    internal static PosShowCustomCodeRule Create(DataRow row)
    {

        return new PosShowCustomCodeRule()
        {
            useType = row.GetValue<int>("useType"),
            promotionCouponUserIdUids = row.GetValue<string>("promotionCouponUserIdUids"),
            showCodeForPos = row.GetValue<int>("showCodeForPos"),
        };
    }
}
