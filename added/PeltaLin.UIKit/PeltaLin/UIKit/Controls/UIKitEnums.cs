namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Tray icon events that AppTaskbar.AddEventHandler can wire.
    /// </summary>
    public enum NotifyIconEventEnum
    {
        DoubleClick,
        LeftMouseUp,
        LeftMouseDoubleClick
    }

    /// <summary>
    /// Sign ranges an input constraint accepts.
    /// </summary>
    public enum NumberTypes
    {
        Number,
        PositiveNumber,
        NegativeNumber,
        NonnegativeNumber,
        NonpositiveNumber,
        LoosePositiveInteger
    }

    /// <summary>
    /// Where a control's border is drawn.
    /// </summary>
    public enum BorderTypes
    {
        Inner,
        Outer
    }

    /// <summary>
    /// Named window positions used by windows opened through UIKit.
    /// </summary>
    public enum PeltaLinWindowStartupLocation
    {
        Manual,
        CenterScreen,
        CenterOwner,
        Center,
        CenterParent,
        MousePosition,
        TopLeft,
        TopRight,
        CenterScreenOfPrimaryScreen,
        BottomRightOfPrimaryScreen,
        CenterOwnerOfPrimaryScreen,
        CenterScreenOfSecondScreen,
        CenterOwnerOfSecondScreen
    }

    /// <summary>
    /// The screen a WindowEx opens on (see WindowEx.InScreen).
    /// </summary>
    public enum WindowInScreen
    {
        Defualt,
        PrimaryScreen,
        SecondScreen,
        BottomRightOfPrimaryScreen
    }
}
