/*
 * Reads a module manifest, given either as JSON or as a line-per-module text list, into
 * ModuleManifestItem entries. Parse sniffs the format from the first non-blank character: JSON is
 * handed whole to JsonHelper, while text goes through TryParseLine, which keeps well-formed lines
 * and silently drops the rest. Each item then turns itself into a loaded ModuleItem via
 * GetModuleItem. That method finds the assembly on disk by probing the module folder and the
 * application base folder in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.PluginManage.Module
{
    public class ModuleManifestConfig
    {
        public ModuleManifestItem[] Modules { get; set; }

        /// <summary>
        /// Returns null for null or blank input; otherwise it returns a config whose Modules is an
        /// empty array when no line parses.
        /// </summary>
        public static ModuleManifestConfig Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            string trimmed = text.TrimStart();
            // Only a leading "{" after whitespace selects JSON, and the untrimmed text is
            // deserialized, so items from JSON skip the per-line checks below.
            if (trimmed.StartsWith("{", StringComparison.Ordinal))
            {
                return JsonHelper.ToObject<ModuleManifestConfig>(text);
            }

            List<ModuleManifestItem> items = new List<ModuleManifestItem>();
            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ModuleManifestItem item;
                    if (TryParseLine(line, out item))
                    {
                        items.Add(item);
                    }
                }
            }

            return new ModuleManifestConfig { Modules = items.ToArray() };
        }

        /// <summary>
        /// Yields false, with item null, for blank lines, comment lines starting with "#" or "//",
        /// and lines missing a required field.
        /// </summary>
        private static bool TryParseLine(string line, out ModuleManifestItem item)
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

            // Format is AssemblyName|AssemblyFile|EntryType with an optional fourth ModuleKey
            // field; any further fields are ignored. For example, "Demo.Core | Demo.Core.dll |
            // Demo.Core.ModuleMain" yields three trimmed values and a null ModuleKey.
            string[] parts = trimmed.Split('|');
            if (parts.Length < 3)
            {
                return false;
            }

            item = new ModuleManifestItem
            {
                AssemblyName = NormalizePart(parts[0]),
                AssemblyFile = NormalizePart(parts[1]),
                EntryType = NormalizePart(parts[2]),
                ModuleKey = parts.Length > 3 ? NormalizePart(parts[3]) : null
            };

            // A whitespace-only field has already become null in NormalizePart, so a line like
            // "Demo||Type" is rejected here.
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

        public class ModuleManifestItem
        {
            public string AssemblyName { get; set; }
            public string AssemblyFile { get; set; }
            public string EntryType { get; set; }
            public string ModuleKey { get; set; }

            /// <summary>
            /// Returns null either when no assembly file can be located or when
            /// ModuleItem.LoadByManifest reports failure, so callers get a usable item or nothing.
            /// </summary>
            public ModuleItem GetModuleItem()
            {
                string assemblyFile = ResolveAssemblyFile();
                if (string.IsNullOrEmpty(assemblyFile))
                {
                    return null;
                }

                ModuleItem item = new ModuleItem();
                if (!item.LoadByManifest(assemblyFile, AssemblyName, EntryType))
                {
                    return null;
                }

                return item;
            }

            /// <summary>
            /// Search order: AssemblyFile as an existing rooted path, then relative to
            /// ModuleManager.ModulesPath, then relative to the application base folder. Failing
            /// those, "&lt;short name&gt;.dll" is tried in the same two folders, and null is
            /// returned if nothing is found.
            /// </summary>
            private string ResolveAssemblyFile()
            {
                if (!string.IsNullOrEmpty(AssemblyFile))
                {
                    if (Path.IsPathRooted(AssemblyFile) && File.Exists(AssemblyFile))
                    {
                        return AssemblyFile;
                    }

                    // Path.Combine returns a rooted second argument unchanged, so a rooted but
                    // missing AssemblyFile simply fails these probes too.
                    string pluginPath = Path.Combine(ModuleManager.ModulesPath, AssemblyFile);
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

                // This default-name fallback also covers JSON items whose AssemblyFile was left
                // empty.
                string shortName = GetAssemblyShortName();
                if (string.IsNullOrEmpty(shortName))
                {
                    return null;
                }

                string defaultName = shortName + ".dll";
                string defaultPath = Path.Combine(ModuleManager.ModulesPath, defaultName);
                if (File.Exists(defaultPath))
                {
                    return defaultPath;
                }

                defaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, defaultName);
                return File.Exists(defaultPath) ? defaultPath : null;
            }

            private string ResolveEntryType()
            {
                if (!string.IsNullOrEmpty(EntryType))
                {
                    return EntryType;
                }

                string shortName = GetAssemblyShortName();
                return string.IsNullOrEmpty(shortName) ? null : shortName + ".ModuleMain";
            }

            private string ResolveModuleKey()
            {
                if (!string.IsNullOrEmpty(ModuleKey))
                {
                    return ModuleKey;
                }

                return !string.IsNullOrEmpty(AssemblyName) ? AssemblyName : GetAssemblyShortName();
            }

            private string GetAssemblyShortName()
            {
                if (string.IsNullOrEmpty(AssemblyName))
                {
                    return null;
                }

                int comma = AssemblyName.IndexOf(",");
                return comma > 0 ? AssemblyName.Substring(0, comma) : AssemblyName;
            }
        }
    }
}
