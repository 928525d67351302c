/*
 * Carries one progress report, as sent to download callbacks, with an optional untyped result.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class ProgressStep
    {
        public int Maximum { get; set; }

        public int Value { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string MessageSource { get; set; }

        public object Result { get; set; }

        public object Sender { get; set; }

        public object CallBackState { get; set; }

        /// <summary>
        /// Returns default(TResult) when Result is null or of another type, so
        /// GetResult&lt;int&gt;() on a string Result gives 0.
        /// </summary>
        public TResult GetResult<TResult>()
        {
            if (Result == null || !(Result is TResult))
                return default(TResult);

            return (TResult)Result;                
        }
    }
}
