using System;
using System.Web.Security;
using Newtonsoft.Json;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Advertisement payload. noticeType 0 is the home page and 1 is the receipt, and it forms part
	/// of the local page name.
	/// </summary>
	public class ADInfo
	{
		/// <summary>
		/// 广告图片的地址
		/// </summary>
		public string imgUrl { get; set; }
		/// <summary>
		/// 广告宽
		/// </summary>
		public double windowWidth { get; set; }
		/// <summary>
		/// 广告高
		/// </summary>
		public double windowLength { get; set; }
		/// <summary>
		/// 广告图片点击跳转后端展示资源的url
		/// </summary>
		public string imgSkipUrl { get; set; }
		/// <summary>
		/// AI设置视频的跳转链接
		/// </summary>
		public string aiSettingVideoLink { get; set; }
		/// <summary>
		/// 跳转后端展示资源是否是压缩包
		/// </summary>	
		[JsonProperty("zipFile")]
		public bool ZipFile { get; set; }
		/// <summary>
		/// 广告展示位置
		/// </summary>
		public int startupLocation { get; set; }
		/// <summary>
		/// 跳转后端展示资源是否带鉴权
		/// </summary> 
		public bool useRemoteAuth { get; set; }
		/// <summary>
		/// 广告有效期
		/// </summary>
		public DateTime expire { get; set; }
		/// <summary>
		/// 广告Id
		/// </summary>
		public long advertisingUid { get; set; }
		/// <summary>
		/// 广告类型 0:首页 1：小票 
		/// </summary>
		public int noticeType { get; set; }
		/// <summary>
		/// 转换成页面
		/// </summary>
		/// <returns></returns>
		public H5Page GetH5Page()
		{
			// Without a click-through URL there is no page to open, so null is returned and
			// callers must check for it.
			if (string.IsNullOrEmpty(imgSkipUrl))
				return null;
			return new H5Page
			{
				expire = expire,
				name = string.Format("AD_{0}_advertisingUid_{1}", noticeType, advertisingUid),
				startupLocation = startupLocation,
				url = imgSkipUrl,
				useRemoteAuth = useRemoteAuth,
				windowLength = windowLength,
				windowWidth = windowWidth,
				ZipFile = ZipFile
			};
		}
		/// <summary>
		/// 获取本地图片名称
		/// </summary>
		/// <returns></returns>
		public string GetLocalImageFilename()
		{
			var temp = imgUrl;
			// The local name is the MD5 of the full URL, so the same URL always maps to the same
			// cached file. imgUrl must not be null.
			var imgName = FormsAuthentication.HashPasswordForStoringInConfigFile(temp, "MD5");

			var path = imgUrl.Split('?', '#')[0];
			var idx = path.LastIndexOf(".");
			// Keeps the extension from the last dot of the last path segment, e.g. ".png". A dot
			// at index 0, no dot in that segment, or an extension with characters not allowed in a
			// file name leaves the bare hash.
			if (idx > 0 && idx > path.LastIndexOf("/") && path.IndexOfAny(System.IO.Path.GetInvalidFileNameChars(), idx) < 0)
			{
				imgName += path.Substring(idx);
			}
			return imgName;
		}


		public string GetRemoteImageUrl()
		{
			return imgUrl;
		}

		/// <summary>
		/// 广告是否过期
		/// </summary>
		/// <returns></returns>
		public bool IsExpired()
		{
			// Compares against local time, so expire is assumed to be local time as well.
			return DateTime.Now > expire;
		}
	}
}
