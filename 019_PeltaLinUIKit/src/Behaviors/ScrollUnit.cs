/*
 * Internal enum choosing whether scroll amounts count pixels or items.
 */
namespace PeltaLin.UIKit.Behaviors
{
    enum ScrollUnit
    {
        Pixel,
        Item,
    }
}
