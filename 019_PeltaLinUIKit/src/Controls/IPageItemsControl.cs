/*
 * Exposes a paged control's read-only page size and page number.
 */
namespace PeltaLin.UIKit.Controls
{
    public interface IPageItemsControl
    {
        int PageSize { get; }
        int PageNum { get; }
        
    }
}
