/*
 * A cloneable SQL FROM source with an alias and a complexity flag that renders itself as a
 * fragment.
 */
using System;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public interface IFromClause : ICloneable, ISqlFragment
    {
        IFromClause CloneFrom();
        string Alias { get; set; }
        bool IsComplex { get; }
    }
}
