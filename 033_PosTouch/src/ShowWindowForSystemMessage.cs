/*
 * Delegate handing a list of PopupMessage items, plus a width and height, to a handler.
 */
using System.Collections.Generic;

namespace PosTouch
{
    public delegate void ShowWindowForSystemMessage(List<PopupMessage> bulletins, int width, int height);
}
