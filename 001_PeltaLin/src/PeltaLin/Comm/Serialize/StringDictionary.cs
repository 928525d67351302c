/*
 * Dictionary keyed by strings that matches keys ordinally ignoring case when ignoreCase is true,
 * and with the default string comparer otherwise; the parameterless form ignores case.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    internal class StringDictionary<T> : Dictionary<string, T>
    {
        /// <summary>
        /// ignoreCase = true的时候，大小写一致
        /// </summary>
        public StringDictionary(bool ignoreCase, int capacity)
            : base(capacity, ignoreCase ? StringComparer.OrdinalIgnoreCase : null)
        {
        }

        public StringDictionary(bool ignoreCase)
            : this(ignoreCase, 0)
        {
        }

        public StringDictionary()
            : this(true, 0)
        {

        }
    }
}
