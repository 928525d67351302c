/*
 * Extension methods on TemplateBuildArgs that keep category, unit-name and user-localization
 * lookups in the args' cache under fixed keys, so repeated lookups during one template build reuse
 * earlier results. The uid and barcode category lookups share the uid dictionary: a barcode lookup
 * whose uid is already cached returns that cached entry rather than the newly fetched object.
 * Localizations must be loaded with CheckUserLocalizationCache before GetUserLocalization can find
 * them, because the getter only reads the cache. The base unit looked up by product uid is not
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

using PeltaLin.Infrastructure;

namespace PosTouch.P
{
    /// <summary>
    /// 用于模板的TemplateBuildArgs的扩展类
    /// </summary>
    public static class TemplateBuildArgsExtends
    {
        /// <summary>
        /// Cache key for the uid-to-Category dictionary that both category lookups read and fill.
        /// </summary>
        private const string CT_CateByUid = "Cache_CateByUid";

        #region 菜品菜品相关
        /// <summary>
        /// 检查指定的key的菜品大分类，并缓存
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Dictionary<long, Category> CheckCategoryList(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args)
        {
            // The dictionary is created and stored on first use, so later calls on the same args
            // share one instance.
            Dictionary<long, Category> catList = args.GetCacheValue(CT_CateByUid) as Dictionary<long, Category>;
            if (catList == null)
            {
                catList = new Dictionary<long, Category>();
                args.SetCacheValue(CT_CateByUid, catList);
            }

            return catList;
        }

        /// <summary>
        /// 根据分类Uid获取分类
        /// </summary>
        /// <param name="args"></param>
        /// <param name="cateUid"></param>
        /// <returns></returns>
        public static Category GetCategoryByUId(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, long cateUid)
        {
            var catList = CheckCategoryList(args);
            Category cate;
            // A null result from CategoryManager is stored too, so a missing uid is fetched only
            // once per args.
            if (!catList.TryGetValue(cateUid, out cate))
            {
                catList[cateUid] = cate = CategoryManager.GetCategoryByUId(cateUid);
            }

            return cate;
        }

        /// <summary>
        /// 根据分类barcode获取分类
        /// </summary>
        /// <param name="args"></param>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static Category GetCategoryByBarcode(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, string barcode)
        {
            var catBarcodeList = args.GetCacheValue<Dictionary<string, Category>>("Cache_CateByBarcode");
            if (catBarcodeList == null)
            {
                catBarcodeList = new Dictionary<string, Category>();
                args.SetCacheValue("Cache_CateByBarcode", catBarcodeList);
            }

            Category cate;
            // The barcode must not be null, because Dictionary lookups throw on a null key; a
            // barcode that finds no category is not stored, so every later call with it queries
            // again.
            if (!catBarcodeList.TryGetValue(barcode, out cate))
            {
                cate = CategoryManager.GetCategoryByBarcode(barcode);
                if (cate != null)
                {
                    // 唯一性Uid，所以要缓存“指定Uid上的实例”，以保证前后后获取的实例一致
                    var catList = CheckCategoryList(args);
                    Category uidCate;
                    // When the uid already has an entry, that cached entry replaces the newly
                    // fetched object, so both lookups hand out the same reference.
                    if (!catList.TryGetValue(cate.uid, out uidCate))
                    {
                        catList[cate.uid] = cate;
                    }
                    else
                    {
                        cate = uidCate;
                    }

                    catBarcodeList[barcode] = cate;
                }
            }

            return cate;
        }
        #endregion

        #region 菜品计量单位名称缓存相关
        /// <summary>
        /// 根据单位Uid获取单位名称
        /// </summary>
        /// <param name="args"></param>
        /// <param name="unitUid"></param>
        /// <returns></returns>
        public static string GetUnitNameById(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, long unitUid)
        {
            // A uid of zero or below returns null without creating or touching the cache.
            if (unitUid > 0)
            {
                var unitList = args.GetCacheValue<Dictionary<long, string>>("Cache_UnitNameByUId");
                if (unitList == null)
                {
                    unitList = new Dictionary<long, string>();
                    args.SetCacheValue("Cache_UnitNameByUId", unitList);
                }

                string unitName;
                if (!unitList.TryGetValue(unitUid, out unitName))
                {
                    var unit = PosTouch.DAL.ProductUnitService.GetProductUnitByUId(unitUid);
                    // An unknown unit is stored as a null name, so it is not fetched again.
                    unitList[unitUid] = unitName = unit != null ? unit.Name : null;
                }

                return unitName;
            }

            return null;
        }

        /// <summary>
        /// 根据菜品Uid，获取该菜品的基础计量单位名称
        /// </summary>
        /// <param name="args"></param>
        /// <param name="unitUid"></param>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public static string GetUnitName(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, long unitUid, long productUid)
        {
            // An explicit unit uid takes priority; only when it is not positive is the product's
            // base unit fetched, uncached, on each call.
            if (unitUid > 0)
            {
                return args.GetUnitNameById(unitUid);
            }

            if (productUid > 0)
            {
                var unit = ObjectsContainer.GetObject<IProductUnitRepository>(false).GetBaseProductUnitByProductUId(productUid);
                if (unit != null)
                    return unit.Name;
            }

            return null;
        }
        #endregion

        #region 实体自定义本地化信息生
        const string CT_UserLocalizationByEntityUid = "Cache_UserLocalizationByEntityUid";
        /// <summary>
        /// 实体自定义本地化信息生
        /// </summary>
        /// <param name="args"></param>
        /// <param name="entityUids"></param>
        public static void CheckUserLocalizationCache(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, IEnumerable<long> entityUids)
        {
            var cacheValue = args.GetCacheValue<Dictionary<long, IEnumerable<UserLocalization>>>(CT_UserLocalizationByEntityUid);
            if (cacheValue == null)
            {
                cacheValue = new Dictionary<long, IEnumerable<UserLocalization>>();
                args.SetCacheValue(CT_UserLocalizationByEntityUid, cacheValue);
            }

            // The cache dictionary exists after this call even when there is nothing to load;
            // entityUids is enumerated twice, once here and once in the loop below.
            if (entityUids == null || entityUids.Count() == 0)
                return;

            List<long> filterEntityUids = new List<long>();
            foreach (var eu in entityUids)
            {
                // Uids already cached are skipped; repeated uids in the input are each added and
                // simply overwrite the same entry later.
                if (!cacheValue.ContainsKey(eu))
                {
                    filterEntityUids.Add(eu);
                }
            }

            if (filterEntityUids.Count > 0)
            {
                var datalist = ObjectsContainer.GetObject<IUserLocalizationRepository>(false).GetUserLocalizationsByEntityUids(filterEntityUids);
                // When the repository returns no rows, none of the requested uids get entries, so
                // a later call asks for them again.
                if (datalist != null && datalist.Count() > 0)
                {
                    foreach (var entityUid in filterEntityUids)
                    {
                        // 因为返回的元素可能为0个或1个或多个，所以这边得做判断
                        var subDatas = datalist.Where(T => T.EntityUid == entityUid);
                        if (subDatas != null)
                        {
                            // 处理缓存
                            cacheValue[entityUid] = subDatas;
                        }
                        else
                        {
                            // 如果没有数据，让其初始为null，以防止其他地方如果意外的重复请求
                            cacheValue[entityUid] = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取实体的自定义本地化信息
        /// </summary>
        /// <param name="args"></param>
        /// <param name="entityUid"></param>
        /// <param name="entityPropertyCode"></param>
        /// <returns></returns>
        public static string GetUserLocalization(this PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, long entityUid, UserLocalizationType entityPropertyCode)
        {
            // Reads only the cache: a uid that was never loaded returns null, the same as one with
            // no localization. When several rows share the property code, the first one wins.
            var cacheValue = args.GetCacheValue<Dictionary<long, IEnumerable<UserLocalization>>>(CT_UserLocalizationByEntityUid);
            if (cacheValue != null && cacheValue.TryGetValue(entityUid, out IEnumerable<UserLocalization> itemValue))
            {
                if (itemValue == null) return null;

                var dataValue = itemValue.FirstOrDefault(T => T.EntityPropertyCode == (int)entityPropertyCode);
                return dataValue?.LocalizationText;
            }
            return null;
        }
        #endregion
    }
}
