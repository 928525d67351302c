/*
 * Fixed upper limits for template processing: feed rows, line characters, splitter length,
 * placeholder and element nesting depth, image dimension, and a 500 percent scale cap.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal static class TemplateSecurityLimits
    {
        public const int MaxFeedRowCount = 200;
        public const int MaxLineCharCount = 4096;
        public const int MaxLineSplitterLength = 32;
        public const int MaxPlaceholderDepth = 64;
        public const int MaxBuildElementDepth = 256;
        public const int MaxImageDimension = 2048;
        public static readonly decimal MaxScalePercent = 500m;
    }
}
