/*
 * Sends a formatted request string to a native bankall export and turns the text written back into
 * a PayDeviceResult. GmcDevice.CallDevice formats the request with GmcCommon.Format and passes it
 * through the virtual ExeRequest. It then parses the 512-character buffer with GmcCommon.Analyze
 * and succeeds only on return code "00". GmcJLKDevice and GmcTKDevice reuse that flow and override
 * only Enable and ExeRequest, each binding the same entry point in a DLL at its own path.
 */
using System;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
	public class GmcDevice : IPayDevice
	{
		private const String componentPath = @"C:\gmc\posinf.dll";


		[DllImport(componentPath, EntryPoint = "bankall", CharSet = CharSet.Ansi)]
		private static extern int bankall(String req, StringBuilder res);

		public virtual bool Enable
		{
			get { return System.IO.File.Exists(componentPath); }
		}

		public virtual bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
		{
			string requestText = GmcCommon.Format(request);
			StringBuilder RV = new StringBuilder(512);

			// The integer returned here is discarded; only the parsed return code decides the
			// outcome.
			ExeRequest(requestText, RV);

			result = GmcCommon.Analyze(RV.ToString());

			return result.RetCode == "00";
		}

		/// <summary>
		/// Overridden by each subclass to reach its own DllImport, since the library path is fixed
		/// per extern declaration.
		/// </summary>
		protected virtual int ExeRequest(String requestText, StringBuilder res)
		{
			return bankall(requestText, res);
		}
	}

	public class GmcJLKDevice : GmcDevice
	{
		private const String componentPath = @"C:\jlk\posinf.dll";

		[DllImport(componentPath, EntryPoint = "bankall", CharSet = CharSet.Ansi)]
		private static extern int bankall(String req, StringBuilder res);

		public override bool Enable
		{
			get
			{
				return System.IO.File.Exists(componentPath);
			}
		}

		protected override int ExeRequest(string requestText, StringBuilder res)
		{
			return bankall(requestText, res);
		}
	}

	public class GmcTKDevice : GmcDevice
	{
		private const String componentPath = @"C:\gmc_tk\posinf.dll";

		[DllImport(componentPath, EntryPoint = "bankall", CharSet = CharSet.Ansi)]
		private static extern int bankall(String req, StringBuilder res);

		public override bool Enable
		{
			get
			{
				return System.IO.File.Exists(componentPath);
			}
		}

		protected override int ExeRequest(string requestText, StringBuilder res)
		{
			return bankall(requestText, res);
		}
	}
}
