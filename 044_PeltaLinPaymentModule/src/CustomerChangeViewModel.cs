using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 客户变更模型
    /// </summary>
    public class CustomerChangeViewModel : OrderOperateViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <param name="context"></param>
        public CustomerChangeViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            :base (pageViewModel, context)
        {
        }

        /// <summary>
        /// 进行选择
        /// </summary>
        /// <returns></returns>
        protected override bool OnSelect()
        {
            // Only delegates to the base, so customer change selection works the same as any other
            // order operation.
            return base.OnSelect();
        }
    }
}
