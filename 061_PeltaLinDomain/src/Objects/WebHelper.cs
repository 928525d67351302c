/*
 * Static helpers for remote calls and downloads. The two request methods resolve IStoreApiServices
 * from ObjectsContainer on each call and delegate to DoRequest. SaveFile downloads a URL to a
 * local file.
 */
using System;
using System.IO;
using System.Net;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.IO;

namespace PeltaLin.Domain.Objects
{
	public class WebHelper
	{
		/// <summary>
		/// Passes a fixed retry count of 2 and the optional signature. StoreRequest differs only in
		/// letting the caller choose the retry count and in sending no signature.
		/// </summary>
		public static string RequestUrl(string url, string query, int timeout = 3000, IApiSignature apiSignature = null )
		{
			var storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
			return storeApiServices.DoRequest(url, query, timeout, 2, apiSignature);
		}

		/// <summary>
		/// 此init函数为直间连远程调用服务后台提供入口函数。
		/// </summary>
		/// <param name="url"></param>
		/// <param name="query"></param>
		/// <param name="timeout"></param>
		/// <param name="retryTimes"></param>
		/// <returns></returns>
		internal static string StoreRequest(string url, string query, int timeout = 3000, int retryTimes = 2)
		{
			var storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
		    return storeApiServices.DoRequest(url, query, timeout, retryTimes);
		}

		/// <summary>
		/// Creates the target's directory when it is missing and applies the FileHelper rights to
		/// it before downloading, then to the downloaded file. Any exception is logged
		/// asynchronously and turns into false, so callers see a failure only through the return
		/// value.
		/// </summary>
		internal static bool SaveFile(string url, string filePath)
		{
			var ret = false;
			try
			{
				using (var wc = new WebClient())
				{
					var dir = Path.GetDirectoryName(filePath);
					if (!string.IsNullOrEmpty(dir))
					{
						if (!Directory.Exists(dir))
						{
							Directory.CreateDirectory(dir);
						}
						FileHelper.SetFileRole(dir);
					}
					wc.DownloadFile(url, filePath);
					FileHelper.SetAccount(filePath);
				}
				ret = true;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
			}
			return ret;
		}
	}

}
