/*
 * Stocktaking events: a new stocktaking, flow remark options, or templates.
 */
namespace PeltaLin.Domain.Events {
    public enum StockTakingEvent {
        NewSotckTaking,
        StockflowRemarksOption,
        StockTakingTemplate
    }
}
