using Autodesk.Revit.DB;
using System.Linq;

namespace Support
{
    /// <summary>Gives a new point the values of the element it is placed on.</summary>
    public static class ElementParameterSetter
    {
        /// <summary>
        /// Each writable parameter of the point that the source also has (same name and storage) takes
        /// the source's value; the point's own values (Point...: number, description, role) stay.
        /// </summary>
        public static void SetFromElement(FamilyInstance point, ElementId sourceId)
        {
            Element source = point.Document.GetElement(sourceId);
            if (source == null)
                return;
            foreach (Parameter p in point.Parameters.Cast<Parameter>().Where(p => !p.IsReadOnly && !p.Definition.Name.StartsWith("Point")).ToList())
            {
                Parameter s = RevitConstants.GetParameter(p.Definition.Name, source);
                if (s != null && s.HasValue && s.StorageType == p.StorageType)
                    RevitConstants.SetParameter(p, RevitConstants.GetParameterString(s));
            }
        }
    }
}
