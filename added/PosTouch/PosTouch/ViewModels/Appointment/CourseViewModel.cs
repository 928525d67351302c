namespace PosTouch.ViewModels.Appointment
{
    /// <summary>
    /// The course timetable (PianoSchedulePage, shown in CourseLayout); the page and its layout use no member of it.
    /// </summary>
    public class CourseViewModel : BaseWinFormViewModel<CourseViewModel>
    {
    }
}
