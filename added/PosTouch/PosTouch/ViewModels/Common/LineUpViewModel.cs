namespace PosTouch.ViewModels.Common
{
    /// <summary>
    /// The view model of the queue-number calling window (LineUpPage); the page only shows it.
    /// </summary>
    public class LineUpViewModel : BaseWinFormViewModel<LineUpViewModel>
    {
    }
}
