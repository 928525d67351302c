/*
 * Two guider-related requests travel on the BaseEvent channel. GuiderModuleArgs carries a sale
 * item and an amount whose commission is shared among the chosen sale guiders, and it reports back
 * through DialogResult. SelectGuiderEventArgs configures a guider picker (multi-select, required,
 * title) and returns the picked guiders together with IsSuccess. GuiderModuleEvent is created
 * lazily on the first read of Current; SelectGuiderEvent is built once, when its type is
 * initialized.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class GuiderModuleEvent : BaseEvent<GuiderModuleArgs>
    {
        private static GuiderModuleEvent current;
        public static GuiderModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new GuiderModuleEvent();
                return current;
            }
        }

    }
    public class GuiderModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 要分提成的销售记录
        /// </summary>
        public V_TicketItem tickteItem { get; set; }
        /// <summary>
        /// 要分提成的销售小票
        /// </summary>
        public decimal? total { get; set; }
        /// <summary>
        /// 选择的导购员列表
        /// </summary>
        public List<SaleGuider> SelectSaleGuiders { get; set; }
        /// <summary>
        /// 返回成功
        /// </summary>
        public bool? DialogResult { get; set; }
    }
    /// <summary>
    /// GuiderTitle defaults to the localized form of its literal, computed when each instance is
    /// constructed; IsSuccess starts as false.
    /// </summary>
    public class SelectGuiderEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 支持多选
        /// </summary>
        public bool IsMultiSelectEnabled { get; set; }

        /// <summary>
        /// 导购员选择
        /// </summary>
        public string GuiderTitle { get; set; } = "导购".Localize();

        /// <summary>
        /// 必须选择至少一个导购
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }


        /// <summary>
        /// 已选择成功的导购员
        /// </summary>
        public IEnumerable<Guider> SelectedGuiders { get; set; }
    }

    public class SelectGuiderEvent : BaseEvent<SelectGuiderEventArgs>
    {
        public static readonly SelectGuiderEvent Current = new SelectGuiderEvent();
    }
}
