using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Maps AI recognition results to products and uploads study logs. GetAIProductMappingV3
    /// filters by a decimal compare score. UploadOldAIProductMapping takes an algorithm version
    /// string.
    /// </summary>
    public interface IAIProductMappingServices : IBaseServices
    {
        /// <summary>
        /// 通过AI识别结果 获取对应的商品列表
        /// </summary>
        /// <param name="responseModel"></param>
        /// <returns></returns>
        IEnumerable<Product> GetAIProductMappingV3(List<ProductImageRecognitionResponseModel> responseModel, decimal compareScore);

        /// <summary>
        /// 添加 AI学习记录
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddStudyLogs(AIStudyLogsRequestModel model, out string msg);

        /// <summary>
        /// 查询AI学习记录的结果 并保存
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryAIStudyResultsAndAdd(QueryAIStudyResultsResquetModel model, out string msg);

        /// <summary>
        /// 上传学习记录
        /// </summary>
        /// <returns></returns>
        bool UploadAIStudyLogs();

        /// <summary>
        /// 清除成功上传的记录
        /// </summary>
        /// <param name="studyReultKeys"></param>
        /// <returns></returns>
        bool DelAIStudyResult(List<string> studyReultKeys);

        /// <summary>
        /// 上传旧绑定数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        bool UploadOldAIProductMapping(IEnumerable<AIProductMapping> list, string algorithmVersion);
    }
}
