/*
 * Drops any log event whose rendered message contains the log upload API path and writes every
 * other event through the normal rolling file appender. A null rendered message counts as no
 * match.
 */
using log4net.Core;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services
{
    class ErrorRollingFileAppender: log4net.Appender.RollingFileAppender
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            if (loggingEvent.RenderedMessage?.Contains("/zdwlapi/logApi/uploadLog") ?? false)
            {
                return;
            }
            base.Append(loggingEvent);
        }
    }
}
