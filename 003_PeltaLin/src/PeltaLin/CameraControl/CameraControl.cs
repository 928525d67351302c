/*
 * Defines a logging contract whose entries carry an async flag, plus a delegate for reporting
 * camera exceptions.
 */
using System;
using System.Collections.Concurrent;

namespace PeltaLin.CameraControl
{
	#region CameraLogger
	public interface ICameraLogger
	{
		void LogInfo(bool isAsync, string message);
		void LogError(bool isAsync, Exception ex, string message);
	}

	public delegate void OnCameraErrorCallback(Exception ex);
	#endregion     
}
