using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Printer storage.
    /// </summary>
    public interface IUserPrinterRepository
    {
        /// <summary>
        /// Returns printer identifiers as strings for one product uid.
        /// </summary>
        string[] GetByProductUId(long productUId);

        /// <summary>
        /// 查询该用户的所有打印机
        /// </summary>
        /// <param name="isAvailable"></param>
        /// <returns></returns>
        List<UserPrinter> GetAll(bool isAvailable = false);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="userPrinter"></param>
        /// <returns></returns>
        bool Update(UserPrinter userPrinter);

        /// <summary>
        /// Single printer by its uid.
        /// </summary>
        UserPrinter GetUserPrinterByUid(long uid);
    }
}
