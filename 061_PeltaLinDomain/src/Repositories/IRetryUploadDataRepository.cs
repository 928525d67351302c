using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Data waiting to be uploaded again after a failure; a row is deleted once the upload
    /// succeeds.
    /// </summary>
    public interface IRetryUploadDataRepository
    {
        /// <summary>
        /// 增加待回传数据
        /// </summary>
        /// <param name="retryUploadData"></param>
        /// <returns></returns>
        bool Add(RetryUploadData retryUploadData);

        /// <summary>
        /// 删除待回传数据
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool Delete(long uid);

        /// <summary>
        /// 获取所有待回传数据
        /// </summary>
        /// <returns></returns>
        IEnumerable<RetryUploadData> GetAllRetryUploadData();

        /// <summary>
        /// 更新待回传数据
        /// </summary>
        /// <param name="retryUploadData"></param>
        /// <returns></returns>
        bool Update(RetryUploadData retryUploadData);
    }
}
