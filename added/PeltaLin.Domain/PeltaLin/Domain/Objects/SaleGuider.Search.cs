using System;

namespace PeltaLin.Domain.Objects
{
    public partial class SaleGuider
    {
        /// <summary>
        /// Whether the guider's name or job number holds the search text (case ignored), as the recharge screens'
        /// guider picker filters its guiders (054 GuiderItem.IsMatched).
        /// </summary>
        public bool IsMatched(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return true;
            }
            var text = searchText.Trim();
            return (GuiderName?.IndexOf(text, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0
                || (GuiderJobNumber?.IndexOf(text, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0;
        }
    }
}
