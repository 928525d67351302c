/*
 * Forwards logging to LogUtils, passing null as the first info argument and pre-formatting error
 * titles from optional arguments.
 */
using System;
using PeltaLin.Comm;

namespace PeltaLin.ClientHost.Comm
{
	internal static class LogUtilsEx
	{
		public static void LogInfo(string messageTemplate, params object[] args)
		{
			LogUtils.LogInfo(null, messageTemplate, args);
		}

		public static void LogError(Exception error, string titleTemplate, params object[] args)
		{
			// With null or empty args, string.Format is skipped, so the title passes through
			// unchanged even if it contains braces.
			if (args?.Length > 0)
			{
				titleTemplate = string.Format(titleTemplate, args);
			}

			LogUtils.LogError(titleTemplate, error);
		}

		public static void LogError(Exception error)
		{
			LogUtils.LogError(error);
		}
	}
}
