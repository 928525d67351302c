/*
 * Base page for message boxes that keeps each title and message both as the raw string and as
 * parsed content. SetTitle and SetMessage are the only writers of the read-only TitleContent and
 * MessageContent, and both pass the string through Parse. Only text wrapped in xaml markers yields
 * an element, so any other text leaves the parsed content null.
 */
namespace PeltaLin.UIKit.Controls
{
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


public abstract class MessageBoxBaseWindowPage
    : WindowPage
{
    #region public properties

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register("Icon", typeof(string), typeof(MessageBoxBaseWindowPage), new PropertyMetadata(string.Empty));
    /// <summary>
    /// 图标
    /// </summary>
    public string Icon
    {
        get { return (string)GetValue(IconProperty); }
        set { SetValue(IconProperty, value); }
    }

    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxBaseWindowPage), new PropertyMetadata(""));
    /// <summary>
    /// 消息内容
    /// </summary>
    public string Message
    {
        get { return (string)GetValue(MessageProperty); }
        set { SetValue(MessageProperty, value); }
    }

    /// <summary>
    /// Registered read-only, so code outside the class cannot set the parsed content directly.
    /// </summary>
    private static readonly DependencyPropertyKey TitleContentPropertyKey =
        DependencyProperty.RegisterReadOnly("TitleContent", typeof(object), typeof(MessageBoxBaseWindowPage), new PropertyMetadata(null));
    public static readonly DependencyProperty TitleContentProperty =
        TitleContentPropertyKey.DependencyProperty;
    /// <summary>
    /// 主题内容
    /// </summary>
    public object TitleContent
    {
        get { return GetValue(TitleContentProperty); }
        private set { this.SetValue(TitleContentPropertyKey, value); }
    }

    private static readonly DependencyPropertyKey MessageContentPropertyKey =
        DependencyProperty.RegisterReadOnly("MessageContent", typeof(object), typeof(MessageBoxBaseWindowPage), new PropertyMetadata(null));
    public static readonly DependencyProperty MessageContentProperty =
        MessageContentPropertyKey.DependencyProperty;
    /// <summary>
    /// 消息内容
    /// </summary>
    public object MessageContent
    {
        get { return GetValue(MessageContentProperty); }
        private set { this.SetValue(MessageContentPropertyKey, value); }
    }
    #endregion

    #region internal methods

    public MessageBoxBaseWindowPage()
    {
        // Limits the page height to 600 device-independent pixels.
        this.MaxHeight = 600;
    }

    internal void SetTitle(string title)
    {
        Title = title;
        TitleContent = Parse(title);
    }

    internal void SetMessage(string message)
    {
        Message = message;
        MessageContent = Parse(message);
    }

    #endregion

    #region private methods

    /// <summary>
    /// 解析内容
    /// </summary>
    /// <param name="messageContent"></param>
    /// <returns></returns>
    private static UIElement Parse(string messageContent)
    {
        if (string.IsNullOrEmpty(messageContent))
        {
            return null;
        }
        else
        {
            messageContent = messageContent.Trim();
            // Both markers must sit at the very ends after trimming; a string with only one of
            // them is treated as plain text and gives null.
            if (messageContent.StartsWith("<xaml>")
                && messageContent.EndsWith("</xaml>"))
            {
                // Replace removes every occurrence of the markers, including any inside the body.
                messageContent = messageContent.Replace("<xaml>", "").Replace("</xaml>", "");
                UIElement messageContentElement = null;
                try
                {
                    // Wrapping in a StackPanel with the WPF presentation namespace lets the body
                    // hold several bare elements, e.g. <xaml><TextBlock Text='Hi'/></xaml> becomes
                    // a StackPanel holding one TextBlock.
                    string content
                        = string.Format("<StackPanel xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'>{0}</StackPanel>", messageContent);
                    messageContentElement = XamlReader.Parse(content) as UIElement;
                }
                catch { }
                return messageContentElement;
            }
            return null;
        }
    }
    #endregion
}
}
