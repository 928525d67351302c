/*
 * Wraps the clothing colour and size tables: three ordered reads and one insert of a base value,
 * all through PosDbRows.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 服装颜色尺码: the groups (productColorSizeGroup), the values (productColorSize) and the store's
    /// own base values (productColorSizeBase) of the clothing attributes.
    /// </summary>
    public class ProductColorSizeRepository : IProductColorSizeRepository
    {
        public List<ProductColorSizeGroup> GetProductColorSizeGroupList()
        {
            // Groups sort by orderNumber, and uid breaks ties so groups sharing an orderNumber
            // keep a fixed order.
            return PosDbRows.Query<ProductColorSizeGroup>("SELECT * FROM productColorSizeGroup ORDER BY orderNumber, uid");
        }

        public List<ProductColorSize> GetProductColorSizeByGroupUId(long groupUId)
        {
            // The group uid is bound as a parameter, and an unknown uid gives an empty list.
            return PosDbRows.Query<ProductColorSize>("SELECT * FROM productColorSize WHERE groupUid = @groupUid ORDER BY orderNumber", new SQLiteParameter("@groupUid", groupUId));
        }

        public List<ProductColorSize> GetProductColorSizeList()
        {
            // Sorting by groupUid first keeps each group's values adjacent, each group in its own
            // orderNumber order.
            return PosDbRows.Query<ProductColorSize>("SELECT * FROM productColorSize ORDER BY groupUid, orderNumber");
        }

        public List<ProductColorSizeBase> GetProductColorSizeBaseList()
        {
            // Base values come grouped by type and then ordered by sortNo within each type.
            return PosDbRows.Query<ProductColorSizeBase>("SELECT * FROM productColorSizeBase ORDER BY type, sortNo");
        }

        public bool SaveProductColorSizeBase(ProductColorSizeBase model)
        {
            // A null model returns false without inserting; otherwise only these seven columns are
            // written and the result of PosDbRows.Insert is returned.
            return model != null && PosDbRows.Insert("productColorSizeBase", new { model.id, model.userId, model.type, model.name, model.number, model.pinyin, model.sortNo }, true);
        }
    }
}
