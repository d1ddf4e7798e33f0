using Autodesk.Navisworks.Api;

namespace App.Singletons
{
    public sealed partial class ModelFiles
    {
        /// <summary>
        /// The model file itself is not changed: the point is marked deleted and its item hidden.
        /// </summary>
        public static void DeletePoint(PointItem point)
            {
            point.Deleted = true;
            ModelItemCollection items = new ModelItemCollection();
            items.Add(point.MItem);
            Autodesk.Navisworks.Api.Application.ActiveDocument.Models.SetHidden(items, true);
            }
    }
}
