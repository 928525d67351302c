using cn.dalrerio.peltalin.sync;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sync任务项目
    /// </summary>
    public class SyncSQLTaskItem
    {
        /// <summary>
        /// SQL 命令行
        /// </summary>
        public string CommandText
        {
            get;
            set;
        }

        /// <summary>
        /// 参数
        /// </summary>
        public SQLiteParameter[] Parameters
        {
            get;
            set;
        }

        /// <summary>
        /// 映射
        /// </summary>
        public Mapping Mapping
        {
            get;
            set;
        }

        /// <summary>
        /// 同步定义
        /// </summary>
        public SyncDefinition SyncDefinition
        {
            get;
            set;
        }

        /// <summary>
        /// 同步定义项
        /// </summary>
        public SyncDefinitionItem SyncDefinitionItem
        {
            get;
            set;
        }
    }
}
