/*
 * Reads every ProductAttributePackage row, maps each into an object, and returns them ordered by
 * ascending sortValue. Any failure is logged and an empty list is returned instead of an
 * exception.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductAttributePackageRepository : IProductAttributePackageRepository
    {
        public List<ProductAttributePackage> GetAll()
        {
            List<ProductAttributePackage> data = new List<ProductAttributePackage>();

            string sql = "SELECT * FROM ProductAttributePackage";

            DataTable dtData = null;
            try
            {
                // The connection is disposed right after the query, so mapping works only on the
                // in-memory table.
                using (var db = DBConnectionFactory.Create())
                    dtData = db.GetDataTable(sql);

                // OrderBy is stable, so ties keep table order; sortValue values 5, 9999, 1 come
                // back as 1, 5, 9999.
                data = dtData.ToObjects<ProductAttributePackage>(o => new ProductAttributePackage()
                {
                    Uid = o.GetValue<long>("uid"),
                    PackageName = o.GetValue<string>("packageName"),
                    PackageDisplayName = o.GetValue<string>("packageDisplayName"),
                    Remark = o.GetValue<string>("remark"),
                    PackageType = o.GetValue<int>("packageType"),
                    UserId = o.GetValue<int>("userId"),
                    EnjoyDiscount = o.GetValue<int>("enjoyDiscount"),
                    sortValue = o.GetValue<int>("sortValue", 9999),
                    maxTastes = o.GetNullableValue<int>("maxTastes"),
                    minTastes = o.GetNullableValue<int>("minTastes")
                }, true).OrderBy(o => o.sortValue).ToList();//排序
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so callers get the empty list made at the start and
                // cannot tell failure from no rows.
                LoggerFactory.GetLogger().ErrorAsync("获取ProductAttributePackageRepository时出错：" + ex.ToString());
            }
            return data;
        }

    }
}
