namespace PeltaLin.Domain.Objects.Print
{
    /// <summary>
    /// The kind of a label printing template (LabelPrintingTemplate.labelType, as the server sends it):
    /// 0 the product labels (the label page lists them), 1 the sale (cashier) labels (the first sync
    /// takes the default one of them as the cashier label template), 2 the price tags (the price-tag
    /// page lists them), 3 the pre-packaged labels.
    /// </summary>
    public enum DefineLabelPrintingTemplateType
    {
        商品标签 = 0,
        货架标签 = 1,
        商品价签 = 2,
        预包装标签 = 3,
    }

    /// <summary>
    /// The size of a label printing template (LabelPrintingTemplate.specType) that is in no size table
    /// (PosClientContext.SpecTypeArr): the template carries its size text itself (specTypeValue).
    /// </summary>
    public enum ReportExportExcelNumType
    {
        自定义 = 10000,
        新型价签规格 = 10001,
    }
}
