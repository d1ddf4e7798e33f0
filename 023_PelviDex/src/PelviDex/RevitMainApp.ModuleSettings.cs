namespace PelviDex
{
    public partial class RevitMainApp
    {
        /// <summary>The add-in's user settings, as some commands name them.</summary>
        internal static Properties.Settings ModuleSettings => Properties.Settings.Default;
    }
}
