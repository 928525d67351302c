/*
 * Response whose data holds a RecommendProduct list together with pageSize and a
 * PostBackParameter.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryRecommendProductResponeModel : NewJsonResult
    {
        public QueryRecommendProductResult data { get; set; }
    }

    /// <summary>
    /// It has the same pageSize and PostBackParameter shape as QueryNotifiCationData.
    /// </summary>
    [Serializable]
    class QueryRecommendProductResult
    {
        public PostBackParameter postBackParameter { get; set; }
        public System.Collections.Generic.List<RecommendProduct> products { get; set; }
        public int pageSize { get; set;}
    }
}
