using System.Linq;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The product sync filter that the scale tool and the host service add to both the regular and
    /// the first sync (held in no part): when a product-related entity is saved, the product
    /// repository reloads the cache that depends on it (ProductRepository.RefreshCache).
    /// </summary>
    public class ProductSyncFilter : UpdateCacheSyncFilter
    {
        public ProductSyncFilter()
            : base(entityName => (ObjectsContainer.GetObject<IProductRepository>(false) as ICacheable)?.RefreshCache(entityName))
        {
            FilterSyncEntitieNames = new[]
            {
                typeof(SyncCate).Name,
                typeof(SyncProductTagExt).Name,
                typeof(SyncProductTagMapping).Name,
                typeof(SyncProductCommonAttribute).Name,
                typeof(SyncProductCustomerPrice).Name
            }.ToList();
        }
    }
}
