/*
 * Holds a user's intelligent promotion recommendation rule, with its switches stored as short
 * values, and maps a database row into it by column name.
 */
#nullable enable

using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects;

public class IntelligentPromotionRecommendRule
{
    public int userId { get; set; }

    /// <summary>
    /// uid carries the sync mapping's UniqueField attribute, so it is the field marked as unique
    /// for that mapping.
    /// </summary>
    [cn.dalrerio.peltalin.sync.mapping.UniqueField]
    public long uid { get; set; }

    public short ruleEnable { get; set; }

    public short isShowProductDetail { get; set; }

    public short isShowCategorySummary { get; set; }


    public static IntelligentPromotionRecommendRule Create(DataRow row)
    {

        return new IntelligentPromotionRecommendRule()
        {
            userId = row.GetValue<int>("userId"),
            uid = row.GetValue<long>("uid"),
            ruleEnable = row.GetValue<short>("ruleEnable"),
            isShowProductDetail = row.GetValue<short>("isShowProductDetail"),
            isShowCategorySummary = row.GetValue<short>("isShowCategorySummary"),
        };
    }

}
