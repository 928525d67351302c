/*
 * Holds two lazily loaded, process-wide caches of case relations, both filled from
 * CaseProductItemForRetailService on first access. One is looked up by item product uid and the
 * other is keyed by case product uid. ClearCache drops both so the next read reloads them, and
 * code that deletes a relation calls it afterwards.
 */
using PosTouch.DAL;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{
    internal class CaseProductItemForRetailManagerEx
    {
        static CaseProductItemForRetailService _service = new CaseProductItemForRetailService();

        static Dictionary<long, CaseProductItemForRetail> _dictCaseProductItem = null;

        static Dictionary<long, CaseProductItemForRetail> _dictCaseProduct = null;

        /// <summary>
        /// 缓存单品拆包关系
        /// 按单品统计属性关系uid
        /// </summary>
        public static Dictionary<long, CaseProductItemForRetail> DictCaseProductItem
        {
            get
            {
                if (_dictCaseProductItem == null)
                {
                    _dictCaseProductItem = _service.GetCaseProductItem();
                }
                return _dictCaseProductItem;
            }
        }

        public static Dictionary<long, CaseProductItemForRetail> DictCaseProduct
        {
            get
            {
                if (_dictCaseProduct == null)
                {
                    // ToDictionary throws if two relations share a caseProductUid.
                    _dictCaseProduct = _service.GetAllCaseItemProducts().ToDictionary(T => T.caseProductUid);
                }
                return _dictCaseProduct;
            }
        }


        public static void ClearCache()
        {
            // Clearing before nulling also empties any dictionary that a caller still holds from
            // an earlier read.
            _dictCaseProductItem?.Clear();
            _dictCaseProductItem = null;

            _dictCaseProduct?.Clear();
            _dictCaseProduct = null;
        }


        /// <summary>
        /// 删除单品统计属性关系
        /// </summary>
        /// <param name="caseProductItemUid"></param>
        /// <returns></returns>
        public static bool DeleteCaseProductItem(long caseProductItemUid)
        {
            return _service.DeleteCaseProductItem(caseProductItemUid);
        }
    }
}
