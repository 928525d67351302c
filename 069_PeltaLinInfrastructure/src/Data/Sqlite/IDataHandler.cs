using System.Data;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    /// <summary>
    /// SqliteQueryResult的数据读取绑定接口
    /// </summary>
    public interface IDataHandler
    {
        /// <summary>
        /// 从SqliteQueryResult.RowDataReader通用方法中回调进行实际的数据读取操作。
        /// </summary>
        /// <param name="row"></param>
        void Item(DataRow row);
    }
}
