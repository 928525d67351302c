namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 特性容器接口
    /// </summary>
    public interface IDriveAttributeContainer
    {
        /// <summary>
        /// 给Attributes赋值
        /// </summary>
        /// <param name="attrs"></param>
        void AssignAttributesFrom(TemplateAttributeList attrs);
    }
}
