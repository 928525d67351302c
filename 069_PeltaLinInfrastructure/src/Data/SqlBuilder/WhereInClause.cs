/*
 * WHERE ... IN clause that stores one range of a given type, chosen by which constructor is
 * called, and turns it into IN-list text on demand. Each constructor sets only one range field and
 * leaves the others null. GetRange therefore takes the first non-null field in a fixed order:
 * characters, the integer types, decimal, float, double, strings, enums, then the two subquery
 * forms. Text values are wrapped in single quotes with embedded quotes doubled, and numbers are
 * joined with commas.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public class WhereInClause : WhereClause
    {
        /// <summary>
        /// 子查询
        /// </summary>
        public readonly SqlStatement<SelectStatement> Range;

        /// <summary>
        /// 子查询
        /// </summary>
        public readonly ISetQuery SetQueryRange;

        /// <summary>
        /// Each range field stays null unless its own constructor set it.
        /// </summary>
        public readonly IEnumerable<char> CharRange;
        public readonly IEnumerable<sbyte> SByteRange;
        public readonly IEnumerable<byte> ByteRange;
        public readonly IEnumerable<short> ShortRange;
        public readonly IEnumerable<ushort> UShortRange;
        public readonly IEnumerable<int> IntRange;
        public readonly IEnumerable<uint> UIntRange;
        public readonly IEnumerable<long> Int64Range;
        public readonly IEnumerable<ulong> UInt64Range;
        public readonly IEnumerable<decimal> DecimalRange;
        public readonly IEnumerable<float> FloatRange;
        public readonly IEnumerable<double> DoubleRange;
        public readonly IEnumerable<string> StringRange;
        public readonly IEnumerable<Enum> EnumRange;
        /// <summary>
        /// Read only for the enum range: true renders enum names, false renders their numbers.
        /// </summary>
        public readonly bool UseName;


        /// <summary>
        /// Leaves every range null, so GetRange returns an empty string.
        /// </summary>
        public WhereInClause(string clause, bool or) : base(clause, or)
        {
        }

        /// <summary>
        /// Stores a set-query range, which GetRange checks last.
        /// </summary>
        public WhereInClause(string clause, ISetQuery range, bool or) : base(clause,or)
        {
            SetQueryRange = range;
        }

        public WhereInClause(string clause,SqlStatement<SelectStatement> range, bool or) : base(clause, or)
        {
            Range = range;
        }

        public WhereInClause(string clause,IEnumerable<char> range, bool or) : base(clause, or)
        {
            CharRange = range;
        }

        public WhereInClause(string clause,IEnumerable<sbyte> range, bool or) : base(clause, or)
        {
            SByteRange = range;
        }

        public WhereInClause(string clause,IEnumerable<byte> range, bool or) : base(clause, or)
        {
            ByteRange = range;
        }

        public WhereInClause(string clause,IEnumerable<short> range, bool or) : base(clause, or)
        {
            ShortRange = range;
        }

        public WhereInClause(string clause,IEnumerable<ushort> range, bool or) : base(clause, or)
        {
            UShortRange = range;
        }

        public WhereInClause(string clause,IEnumerable<int> range, bool or) : base(clause, or)
        {
            IntRange = range;
        }

        public WhereInClause(string clause,IEnumerable<uint> range, bool or) : base(clause, or)
        {
            UIntRange = range;
        }

        public WhereInClause(string clause,IEnumerable<long> range, bool or) : base(clause, or)
        {
            Int64Range = range;
        }

        public WhereInClause(string clause,IEnumerable<ulong> range, bool or) : base(clause, or)
        {
            UInt64Range = range;
        }

        public WhereInClause(string clause,IEnumerable<decimal> range, bool or) : base(clause, or)
        {
            DecimalRange = range;
        }

        public WhereInClause(string clause,IEnumerable<float> range, bool or) : base(clause, or)
        {
            FloatRange = range;
        }

        public WhereInClause(string clause,IEnumerable<double> range, bool or) : base(clause, or)
        {
            DoubleRange = range;
        }

        public WhereInClause(string clause,IEnumerable<string> range, bool or) : base(clause, or)
        {
            StringRange = range;
        }

        public WhereInClause(string clause,IEnumerable<Enum> range, bool useName, bool or) : base(clause, or)
        {
            EnumRange = range;
            UseName = useName;
        }

        /// <summary>
        /// Returns only the list contents, without parentheses; an empty numeric range gives an
        /// empty string.
        /// </summary>
        public string GetRange()
        {
            if (CharRange != null)
            {
                // Each character is quoted and a single quote is doubled, so ['a', '\''] gives
                // 'a',''''. An empty range still gives '' because the outer quotes are always
                // added.
                return "'" + string.Join("','", CharRange.Select(c => c == '\'' ? "''" : c.ToString())) + "'";
            }

            if (SByteRange != null)
            {
                // Integer values are joined with their default ToString, so [1, -2, 3] gives
                // 1,-2,3.
                return string.Join(",", SByteRange);
            }

            if (ByteRange != null)
            {
                return string.Join(",", ByteRange);
            }

            if (ShortRange != null)
            {
                return string.Join(",", ShortRange);
            }

            if (UShortRange != null)
            {
                return string.Join(",", UShortRange);
            }

            if (IntRange != null)
            {
                return string.Join(",", IntRange);
            }

            if (UIntRange != null)
            {
                return string.Join(",", UIntRange);
            }

            if (Int64Range != null)
            {
                return string.Join(",", Int64Range);
            }

            if (UInt64Range != null)
            {
                return string.Join(",", UInt64Range);
            }

            if (DecimalRange != null)
            {
                // Values use the invariant culture, so 1.5 always renders as 1.5 and never as 1,5.
                return string.Join(",", DecimalRange.Select(d => d.ToString(CultureInfo.InvariantCulture)));
            }

            // Float and double also format through the invariant culture.
            if (FloatRange != null)
            {
                return string.Join(",", FloatRange.Select(f => f.ToString(CultureInfo.InvariantCulture)));
            }

            if (DoubleRange != null)
            {
                return string.Join(",", DoubleRange.Select(d => d.ToString(CultureInfo.InvariantCulture)));
            }

            if (StringRange != null)
            {
                // A null element becomes an empty quoted string, since string.Join treats null as
                // empty; ["O'Neil", null] gives 'O''Neil',''.
                return "'" + string.Join("','", StringRange.Select(s => s?.Replace("'", "''"))) + "'";
            }

            if (EnumRange != null)
            {
                // With UseName, enums render as quoted names; otherwise as their numeric value.
                if (UseName)
                {
                    // Names come from Enum.ToString; for a [Flags] enum, a combined value renders
                    // as its member names joined by a comma and space inside one pair of quotes.
                    return "'" + string.Join("','", EnumRange.Select(o => o.ToString())) + "'";
                }

                // Format "D" writes the underlying number, so a member whose value is 2 renders as
                // 2 whatever its name.
                return string.Join(",", EnumRange.Select(o => o.ToString("D")));
            }

            // A subquery is rendered through its own ToSql with a null argument and returned as
            // is.
            if (Range != null)
            {
                return Range.ToSql(null);
            }

            if (SetQueryRange != null)
            {
                return SetQueryRange.ToSql(null);
            }

            // Reached when no range was set.
            return string.Empty;
        }
    }
}
