/*
 * Conversion hook that takes ConvertValueArgs and returns a Boolean result.
 */
namespace PeltaLin.Comm {
    public delegate bool ConvertValueCallback(ConvertValueArgs args);
}
