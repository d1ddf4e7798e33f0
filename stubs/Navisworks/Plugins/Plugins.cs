// Stand-in for Autodesk.Navisworks.Api.Plugins: the plugin attribute and the add-in plugin base the host loads.
using System;

namespace Autodesk.Navisworks.Api.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public partial class PluginAttribute : Attribute
    {
        public PluginAttribute(string name, string developerId)
        {
            Name = name;
            DeveloperId = developerId;
        }

        public string Name { get; private set; }
        public string DeveloperId { get; private set; }
        public string DisplayName { get; set; }
    }

    public abstract partial class Plugin
    {
    }

    /// <summary>A plugin the user runs from the add-ins menu; the host calls Execute.</summary>
    public abstract partial class AddInPlugin : Plugin
    {
        public abstract int Execute(params string[] parameters);
    }
}
