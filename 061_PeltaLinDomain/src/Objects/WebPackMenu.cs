/*
 * Describes a web-packaged menu entry: the window it opens in, its titles, URL, icons, hotkey,
 * package version and optional industry values. It is filled from a database row and turned into a
 * WebPack page through GetWebPack.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects.LocalWebsite;
using PeltaLin.Infrastructure.Extensions;

public class WebPackMenu
{
    public long Uid
    {
        get; set;
    }

    public int UserId
    {
        get; set;
    }

    /// <summary>
    /// The window defaults of 1024 by 768 and startup location 4 apply only to objects built with
    /// new; CreateWebPackMenu replaces them with the row's values.
    /// </summary>
    public int WindowWidth
    {
        get; set;
    } = 1024;

    public int WindowHeight
    {
        get; set;
    } = 768;

    public string WindowTitle
    {
        get; set;
    }

    public int WindowStartupLocation
    {
        get; set;
    } = 4;

    public string MenuTitle
    {
        get; set;
    }

    public int MenuId
    {
        get; set;
    }

    public int MenuCategory
    {
        get; set;
    }

    public string Url
    {
        get; set;
    }

    public string MainMenuIconUrl
    {
        get; set;
    }

    public string ShortcutMenuIconUrl
    {
        get; set;
    }

    /// <summary>
    /// Nullable, and filled by the factory through GetNullableValue rather than GetValue, as are
    /// Industry and SecondIndustry.
    /// </summary>
    public int? HotkeyId
    {
        get; set;
    }

    public string WebpackVersion
    {
        get; set;
    }

    public bool IsZipWebPack
    {
        get; set;
    }

    public bool UseRemoteAuth
    {
        get; set;
    }

    public IndustryVersion? Industry
    {
        get; set;
    }

    public SecondIndustryVersion? SecondIndustry
    {
        get; set;
    }

    public string GetMainMenuIconInLocal()
    {
        return string.Empty;
    }

    public string GetShortcutMenuIconInLocal()
    {
        return string.Empty;
    }

    /// <summary>
    /// Maps one row column by column, reading isZipWebPack and useRemoteAuth as bool and the two
    /// industry columns as nullable enums.
    /// </summary>
    public static WebPackMenu CreateWebPackMenu(DataRow row)
    {
        return new WebPackMenu()
        {
            Uid = row.GetValue<Int64>("uid"),
            UserId = row.GetValue<Int32>("userId"),
            WindowWidth = row.GetValue<Int32>("windowWidth"),
            WindowHeight = row.GetValue<Int32>("windowHeight"),
            WindowTitle = row.GetValue<string>("windowTitle"),
            MenuTitle = row.GetValue<string>("menuTitle"),
            MenuId = row.GetValue<Int32>("menuId"),
            MenuCategory = row.GetValue<Int32>("menuCategory"),
            Url = row.GetValue<string>("url"),
            MainMenuIconUrl = row.GetValue<string>("mainMenuIconUrl"),
            ShortcutMenuIconUrl = row.GetValue<string>("shortcutMenuIconUrl"),
            HotkeyId = row.GetNullableValue<Int32>("hotkeyId"),
            WebpackVersion = row.GetValue<string>("webpackVersion"),
            IsZipWebPack = row.GetValue<bool>("isZipWebPack"),
            UseRemoteAuth = row.GetValue<bool>("useRemoteAuth"),
            WindowStartupLocation = row.GetValue<int>("windowStartupLocation"),
            Industry = row.GetNullableValue<IndustryVersion>("industry"),
            SecondIndustry = row.GetNullableValue<SecondIndustryVersion>("secondIndustry"),
        };
    }

    /// <summary>
    /// Creates a new H5MenuPage over this menu on every call and returns it as a WebPack, so
    /// callers that need a single page should keep the result.
    /// </summary>
    public WebPack GetWebPack()
    {
        return new H5MenuPage(this);
    }
}
