/*
 * Lazily creates one settings object that reports a product name and license state from helper
 * calls. Only when licensed does it post to a server and cache the reply. Endpoint must be set
 * before the first Response read.
 */
using ApSupported_ClassLibrary;
using Autodesk.AutoCAD.Internal;
using System.Windows.Forms;

namespace App.Singletons
{
	public sealed partial class CloudSettings : ISettingsSource
	{
		static CloudSettings()
		{
			CloudSettings.initialized = true;
		}

		private CloudSettings()
		{
			this.responseCache = string.Empty;
		}

		public static ISettingsSource Instance
		{
			get
			{
				if (CloudSettings.instance == null)
				{
					CloudSettings.instance = new CloudSettings();
				}
				return CloudSettings.instance;
			}
		}

		public string ProductName
		{
			get
			{
				return aux.lei();
			}
		}

		public bool IsLicensed
		{
			get
			{
				return SingletonHolder043.lrt();
			}
		}

		public string Token
		{
			get
			{
				return null;
			}
		}

		public string Endpoint
		{
			set
			{
				this.endpoint = value;
			}
		}

		public string Response
		{
			get
			{
				// An empty reply leaves the cache empty, so the next read while licensed sends the
				// request again.
				if (this.IsLicensed && string.IsNullOrEmpty(this.responseCache))
				{
					this.responseCache = kh.ihm(this.endpoint, null, HttpMethod.Post, WebServiceRequestParsingMode.Json, "", "");
				}
				return this.responseCache;
			}
		}
	}
}
