/*
 * Holds paging parameters in which the one-based page number and the zero-based page index are
 * each derived from the other when only one is set. The row offset is derived from the page index
 * and page size unless it is set explicitly.
 */
using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.Data
{
    public class DataPageInfo
    {
        public int OffsetSize
        {
            get
            {
                if (!offsetSize.HasValue)
                {
                    // Example: PageNum = 3 and PageSize = 20 give PageIndex 2 and an offset of 40.
                    // An index of zero or below gives offset 0.
                    int iThePageIndex = this.PageIndex;
                    if (iThePageIndex > 0)
                        return iThePageIndex * this.PageSize;
                    return 0;
                }
                else { return offsetSize.Value; }
            }
            set { offsetSize = value; }
        }

        public int PageNum
        {
            get
            {
                // Each getter reads the other's backing field, not its property, so the pair never
                // recurses.
                if (!pageNum.HasValue) { return this.pageIndex.GetValueOrDefault() + 1; }
                else { return pageNum.Value; }
            }
            set { pageNum = value; }
        }

        public int PageIndex
        {
            get
            {
                if (!pageIndex.HasValue){return this.pageNum.GetValueOrDefault() - 1;}
                else{return pageIndex.Value;}
            }
            set{pageIndex = value;}
        }

        public int PageSize { get; set; }

        private int? offsetSize;
        private int? pageNum;
        private int? pageIndex;
    }
}
