using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Face data for members, kept locally for offline use. AddOrUpdate writes a single member, and
    /// the batch method writes many.
    /// </summary>
    public interface ICustomerFaceOfflineInfoRepository
    {
        /// <summary>
        /// 添加人脸信息
        /// </summary>
        /// <param name="customerFaceOfflineInfo"></param>
        /// <returns></returns>
        bool AddOrUpdate(CustomerFaceOfflineInfo customerFaceOfflineInfo);

        /// <summary>
        /// 批量保存人脸离线信息
        /// </summary>
        /// <param name="customerFaceOfflineInfos"></param>
        /// <returns></returns>
        bool AddBatchCustomerFaceOfflineInfo(IEnumerable<CustomerFaceOfflineInfo> customerFaceOfflineInfos);

        /// <summary>
        /// 清空人脸离线信息
        /// </summary>
        /// <returns></returns>
        bool RemoveAll();

        /// <summary>
        /// 根据会员Uid删除人脸离线数据
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        bool Remove(long customerUid);

        /// <summary>
        /// 根据会员Uid获取人脸离线信息
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        IEnumerable<CustomerFaceOfflineInfo> GetByCustomerUid(long customerUid);

        /// <summary>
        /// 查找所有会员的人脸离线信息
        /// </summary>
        /// <returns></returns>
        IEnumerable<CustomerFaceOfflineInfo> GetAll();

        /// <summary>
        /// 分页获取
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        IEnumerable<CustomerFaceOfflineInfo> GetPaged(string keyword, int pageIndex, int pageSize, out int recordCount);

    }
}
