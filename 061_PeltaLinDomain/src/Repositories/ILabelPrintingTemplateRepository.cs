using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    ///标签模板打印
    /// </summary>
    public interface ILabelPrintingTemplateRepository
    {
        /// <summary>
        /// 获取本地全部的标签模板打印信息
        /// </summary>
        /// <returns></returns>
        List<LabelPrintingTemplate> GetAllLabelPrintingTemplate();

        /// <summary>
        /// 获取本单个模板打印列表
        /// </summary>
        /// <returns></returns>
        LabelPrintingTemplate GetLablePrintingTemplate(long uid);

    }
}
