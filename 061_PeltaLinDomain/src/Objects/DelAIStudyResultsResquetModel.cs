/*
 * Request listing the keys of the AI study results to delete.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class DelAIStudyResultsResquetModel: BaseApiModel
    {
        public List<string> studyReultKeys { get; set; }
    }
}
