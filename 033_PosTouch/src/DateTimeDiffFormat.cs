/*
 * Four difference formats, yymm, yy, mm and dd, with explicit values 0 to 3.
 */
namespace PosTouch
{
    public enum DateTimeDiffFormat
    {
        yymm = 0,
        yy = 1,
        mm = 2,
        dd = 3
    }
}
