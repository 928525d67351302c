/*
 * Carries a CancellationToken to executors through ISyncSingleStepExecutorToken. Callers can pass
 * a bare token, a copied list of items or a page number and size.
 */
using System.Collections.Generic;

namespace PosTouch.ViewModels
{
    public class DefaultSyncSingleStepExecutorToken : ISyncSingleStepExecutorToken
    {
        public System.Threading.CancellationToken CancellationToken
        {
            // Until it is assigned, this holds the default token, which never signals
            // cancellation.
            get; set;
        }
    }
    public class PageDatasRefreshModel<T> : List<T>, ISyncSingleStepExecutorToken
    {
        /// <summary>
        /// The list takes a copy of the collection's elements.
        /// </summary>
        public PageDatasRefreshModel(IEnumerable<T> collection) : base(collection) { }
        public System.Threading.CancellationToken CancellationToken
        {
            get; set;
        }
    }
    public class PageRefreshModel : ISyncSingleStepExecutorToken
    {
        /// <summary>
        /// The code here does not check these values, so zero or negative numbers pass through.
        /// </summary>
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public System.Threading.CancellationToken CancellationToken
        {
            get; set;
        }
    }
}
