/*
 * Reads web pack menus, either all of them or one chosen by industry version, second industry
 * version and menu id.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IWebPackMenuRepository
    {
        WebPackMenu GetMenu(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, MenuIds menuId);

        IEnumerable<WebPackMenu> GetMenus();
    }
}
