using System.Collections.ObjectModel;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Insert
{
    /// <summary>
    /// INSERT语句
    /// </summary>
    public interface IInsertStatement
    {
        /// <summary>
        /// 列名列表
        /// </summary>
        ReadOnlyCollection<string> ColumnsList { get; }

        /// <summary>
        /// 值列表
        /// </summary>
        ReadOnlyCollection<string> ValuesList { get; }

        /// <summary>
        /// 要添加记录的表
        /// </summary>
        string Table { get; }
    }
}
