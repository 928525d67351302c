/*
 * Exception for template parse failures, with an optional message passed to Exception.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateParseException : Exception
    {
        public TemplateParseException() {
        }
        public TemplateParseException(string message)
            : base(message) { 
        }
    }
}
