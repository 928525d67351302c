namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 同步图片
    /// </summary>
    public class SyncImage
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid
        {
            get;
            set;
        }

        /// <summary>
        /// Path
        /// </summary>
        public string Path
        {
            get;
            set;
        }


        /// <summary>
        /// ActionType
        /// </summary>
        public int ActionType
        {
            get;
            set;
        }

        /// <summary>
        /// AbsoluteUri
        /// </summary>
        public string AbsoluteUri
        {
            get;
            set;
        }

        /// <summary>
        /// MiniPath
        /// </summary>
        public string MiniPath
        {
            get;
            set;
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public decimal Width
        {
            get;
            set;
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        public int FailCount
        {
            get;
            set;
        }

    }
}
