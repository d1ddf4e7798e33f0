/*
 * Exposes one lazily created settings source whose CachedValue starts empty and is refreshed from
 * the Override value through auh.itw, only while HasSession is true and AgentSetting.ilx accepts
 * the stored string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms.VisualStyles;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.DocumentParts;
using Autodesk.Navisworks.Api.Interop.ComApi;
using SharedUtils;

namespace App.Configuration
{
	public sealed partial class SettingsSource : ISettingsSource
	{
		static SettingsSource()
		{
			bwf = true;
		}

		private SettingsSource() : base()
		{
			// Starts empty, so CachedValue returns an empty string until a lookup replaces it.
			bwg = "";
		}

		public static ISettingsSource Current
		{
			get
			{
				if (object.ReferenceEquals(bwh, null))
				{
					bwh = new SettingsSource();
				}
				return bwh;
			}
		}

		public string Path
		{
			get
			{
				return auf.its(att.isu());
			}
		}

		public string DefaultValue
		{
			get
			{
				return null;
			}
		}

		public string Override
		{
			set
			{
				bwi = value;
			}
		}

		public bool HasSession
		{
			get
			{
				// Without a session object this returns false instead of calling aun.iuk.
				if (!object.ReferenceEquals(att.isu(), null))
				{
					return aun.iuk(att.isu());
				}
				return false;
			}
		}

		public string CachedValue
		{
			get
			{
				string nazev = null;
				if (HasSession)
				{
					if (AgentSetting.ilx(bwg))
					{
						// The string written through Override is passed in, and the result
						// replaces the stored value.
						auh.itw(bwi, ref nazev);
						bwg = nazev;
					}
				}
				return bwg;
			}
		}
	}

}
