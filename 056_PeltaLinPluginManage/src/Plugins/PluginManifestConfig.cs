/*
 * Reads a plugin manifest, given as JSON or as pipe-separated text lines, into PluginManifestItem
 * entries, following the same scheme as the module manifest but without a key field. Parse chooses
 * the format from the first non-blank character. For text, it keeps only lines with all three
 * fields filled. GetPluginItem then locates each plugin's assembly under
 * PluginManager.PluginsRootPath or the application base folder and loads it through
 * PluginItem.LoadByManifest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.PluginManage.Plugins
{
    public class PluginManifestConfig
    {
        public PluginManifestItem[] Plugins { get; set; }

        /// <summary>
        /// Null or blank text gives null; text with no valid lines gives a config with an empty
        /// Plugins array.
        /// </summary>
        public static PluginManifestConfig Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            string trimmed = text.TrimStart();
            // JSON is recognised only by a leading "{"; the original text, leading whitespace
            // included, is what gets deserialized.
            if (trimmed.StartsWith("{", StringComparison.Ordinal))
            {
                return JsonHelper.ToObject<PluginManifestConfig>(text);
            }

            List<PluginManifestItem> items = new List<PluginManifestItem>();
            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    PluginManifestItem item;
                    if (TryParseLine(line, out item))
                    {
                        items.Add(item);
                    }
                }
            }

            return new PluginManifestConfig { Plugins = items.ToArray() };
        }

        private static bool TryParseLine(string line, out PluginManifestItem item)
        {
            item = null;
            if (string.IsNullOrWhiteSpace(line))
            {
                return false;
            }

            string trimmed = line.Trim();
            if (trimmed.StartsWith("#", StringComparison.Ordinal) || trimmed.StartsWith("//", StringComparison.Ordinal))
            {
                return false;
            }

            // Expected shape is AssemblyName|AssemblyFile|EntryType, e.g.
            // "Demo.Tool|Demo.Tool.dll|Demo.Tool.Entry"; fields after the third are ignored.
            string[] parts = trimmed.Split('|');
            if (parts.Length < 3)
            {
                return false;
            }

            item = new PluginManifestItem
            {
                AssemblyName = NormalizePart(parts[0]),
                AssemblyFile = NormalizePart(parts[1]),
                EntryType = NormalizePart(parts[2])
            };

            // All three fields are required, so a line with a blank middle field is dropped rather
            // than falling back to the default file name.
            if (string.IsNullOrEmpty(item.AssemblyName) || string.IsNullOrEmpty(item.AssemblyFile) || string.IsNullOrEmpty(item.EntryType))
            {
                item = null;
                return false;
            }

            return true;
        }

        private static string NormalizePart(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            return value.Trim();
        }

        public class PluginManifestItem
        {
            public string AssemblyName { get; set; }
            public string AssemblyFile { get; set; }
            public string EntryType { get; set; }

            public PluginItem GetPluginItem()
            {
                string assemblyFile = ResolveAssemblyFile();
                // EntryType is checked here because JSON-built items never pass through
                // TryParseLine's validation.
                if (string.IsNullOrEmpty(assemblyFile) || string.IsNullOrEmpty(EntryType))
                {
                    return null;
                }

                PluginItem item = new PluginItem();
                // A failed load yields null instead of a half-initialised PluginItem.
                if (!item.LoadByManifest(assemblyFile, AssemblyName, EntryType))
                {
                    return null;
                }

                return item;
            }

            /// <summary>
            /// Search order: AssemblyFile as an existing rooted path, then under PluginsRootPath,
            /// then under the application base folder. Failing those, "&lt;short name&gt;.dll" is
            /// tried in those two folders, and null is returned when none exist.
            /// </summary>
            private string ResolveAssemblyFile()
            {
                if (!string.IsNullOrEmpty(AssemblyFile))
                {
                    if (Path.IsPathRooted(AssemblyFile) && File.Exists(AssemblyFile))
                    {
                        return AssemblyFile;
                    }

                    string pluginPath = Path.Combine(PluginManager.PluginsRootPath, AssemblyFile);
                    if (File.Exists(pluginPath))
                    {
                        return pluginPath;
                    }

                    string basePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AssemblyFile);
                    if (File.Exists(basePath))
                    {
                        return basePath;
                    }
                }

                // Reached when AssemblyFile is empty or none of its locations exist; the short
                // assembly name then supplies a default file name.
                string shortName = GetAssemblyShortName();
                if (string.IsNullOrEmpty(shortName))
                {
                    return null;
                }

                string defaultName = shortName + ".dll";
                string defaultPath = Path.Combine(PluginManager.PluginsRootPath, defaultName);
                if (File.Exists(defaultPath))
                {
                    return defaultPath;
                }

                defaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, defaultName);
                return File.Exists(defaultPath) ? defaultPath : null;
            }

            private string GetAssemblyShortName()
            {
                if (string.IsNullOrEmpty(AssemblyName))
                {
                    return null;
                }

                // "Demo.Tool, Culture=neutral" gives "Demo.Tool"; names without a comma, or with
                // one at index 0, are returned whole.
                int comma = AssemblyName.IndexOf(",");
                return comma > 0 ? AssemblyName.Substring(0, comma) : AssemblyName;
            }
        }
    }
}
