using PosTouch.DAL;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// The case-product relations the pack/unpack page reads (074 ProductPackViewModel): the cached
    /// item-to-case relations of CaseProductItemForRetailManagerEx and the till's relation rows of
    /// one case product or one item product (CaseProductItemForRetailService).
    /// </summary>
    internal partial class CaseProductItemForRetailManager
    {
        static readonly CaseProductItemForRetailService _caseService = new CaseProductItemForRetailService();

        /// <summary>缓存单品拆包关系 (by item product uid)</summary>
        public static Dictionary<long, CaseProductItemForRetail> DictCaseProductItem
        {
            get { return CaseProductItemForRetailManagerEx.DictCaseProductItem; }
        }

        /// <summary>获取小件商品: the relations whose case product is caseProductUid</summary>
        public static List<CaseProductItemForRetail> GetCaseItemProducts(long caseProductUid)
        {
            return _caseService.GetCaseItemProducts(caseProductUid);
        }

        /// <summary>根据小件商品获取大件商品: the relations whose item product is caseItemProductUid</summary>
        public static List<CaseProductItemForRetail> GetCaseProducts(long caseItemProductUid)
        {
            return _caseService.GetCaseProducts(caseItemProductUid);
        }
    }
}
