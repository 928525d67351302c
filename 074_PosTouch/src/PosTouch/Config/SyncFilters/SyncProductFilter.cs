/*
 * Watches SyncProduct items at the save-to-database stage. When an update sets enable to -1, it
 * removes the AI product mappings whose clickResult equals the stored product's barcode. The
 * product UId comes from the first condition's parameter and must parse as a positive long. The
 * stored product is looked up by that UId, and the incoming data is converted to a SyncProduct
 * only to read its enable flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    public class SyncProductFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames => new string[] { "SyncProduct" };

        public SyncState FilterInState => SyncState.SaveToDatabase;

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            if (data == null)
            {
                return false;
            }
            if (data.actionName == "update")
            {
                if (data.condition != null
                    && data.condition.conditionExpressions != null
                    && data.condition.conditionExpressions.Count != 0)
                {
                    var condition = data.condition.conditionExpressions[0];
                    if (condition != null && long.TryParse(Convert.ToString(condition.parameter), out long sourceProductUId) && sourceProductUId > 0)
                    {
                        var product = SyncToSyncEntity.ToSyncEntity<SyncProduct>(data);
                        var get = ObjectsContainer.GetObject<IProductRepository>(false);
                        var targetProduct = get.GetProductByUId(sourceProductUId);
                        // The trigger is the incoming product's enable value, while the barcode
                        // comes from the stored product. A stored product with a blank barcode
                        // causes no deletion.
                        if (targetProduct != null
                            && !string.IsNullOrWhiteSpace(targetProduct.barcode)
                            && product.enable == -1
                            )
                        {
                            var repo = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                            string cond = $"clickResult='{targetProduct.barcode.Replace("'", "''")}'";
                            repo.DeleteAIProductMapping(cond);
                        }
                    }
                }
            }
            // The result is false on every path, including after a deletion, and the delete call's
            // return value is discarded.
            return false;
        }
    }
}
