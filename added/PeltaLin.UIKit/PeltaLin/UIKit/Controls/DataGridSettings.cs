using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The saved column layout of a DataGridEx (AutoSaveDataGridSettingsBehavior restores it on load
    /// and saves it after the user reorders or resizes columns): per column, by its place in
    /// Columns, its display position and width.
    /// </summary>
    public class DataGridSettings
    {
        public List<DataGridColumnSettings> Columns { get; set; } = new List<DataGridColumnSettings>();
    }

    public class DataGridColumnSettings
    {
        public int DisplayIndex { get; set; }

        public double Width { get; set; }

        public DataGridLengthUnitType WidthType { get; set; }
    }

    /// <summary>
    /// Reads, applies, takes and saves a DataGridEx's column layout. The layout is kept in a file
    /// per grid (named by the grid's window type and x:Name) in the DataGridSettings folder beside
    /// the program; a grid without a name keeps no layout.
    /// </summary>
    public static class DataGridSettingsExtensions
    {
        public static string SettingsFolder { get; set; } =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataGridSettings");

        private static string GetSettingsFile(DataGridEx grid)
        {
            if (string.IsNullOrEmpty(grid.Name)) return null;
            var window = Window.GetWindow(grid);
            var owner = window != null ? window.GetType().FullName : string.Empty;
            return Path.Combine(SettingsFolder, owner + "." + grid.Name + ".xml");
        }

        public static DataGridSettings ReadDataGridSettings(this DataGridEx grid)
        {
            var file = GetSettingsFile(grid);
            if (file == null || !File.Exists(file)) return null;
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    return (DataGridSettings)new XmlSerializer(typeof(DataGridSettings)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                // An unreadable file leaves the grid's default layout.
                return null;
            }
        }

        public static void LoadingDataGridSettings(this DataGridEx grid, DataGridSettings settings)
        {
            if (settings == null || settings.Columns == null) return;
            // Only a layout saved for the same number of columns fits the grid.
            if (settings.Columns.Count != grid.Columns.Count) return;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                var column = settings.Columns[i];
                grid.Columns[i].Width = new DataGridLength(column.Width, column.WidthType);
                if (column.DisplayIndex >= 0 && column.DisplayIndex < grid.Columns.Count)
                {
                    grid.Columns[i].DisplayIndex = column.DisplayIndex;
                }
            }
        }

        public static DataGridSettings GetCurrentDataGridSettings(this DataGridEx grid)
        {
            var settings = new DataGridSettings();
            foreach (var column in grid.Columns)
            {
                // Pixel and star widths are kept as they are; a sized-to-content width is kept as
                // the pixels it shows.
                bool fixedWidth = column.Width.IsAbsolute || column.Width.IsStar;
                settings.Columns.Add(new DataGridColumnSettings
                {
                    DisplayIndex = column.DisplayIndex,
                    Width = fixedWidth ? column.Width.Value : column.ActualWidth,
                    WidthType = fixedWidth ? column.Width.UnitType : DataGridLengthUnitType.Pixel,
                });
            }
            return settings;
        }

        public static void SaveDataGridSettings(this DataGridEx grid, DataGridSettings settings)
        {
            var file = GetSettingsFile(grid);
            if (file == null || settings == null) return;
            Directory.CreateDirectory(SettingsFolder);
            using (var stream = File.Create(file))
            {
                new XmlSerializer(typeof(DataGridSettings)).Serialize(stream, settings);
            }
        }
    }
}
