/*
 * Adds nothing of its own; its sizing properties come from MessageViewOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class NotificationViewOptions : MessageViewOptions
    {
    }
}
