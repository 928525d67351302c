using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    public interface ITextInputInfo
    {
        string Text { get; set; }
        /// <summary>
        /// Null when the bounds of the text host are not available.
        /// </summary>
        Rect? TextHostBounds { get; }
        /// <summary>
        /// Null when there is no window handle for the text host.
        /// </summary>
        IntPtr? WindowHandle { get; }

        /// <summary>
        /// Specifies the ways that text can be entered for purposes of inferring an appropriate virtual keyboard 
        /// or handwriting input mechanism.
        /// </summary>
        InputScope InputScope { get; set; }

        /// <summary>
        /// Specifies an optional keyboard layout type.
        /// </summary>
        KeyboardLayoutTypes? PreferredKeyboardLayoutType { get; set; }

        /// <summary>
        /// Specifies an optional hint or description which may be displayed near the on screen keyboard.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Specifies a placeholder string which may be displayed on the on screen keyboard or handwriting UI. 
        /// </summary>
        string Hint { get; set; }


        /// <summary>
        /// Specifies optional offset for the window used to host the on screen keyboard.
        /// </summary>
        double? ScreenKeyboardWindowHorizontalOffset { get; set; }

        /// <summary>
        /// Specifies optional offset for the window used to host the on screen keyboard.
        /// </summary>
        double? ScreenKeyboardWindowVerticalOffset { get; set; }

        /// <summary>
        /// Specifies an optional style to be used for the on screen keyboard.
        /// </summary>
        string PreferredScreenKeyboardStyle { get; set; }

    }

    //
    // Summary:
    //     Specifies optional keyboard layout types.
    public enum KeyboardLayoutTypes
    {
        //
        // Summary:
        //     Specifies full keyboard.
        FullKeyboard = 0,
        //
        // Summary:
        //     Specifies numeric keyboard.
        NumericKeyboard = 1,
        //
        // Summary:
        //     Specifies full version of keyboard without numeric keyboard.
        FullKeyboardWithoutNumericKeyboard = 2,
    }

}
