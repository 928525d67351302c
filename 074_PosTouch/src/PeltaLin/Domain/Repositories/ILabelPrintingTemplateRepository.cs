/*
 * Declares reads of label printing templates, either all of them or one by uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ILabelPrintingTemplateRepository
    {
        List<LabelPrintingTemplate> GetAllLabelPrintingTemplate();

        LabelPrintingTemplate GetLablePrintingTemplate(long uid);
    }
}
