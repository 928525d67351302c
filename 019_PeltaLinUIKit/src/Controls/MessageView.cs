/*
 * Holds the icon, title and message of a message view as bindable strings. When the title or
 * message is set through SetTitle or SetMessage, text wrapped in xaml tags is also turned into a
 * live WPF element, exposed through read-only properties that templates can bind to. The raw
 * string is always kept, and the parsed content is null for plain text, empty text or markup that
 * fails to parse. Setting Title or Message directly leaves the parsed content unchanged, so
 * callers must use the internal setters to keep both in step.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    public abstract class MessageView : UserControlEx
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(string), typeof(MessageView), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MessageView), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageView), new PropertyMetadata(String.Empty));

        /// <summary>
        /// This is a read-only registration with the key kept private, so TitleContent can be
        /// written only through SetTitle while bindings still read it through TitleContentProperty.
        /// </summary>
        private static readonly DependencyPropertyKey TitleContentPropertyKey =
            DependencyProperty.RegisterReadOnly("TitleContent", typeof(object), typeof(MessageView), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleContentProperty = TitleContentPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey MessageContentPropertyKey =
   DependencyProperty.RegisterReadOnly("MessageContent", typeof(object), typeof(MessageView), new PropertyMetadata(null));
        public static readonly DependencyProperty MessageContentProperty = MessageContentPropertyKey.DependencyProperty;

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public object TitleContent
        {
            get { return (object)GetValue(TitleContentProperty); }
            private set => SetValue(TitleContentPropertyKey, value);
        }

        public object MessageContent
        {
            get { return (object)GetValue(MessageContentProperty); }
            private set => SetValue(MessageContentPropertyKey, value);
        }

        /// <summary>
        /// Stores the raw title and its parsed form together: "Hello" gives a null TitleContent,
        /// while "&lt;xaml&gt;&lt;TextBlock Text='Hi'/&gt;&lt;/xaml&gt;" gives a StackPanel holding
        /// that TextBlock.
        /// </summary>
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

        /// <summary>
        /// Returns null for null or empty text, and for text not wholly wrapped in the tags, so
        /// only deliberate markup becomes an element.
        /// </summary>
        private static UIElement Parse(string messageContent)
        {
            if (string.IsNullOrEmpty(messageContent))
            {
                return null;
            }
            // Trimming first lets whitespace or line breaks around the tags still count as markup.
            messageContent = messageContent.Trim();
            if (messageContent.StartsWith("<xaml>") && messageContent.EndsWith("</xaml>"))
            {
                // Every occurrence of both tags is removed, not only the outer pair, before the
                // inner markup is placed in a panel.
                messageContent = messageContent.Replace("<xaml>", "").Replace("</xaml>", "");
                UIElement element = null;
                // Any parse error leaves element null, so bad markup yields no content instead of
                // an exception reaching SetTitle or SetMessage.
                try
                {
                    // The StackPanel wrapper declares the presentation namespace as the default,
                    // so the fragment can hold several sibling elements without declaring
                    // namespaces itself. A parsed root that is not a UIElement also gives null
                    // through the cast.
                    string xaml = $"<StackPanel xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'>{messageContent}</StackPanel>";
                    element = XamlReader.Parse(xaml) as UIElement;
                }
                catch { }

                return element;
            }

            return null;
        }
    }
}
