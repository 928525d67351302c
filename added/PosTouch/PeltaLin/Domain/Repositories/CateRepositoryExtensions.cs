using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// The products whose best-before (赏味期) is tracked, for the till's near/over best-before
    /// nodes of the category selector (PosTouch ProductBatchBestBeforeNodeViewModel): the cates
    /// (a product's settings) with enableBestBefore = 1.
    /// </summary>
    public static class CateRepositoryExtensions
    {
        public static IEnumerable<long> GetBestBeforeProductUids(this ICateRepository repository)
        {
            var cates = repository.GetAllCate();
            if (cates == null) return null;
            return cates.Where(T => T != null && T.enableBestBefore == 1).Select(T => T.ProductUId).Distinct().ToList();
        }
    }
}
