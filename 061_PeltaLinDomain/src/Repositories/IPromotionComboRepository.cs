/*
 * Reads promotion combo groups, combos, combo products and option packages. GetPromotionComboGroup
 * has five overloads: by flag and tables, by category page, by code, by keyword page, and by group
 * uid. On every overload that has it, showInCategory defaults to true.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPromotionComboRepository
    {
        /// <summary>
        /// Both parameters are optional, so a call with no arguments binds here.
        /// </summary>
        IEnumerable<PromotionComboGroup> GetPromotionComboGroup(bool showInCategory = true, IEnumerable<long> tableUids = null);

        /// <summary>
        /// categoryUid is nullable, and the total for the page comes back through recordCount.
        /// </summary>
        IEnumerable<PromotionComboGroup> GetPromotionComboGroup(long? categoryUid, int pageNum, int pageSize, out int recordCount, bool showInCategory = true);

        /// <summary>
        /// A single string argument binds here, because the keyword overload also needs paging
        /// arguments.
        /// </summary>
        PromotionComboGroup GetPromotionComboGroup(string code, bool showInCategory = true);

        IEnumerable<PromotionComboGroup> GetPromotionComboGroup(string keyword, int pageNum, int pageSize, out int recordCount, bool showInCategory = true);

        IEnumerable<PromotionComboGroup> GetPromotionComboGroups(IEnumerable<long> groupUids);

        IEnumerable<PromotionComboGroup> GetEnablePromotionComboGroups(IEnumerable<long> groupUids);

        /// <summary>
        /// A single long argument binds here and returns one group, not a sequence.
        /// </summary>
        PromotionComboGroup GetPromotionComboGroup(long groupUid);

        IEnumerable<PromotionCombo> GetAllPromotionCombos();

        PromotionCombo GetPromotionCombo(long promotionRuleUid);

        IEnumerable<PromotionComboProduct> GetComboProducts(long groupUid);

        IEnumerable<PromotionOptionPackage> GetPromotionOptionPackages(IEnumerable<long> uids);
    }
}
