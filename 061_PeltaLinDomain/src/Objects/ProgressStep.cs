namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 进度状态对象
    /// </summary>
    public class ProgressStep
    {
        /// <summary>
        /// 进度最大值
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// 进度当前值
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 提示内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 提示内容来源
        /// </summary>
        public string MessageSource { get; set; }

        /// <summary>
        /// 执行结果数据
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// 获取结果。返回的结果如果类型不匹配则返回泛型默认值
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public TResult GetResult<TResult>()
        {
            // A null Result or one of another type gives default(TResult) instead of an
            // invalid-cast exception; a null TResult class type also returns null.
            if (Result == null || !(Result is TResult))
                return default(TResult);

            return (TResult)Result;
        }

        /// <summary>
        /// 进度执行发起者
        /// </summary>
        public object Sender { get; set; }

        /// <summary>
        /// 回调数据
        /// </summary>
        public object CallBackState { get; set; }
    }
}
