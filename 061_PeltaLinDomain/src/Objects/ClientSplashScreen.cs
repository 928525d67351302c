/*
 * Serializable splash-screen record holding edition, image URL and link strings plus start and end
 * timestamps, all set freely.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class ClientSplashScreen : BaseApiModel
	{
		public ClientSplashScreen ()
		{
		}

		public string edition
		{ 
			get;
			set; 
		}

		public string imageUrl
		{ 
			get;
			set; 
		}

		public string url
		{ 
			get;
			set; 
		}


		public DateTime startDateTime
		{
			get;
			set;
		}

		public DateTime endDateTime
		{
			get;
			set;
		}
	}
}
