namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板属性类型,每一个模板属性对应着一个len
    /// </summary>
    public enum TemplateAttributeType
    {
        /// <summary>
        /// 文本大小len:0,1,2,3 描述模板上的 FONT_SIZE, DEFAULT_FONT_SIZE,FONT_SIZE_PC
        /// </summary>
        Size = 0,
        /// <summary>
        /// 样式对齐方式 len:0,1,2 描述 DATA_ALIGN, DEFAULT_DATA_ALIGN,MONEY_ALIGN,MONEY_ALIGN_PC
        /// </summary>
        Align = 1
    }
}
