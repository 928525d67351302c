/*
 * Builds a print template object for a template type from an untyped source.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public interface IPrintTempBuilder
    {
        Object Build(PrintTemplateType type, Object source);
    }
}
