using PeltaLin;
using PeltaLin.Domain;
using System;

namespace PosTouch.ViewModels.Ticket
{
    /// <summary>
    /// 点单项编码器模式
    /// </summary>
    [Serializable]
    public enum TicketItemEditorMode
    {
        /// <summary>
        /// 点单项价格编辑器
        /// </summary>
        TicketItemPriceEdtor=0,
        /// <summary>
        /// 点单项导购员选择器
        /// </summary>
        TicketItemGuiderSeletor=1
    }
}
