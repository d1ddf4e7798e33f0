/*
 * Pairs a placed family instance with an XYZ location; ElementHelpers.PlacedInstances keeps a list
 * of these.
 */
using Autodesk.Revit.DB;

namespace App.Singletons {
    public struct InstancePlacement {
        public FamilyInstance instance;
        public XYZ location;

        public InstancePlacement(FamilyInstance instance, XYZ location) {
            this.instance = instance;
            this.location = location;
        }
    }
}
