/*
 * Queries AI study results by model, algorithm version and optional start time, one page at a
 * time; the response returns paging data and AiStudyLog rows.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class QueryAIStudyResultsResquetModel : BaseApiModel
    {
        public string model { get; set; }

        public string algorithmVersion { get; set; }

        public int currentPage { get; set; }

        public int pageSize { get; set; }

        public DateTime? startTime { get; set; }

    }

    public class AIStudyResultsResponseData
    {
        public int currPage { get; set; }

        public int pageSize { get; set; }

        public int totalSize { get; set; }

        public List<AiStudyLog> result { get; set; }

        public string sortBy { get; set; }

    }
}
