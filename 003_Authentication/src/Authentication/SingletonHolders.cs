using System;
using System.Windows.Forms;
using System.Xml;

namespace Authentication
{
    // Obfuscated proxies whose jobs their 018 twins tell (ProjectBrowserForm sets Enabled,
    // TimeSpanConverter uses XmlConvert's ISO 8601 durations).
    internal static class SingletonHolder329
    {
        internal static void csf(Control control, bool enabled) => control.Enabled = enabled;
    }

    internal static class SingletonHolder008
    {
        internal static string btf(TimeSpan value) => XmlConvert.ToString(value);
    }

    internal static class SingletonHolder042
    {
        internal static TimeSpan bvx(string value) => XmlConvert.ToTimeSpan(value);
    }
}
