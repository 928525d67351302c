namespace PosTouch.ViewModels.HandOverReportPage
{
    /// <summary>
    /// The hand-over (shift report) screen: HandOverReportPage creates it and binds it to the header, content
    /// and setting views.
    /// </summary>
    public class HandOverReportPageViewModel : BaseWinFormViewModel<HandOverReportPageViewModel>
    {
    }
}
