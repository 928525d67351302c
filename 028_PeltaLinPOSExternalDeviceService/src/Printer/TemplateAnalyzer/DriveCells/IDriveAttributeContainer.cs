/*
 * Lets a drive cell take its settings from a template attribute list.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    public interface IDriveAttributeContainer
    {
        void AssignAttributesFrom(TemplateAttributeList attrs);
    }
}
