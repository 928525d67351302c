/*
 * Maintains AIProductMapping rows that link recognition results to products. It supports single
 * add or modify (one overload takes a data source type), bulk replace or upsert, and delete by
 * filter text. Lookups turn recognition responses or product name lists into Product lists.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIProductMappingRepository
    {

        bool ModifyAIProductMapping(AIProductMapping model, ProductDataSourceTypeEnum aIProductScanType);

        bool AddAIProductMapping(AIProductMapping model);

        bool ReplaceAIProductMapping(List<AIProductMapping> model);

        /// <summary>
        /// The list overload defaults the compareScore threshold to 0.7. The single-response
        /// overload defaults it to null, and the name-list overload requires it.
        /// </summary>
        IEnumerable<Product> GetAIProductMapping(List<ProductImageRecognitionResponseModel> responseModel, decimal compareScore = 0.7M);

        IEnumerable<AIProductMapping> GetAllProductMapping(string sqlWhere);

        bool BatchUpdateOrAdd(List<AIProductMapping> list);

        bool DeleteAIProductMapping(string sqlWhere);

        bool ModifyAIProductMappingV3(AIProductMapping model);

        IEnumerable<Product> GetAIProductMapping(ProductImageRecognitionResponseModel responseModel, decimal? compareScore = null);

        IEnumerable<Product> GetAIProductMapping(List<string> productNameList, decimal? compareScore);

        AIProductMapping GetLastUpdateProductMapping();
    }
}
