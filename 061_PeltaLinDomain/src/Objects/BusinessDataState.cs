namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// Values are 0, 3 and 9; unset state is 0, so it reads as Stateless, and 1, 2 and 4 to 8 match
    /// no member.
    /// </summary>
    public enum BusinessDataState {
        /// <summary>
        /// 业务对象的状态，不变
        /// </summary>
        Stateless = 0,
        /// <summary>
        /// 业务对象的状态，新建或更新
        /// </summary>
        InsertOrUpdate = 3,
        /// <summary>
        /// 业务对象的状态，删除
        /// </summary>
        Delete = 9
    }
}
