using Autodesk.Revit.UI;
using System.Reflection;

namespace PelviDex
{
    public partial class RevitMainApp
    {
        /// <summary>The add-in's user settings, as some commands name them.</summary>
        internal static Properties.Settings ModuleSettings => Properties.Settings.Default;

        /// <summary>Revit's UIApplication, read from the controlled application as HitTest reads it.</summary>
        internal static UIApplication ActiveUIApplication =>
            RevitApp?.GetType().GetField("m_uiapplication", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(RevitApp) as UIApplication;
    }
}
