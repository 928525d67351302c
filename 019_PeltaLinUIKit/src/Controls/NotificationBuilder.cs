/*
 * Builds a Notification step by step. Create checks the message, the constructor writes the
 * caption and message into a notification created with the builder, and each chainable setter
 * fills more of that same instance and returns the builder. Options are collected in a separate
 * list that is attached only in Build. Build returns the same instance every time, so repeated
 * builds share one notification. The type parameter lets a derived notification type be built the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Fixes the type parameter to Notification. Its constructor is protected, so outside callers
    /// use the inherited Create, which returns the generic builder.
    /// </summary>
    public class NotificationBuilder : NotificationBuilder<Notification>
    {
        protected NotificationBuilder(string caption, string message) : base(caption, message) { }
    }
    
    public class NotificationBuilder<TNotification> where TNotification : Notification, new()
    {
        /// <summary>
        /// Only the message is required; a null or empty caption is accepted and stored as given.
        /// </summary>
        public static NotificationBuilder<TNotification> Create(string caption, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("message");
            }

            return new NotificationBuilder<TNotification>(caption, message);
        }

        protected NotificationBuilder(string caption, string message)
        {
            _notification.Caption = caption;
            _notification.Message = message;
        }

        /// <summary>
        /// Options keep the order in which AddOption was called.
        /// </summary>
        private List<Notification.OptionInfo> _optionInfos = new List<Notification.OptionInfo>();
        public TNotification _notification = new TNotification();

        /// <summary>
        /// The button text must be non-empty, and a null callback is stored as it is.
        /// </summary>
        public NotificationBuilder<TNotification> AddOption(string buttonContent, Action buttonClickCallback = null)
        {
            if (string.IsNullOrEmpty(buttonContent))
            {
                throw new ArgumentException("buttonContent");
            }

            _optionInfos.Add(new Notification.OptionInfo { OptionName = buttonContent, DoHandler = buttonClickCallback });

            return this;
        }

        public NotificationBuilder<TNotification> SetMessageType(string msgType, string msgSubType)
        {
            _notification.MessageType = msgType;
            _notification.MessageSubType = msgSubType;
            return this;
        }
        public NotificationBuilder<TNotification> SetSpeekContent(string content)
        {
            _notification.SpeekContent = content;
            return this;
        }

        public NotificationBuilder<TNotification> SetIcon(string icon)
        {
            _notification.Icon = icon;
            return this;
        }

        public NotificationBuilder<TNotification> SetAutoClose(TimeSpan interval)
        {
            _notification.AutoCloseInterval = interval;
            return this;
        }

        public NotificationBuilder<TNotification> SetUseH5MessageWindow(bool h5, WebPageInfo webPageInfo, PeltaLinWindowStartupLocation startupLocation)
        {
            _notification.UseH5MessageWindow = h5;
            _notification.WebPageInfo = webPageInfo;
            _notification.StartupLocation = startupLocation;
            return this;
        }

        /// <summary>
        /// Looks the style up in the application's resources when this is called, so an unknown key
        /// or a resource that is not a Style throws here, before the notification is built.
        /// </summary>
        public NotificationBuilder<TNotification> SetStyle(string styleKey)
        {
            if (string.IsNullOrEmpty(styleKey))
            {
                throw new ArgumentException("styleKey");
            }

            var style = Application.Current.TryFindResource(styleKey) as Style;
            if (style == null)
            {
                throw new Exception($"未找到Key为“{styleKey}”的样式");
            }

            _notification.Style = style;
            return this;
        }

        /// <summary>
        /// Assigns the list itself, not a copy, so options added after Build also appear on the
        /// returned notification.
        /// </summary>
        public TNotification Build()
        {
            _notification.OptionInfos = _optionInfos;
            return _notification;
        }
    }
}
