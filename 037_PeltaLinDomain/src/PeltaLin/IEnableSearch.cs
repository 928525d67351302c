/*
 * Searchable item holding its search text and the input element tied to it.
 */
using System;

namespace PeltaLin
{
    public interface IEnableSearch
    {
        String SearchText { get; set; }

        IInputElement InputElement { get; set; }
    }
}
