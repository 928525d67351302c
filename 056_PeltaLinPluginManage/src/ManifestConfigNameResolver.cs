/*
 * Picks the manifest config file name for a process. It first tries the process name joined to the
 * suffix. If no such file exists under the root folder, it retries with a trailing ".main" cut
 * from the process name. If neither file exists, it keeps the first name, so the result is always
 * a file name (never a path), even when no file exists.
 */
using System;
using System.IO;

namespace PeltaLin.PluginManage
{
    internal static class ManifestConfigNameResolver
    {
        private const string MainProcessSuffix = ".main";

        /// <summary>
        /// Example with suffix ".cfg": process "Shell.main" gives "Shell.main.cfg"; if that file is
        /// absent but "Shell.cfg" exists, "Shell.cfg" is returned, and if both are absent
        /// "Shell.main.cfg" is returned.
        /// </summary>
        public static string Resolve(string rootPath, string processName, string manifestSuffix)
        {
            string preferredName = BuildConfigName(processName, manifestSuffix);

            if (ConfigExists(rootPath, preferredName))
            {
                return preferredName;
            }

            string trimmedProcessName = TrimMainProcessSuffix(processName);
            string fallbackName = BuildConfigName(trimmedProcessName, manifestSuffix);

            // When trimming left the name unchanged (compared ignoring case), the second probe is
            // skipped because it would check the same file again.
            if (!string.Equals(preferredName, fallbackName, StringComparison.OrdinalIgnoreCase)
                && ConfigExists(rootPath, fallbackName))
            {
                return fallbackName;
            }

            return preferredName;
        }

        private static string BuildConfigName(string processName, string manifestSuffix)
        {
            // A null process name yields just the suffix, so the lookup still has a name to probe.
            return (processName ?? string.Empty) + manifestSuffix;
        }

        private static bool ConfigExists(string rootPath, string configName)
        {
            // An empty root or name counts as "not found" rather than reaching Path.Combine.
            if (string.IsNullOrEmpty(rootPath) || string.IsNullOrEmpty(configName))
            {
                return false;
            }

            return File.Exists(Path.Combine(rootPath, configName));
        }

        private static string TrimMainProcessSuffix(string processName)
        {
            // The match ignores case, so "Shell.MAIN" also trims to "Shell"; a name without the
            // suffix comes back as given.
            if (string.IsNullOrEmpty(processName)
                || !processName.EndsWith(MainProcessSuffix, StringComparison.OrdinalIgnoreCase))
            {
                return processName;
            }

            return processName.Substring(0, processName.Length - MainProcessSuffix.Length);
        }
    }
}
