/*
 * Identifies which of two device ports is meant: DisplayPort or ElecScalePort.
 */
namespace PosTouch.Helper
{
    public enum PortEnum
    {
        DisplayPort,
        ElecScalePort
    }
}
