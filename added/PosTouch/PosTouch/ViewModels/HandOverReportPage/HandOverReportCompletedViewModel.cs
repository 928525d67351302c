namespace PosTouch.ViewModels.HandOverReportPage
{
    /// <summary>
    /// The "hand-over completed" dialog (HandOverReportCompletedPage / HandOverReportCompletedView).
    /// </summary>
    public class HandOverReportCompletedViewModel : BaseWinFormViewModel<HandOverReportCompletedViewModel>
    {
    }
}
