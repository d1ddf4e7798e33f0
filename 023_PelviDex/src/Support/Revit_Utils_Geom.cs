/*
 * Provides selection filters that decide, one element at a time, what a pick prompt may accept,
 * plus small helper types. RevitConstants here adds tolerances, unit factors and the shared
 * Placements list, which HitTest clears. Every filter returns true from AllowReference, so all
 * filtering is done on elements. RevWindowHandle wraps a raw handle as IWin32Window so it can own
 * WinForms dialogs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SharedUtils;
using Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static SharedUtils.Utils;
namespace Support {
   /// <summary>
   /// Pairs a family instance with the point it was placed at; this is the entry type of
   /// Placements.
   /// </summary>
   public struct FamilyPlacement {
      public FamilyInstance Instance;
      public XYZ Location;
      public FamilyPlacement(FamilyInstance fi, XYZ ep) {
         this.Instance = fi;
         this.Location = ep;
      }
   }
   internal sealed partial class RevitConstants {
      /// <summary>
      /// Coordinates Misalignment [ft]
      /// </summary>
      private const double EPS_Misalignment = 0.0001;
      public const string ProductPrefix = "APL";
      public static string scratchText = "";
      private static int MinutesLimit;
      private static int minutes;
      private const double CompareEpsilon = 1e-09;
      /// <summary>
      /// Revit's internal length unit is feet, so 2 ft becomes 609.6 mm or 0.6096 m.
      /// </summary>
      private const double FeetToMillimeters = 304.79999999999995;
      private const double FeetToMeters = 0.30479999999999996;
      private const double CubicFeetToCubicMeters = 0.02831684659199999;
      public static List<FamilyPlacement> Placements = new List<FamilyPlacement> { };
      private enum ItemKind : int {
         Option0 = 0,
         Option1 = 1,
         Option2 = 2,
         Option3 = 3,
         Option4 = 4,
         Option5 = 5,
         Option6 = 6,
         Option7 = 7,
         Option8 = 8,
      }
      public struct PlacedTransform {
         public Transform Transform;
         public string Name;
      }
      public static double LinearTolerance { get => 1.0E-09; }
      public static double AngularTolerance { get => 1.0E-09; }
      public static double ShortTolerance { get => 1.0E-09; }
      #region Проверка и загрузка семейства для InsertSurveyPointByNumber
      /// <summary>
      /// Compares exact runtime types, so an element of a derived type is rejected.
      /// </summary>
      private sealed class TypeSelectionFilter : ISelectionFilter {
         private Type _type;
         public TypeSelectionFilter(Type type) {
            _type = type;
         }
         public bool AllowElement(Element e) {
            return e.GetType() == _type;
         }
         public bool AllowReference(Reference r, XYZ p) {
            return true;
         }
      }
      #endregion
   }
}
namespace PelviDex.Utils {
   #region For ElementFilter
   /// <summary>
   /// Accepts a family instance only if its family id is in fs. When ts has entries, its type id
   /// must also be among them. A null fs becomes empty and rejects every element.
   /// </summary>
   public class GenericFamilyFilter : ISelectionFilter {
      private List<ElementId> fs_;
      private List<ElementId> ts_;
      public GenericFamilyFilter(List<ElementId> fs = null, List<ElementId> ts = null) {
         // The lists are copied, so later changes to the caller's lists do not affect the filter.
         fs_ = fs == null ? new List<ElementId> { } : new List<ElementId>(fs);
         ts_ = ts != null ? new List<ElementId>(ts) : new List<ElementId> { };
      }
      public bool AllowElement(Element e) {
         if (e is FamilyInstance fi) {
            if (fs_.Contains(fi.Symbol.Family.ID())) {
               if (ts_.Count > 0) {
                  return ts_.Contains(fi.Symbol.ID());
               }
               return true;
            }
         }
         return false;
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Only elements whose id is in the given set can be picked; lookup is a linear Contains.
   /// </summary>
   public class SelectionSetFilter : ISelectionFilter {
      private List<ElementId> selSet_;
      public SelectionSetFilter(List<ElementId> selSet) {
         selSet_ = new List<ElementId>(selSet);
      }
      public SelectionSetFilter(List<Element> selSet) {
         selSet_ = RevitConstants.ids(selSet);
      }
      public bool AllowElement(Element e) {
         if (selSet_.Contains(e.ID())) {
            return true;
         }
         return false;
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Accepts an element only when it has a BIM object that carries a meta object.
   /// </summary>
   internal sealed class BimElementFilter : ISelectionFilter {
      public BimElementFilter() {
      }
      public bool AllowElement(Element e) {
         if (e.GetBimObject() != null) {
            return e.GetBimObject().GetMetaObject() != null;
         }
         return false;
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Accepts imported CAD instances and point cloud instances.
   /// </summary>
   internal sealed class ImportOrPCFilter : ISelectionFilter {
      public ImportOrPCFilter() {
      }
      public bool AllowElement(Element e) {
         var import = e as ImportInstance;
         var pci = e as PointCloudInstance;
         return import != null || pci != null;
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Accepts any element placed by a curve, such as walls.
   /// </summary>
   internal sealed class LocationCurveFilter : ISelectionFilter {
      public LocationCurveFilter() {
      }
      public bool AllowElement(Element e) {
         var local = (e.Location as LocationCurve);
         return local != null;
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Exact type check, so only topography surfaces pass.
   /// </summary>
   internal sealed class TopographyFilter : ISelectionFilter {
      public TopographyFilter() {
      }
      public bool AllowElement(Element e) {
         return e.GetType() == typeof(TopographySurface);
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   /// <summary>
   /// Exact type check, so only family extrusion forms pass.
   /// </summary>
   internal sealed class ExtrusionFilter : ISelectionFilter {
      public ExtrusionFilter() {
      }
      public bool AllowElement(Element e) {
         return e.GetType() == typeof(Extrusion);
      }
      public bool AllowReference(Reference r, XYZ p) {
         return true;
      }
   }
   #endregion
   /// <summary>
   /// Lets a raw window handle serve as the owner of a WinForms dialog.
   /// </summary>
   public class RevWindowHandle : IWin32Window {
      private IntPtr _hwnd;
      public RevWindowHandle(IntPtr h) {
         _hwnd = h;
      }
      public IntPtr Handle => _hwnd;
   }
}
