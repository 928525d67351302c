namespace PeltaLin
{
    /// <summary>
    /// The Windows Forms control event a view binds to a view-model command with CreateEventBinding.
    /// </summary>
    public enum ControlEventSource
    {
        Click,
        Load
    }
}
