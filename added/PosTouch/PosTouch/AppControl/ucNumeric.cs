namespace PosTouch.AppControl
{
    /// <summary>
    /// The number pad of the held-order list (ucTakeOrderList's nKeyboard, for its price editor): held in
    /// no part; its keys type into the focused text box of its form, as PosTouch's ucNumericKeypad does.
    /// </summary>
    public class ucNumeric : ucNumericKeypad
    {
    }
}
