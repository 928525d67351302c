using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Notice records with a fetched flag.
    /// </summary>
    public interface INotifyRecordsRepository
    {

        /// <summary>
        /// 加载未被读取的数据
        /// </summary>
        /// <returns></returns>
        IEnumerable<NotifyRecords> LoadNotFetchedData();

        /// <summary>
        /// 插入一行新的记录
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool InsertNewRecords(NotifyRecords item);

        /// <summary>
        /// 更新记录
        /// </summary>
        ///<param name="id"></param>
        /// <returns></returns>
        bool UpdateRecords(long id, bool fetched,DateTime fetchDate);
    }
}
