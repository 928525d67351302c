/*
 * Creates a new TemplateProcessor on each call and returns it as ITemplateProcessor.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateProcssorFactory
    {
        public static ITemplateProcessor Create()
        {
            return new TemplateProcessor();
        }
    }
}
