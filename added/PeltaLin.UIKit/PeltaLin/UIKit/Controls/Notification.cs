/*
 * Plain data for one notification, which a NotificationView reads to show its texts, style and
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// One desktop notification: texts, icon, style, auto-close time and the option buttons that
    /// NotificationBuilder fills in.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// One button on the notification: the label to show and the action
        /// NotificationView.SelectOption runs before closing the card.
        /// </summary>
        public class OptionInfo
        {
            public string OptionName { get; set; }
            public Action DoHandler { get; set; }
        }

        public string Caption { get; set; }
        public string Message { get; set; }
        public string MessageType { get; set; }
        public string MessageSubType { get; set; }
        public string SpeekContent { get; set; }
        public string Icon { get; set; }
        public TimeSpan? AutoCloseInterval { get; set; }
        public bool UseH5MessageWindow { get; set; }
        public WebPageInfo WebPageInfo { get; set; }
        public PeltaLinWindowStartupLocation StartupLocation { get; set; }
        public Style Style { get; set; }
        /// <summary>
        /// The list starts out empty rather than null, so options can be added without a check.
        /// </summary>
        public IList<OptionInfo> OptionInfos { get; set; } = new List<OptionInfo>();
    }
}
