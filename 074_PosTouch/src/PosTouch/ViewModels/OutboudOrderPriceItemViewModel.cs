using PeltaLin.ApplicationServices;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 出库配置出库价选择项实体类
    /// </summary>
    public class OutboudOrderPriceItemViewModel : BaseWinFormViewModel<OutboudOrderPriceItemViewModel>
    {
        /// <summary>
        /// 出库价Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 出库价名称
        /// </summary>
        public string Name { get; set; }
    }
}
