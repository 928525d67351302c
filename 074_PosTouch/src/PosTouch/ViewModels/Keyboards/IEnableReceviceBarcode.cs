/*
 * Lets a view model accept a barcode string from keyboard input.
 */
namespace PosTouch.ViewModels.Keyboards
{
    public interface IEnableReceviceBarcode
    {
        void InputBarcode(string barcode);
    }
}
