/*
 * Declares a text alignment choice and a printer contract that prints, reporting success as a
 * bool, and opens the box.
 */
namespace PosTouch.P
{
    enum alignType
    {
        CENTER,
        LEFT,
        RIGHT
    }
    interface IPrinter
    {
        bool Print(SubmitAction logWrite=null); 
        void OpenBox();    
    }

}
