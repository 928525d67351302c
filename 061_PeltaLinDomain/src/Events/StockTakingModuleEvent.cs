/*
 * Declares the stock-taking module event, whose arguments carry a stock-taking event object and
 * the selected stock-flow remarks option.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class StockTakingModuleEvent : BaseEvent<StockTakingModuleArgs>
    {
    }

    public class StockTakingModuleArgs : BaseWindowOwner
    {
        public StockTakingEvent stockTakingEvent { get; set; }
        public StockflowRemarksOption SelectStockflowRemarksOption { get; set; }
    }

}
