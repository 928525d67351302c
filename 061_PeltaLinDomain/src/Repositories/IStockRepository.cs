/*
 * Reads the stocktaking templates and, for a given template uid, the selection rule items that
 * belong to that template.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IStockRepository
    {
        /// <summary>
        /// 获取模板
        /// </summary>
        List<StocktakingTemplate> GetStocktakingTemplates();

        /// <summary>
        /// 获取模板规则
        /// </summary>
        /// <param name="templateUid"></param>
        /// <returns></returns>
        List<StocktakingTemplateSelectionRuleItem> GetStocktakingTemplateSelectionRules(long templateUid);
    }
}
