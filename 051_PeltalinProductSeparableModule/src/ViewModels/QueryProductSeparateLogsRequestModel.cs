/*
 * Holds one paged query for split logs filtered by product uids, with a time window that
 * ProductSeperateServices always sets.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    class QueryProductSeparateLogsRequestModel : BaseApiModel
    {
        public int pageSize { get; set; }
        public int currentPage { get; set; }
        public List<string> productUids { get; set; }
        public DateTime? startTime { get; set; }
        public DateTime? endTime { get; set; }
    }
}
