/*
 * Defines Revit pick filters: each class implements ISelectionFilter, so Revit's selection calls
 * ask AllowElement about each candidate element and let only matching elements be picked. Most
 * filters take an optional list of type or name strings, checked with exact, case-sensitive
 * Contains, where an empty list (and, in some filters, a null one) means no name restriction. The
 * MEP filters can also bound a curve element's slope with min and max angles, where any value
 * above -1 turns a bound on. The filters share no state and are configured only in their
 * constructors. A small wrapper turns a raw window handle into a WinForms IWin32Window.
 */
namespace PelviDex.Utils
{
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Plumbing;
  using Autodesk.Revit.DB.Fabrication;
  using Autodesk.Revit.DB.Electrical;
  using Autodesk.Revit.DB.Structure;
  using Autodesk.Revit.DB.Mechanical;
  using Autodesk.Revit.DB.Architecture;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.UI.Selection;
  using JalreTec;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;


  #region Select Classes
  // These classes enable selection filters when used with building elements


  public class BasicWallFilter : ISelectionFilter
  {
    /// <summary>
    /// Allowed wall type names; an empty list accepts every basic wall.
    /// </summary>
    List<string> ts_;

    public BasicWallFilter(List<string> ts)
    {
      // Copies the caller's list, so later changes to it do not alter the filter; a null argument
      // throws here rather than at pick time.
      this.ts_ = new List<string>(ts);
    }

    /// <summary>
    /// Only walls whose type is of the Basic kind get to the name check, so curtain and stacked
    /// walls are rejected. For example, with ts = ["Generic - 200mm"] only basic walls of exactly
    /// that type pass.
    /// </summary>
    public bool AllowElement(Element e)
    {
      if (e is Wall)
        if ((e as Wall).WallType.Kind == WallKind.Basic)
          return (ts_.Count() == 0 ? true : (ts_.Contains((e as Wall).WallType.Name) ? true : false));
      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      // Every reference is accepted, so all restriction happens in AllowElement; the other filters
      // follow the same pattern.
      return true;
    }
  }

  public class CurtainWallFilter : ISelectionFilter
  {
    List<string> ts_;

    public CurtainWallFilter(List<string> ts)
    {
      this.ts_ = new List<string>(ts);
    }

    /// <summary>
    /// Mirrors the basic wall check for WallKind.Curtain, with the same exact type-name match and
    /// the same empty-list-means-all rule.
    /// </summary>
    public bool AllowElement(Element e)
    {
      if (e is Wall)
        if ((e as Wall).WallType.Kind == WallKind.Curtain)
          return (ts_.Count() == 0 ? true : (ts_.Contains((e as Wall).WallType.Name) ? true : false));
      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  public class BasicFoundationFilter : ISelectionFilter
  {
    List<string> ts_;
    public BasicFoundationFilter(List<string> ts)
    {
      this.ts_ = new List<string>(ts);
    }
    public bool AllowElement(Element e)
    {
      // A wall foundation's type is fetched from the document through GetTypeId, and that type
      // element's Name is compared with the list.
      if (e is WallFoundation)
        return (ts_.Count() == 0 ? true : (ts_.Contains((e as WallFoundation).Document.GetElement( (e.GetTypeId() as ElementId ?? ElementId.InvalidElementId) ).Name) ? true : false));
      else if (e is Floor)
        return (ts_.Count() == 0 ? true : (ts_.Contains((e as Floor).FloorType.Name) ? true : false));
      else if (e is Part)
      {
        // Parts qualify only when their original category string is one of these names. They are
        // then matched on their original type name, not on a family-and-type key.
        List<string> rcs = new List<string>() { "Floors", "Structural Foundations" };
        if (rcs.Contains((e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_CATEGORY).AsString()))
          return (ts_.Count() == 0 ? true : (ts_.Contains((e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()) ? true : false));
      }

      return false;
    }
    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  public class BasicCeilingFilter : ISelectionFilter
  {
    List<string> ts_;

    public BasicCeilingFilter(List<string> ts)
    {
      this.ts_ = new List<string>(ts);
    }

    public bool AllowElement(Element e)
    {
      // A CeilingAndFloor is matched on its own instance Name, while Floor above uses
      // FloorType.Name. Floors also derive from CeilingAndFloor, so they are excluded here.
      if (e is CeilingAndFloor && !(e is Floor))
        return (ts_.Count() == 0 ? true : (ts_.Contains((e as CeilingAndFloor).Name) ? true : false));
      else if (e is Part)
      {
        // Only parts divided from ceilings qualify; like the foundation filter, they are then
        // matched on the original type name string.
        List<string> rcs = new List<string>() { "Ceilings" };
        if (rcs.Contains((e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_CATEGORY).AsString()))
          return (ts_.Count() == 0 ? true : (ts_.Contains((e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()) ? true : false));
      }
      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  public class BasicPartFilter : ISelectionFilter
  {
    /// <summary>
    /// Allowed keys of the form "Family : Type", built from the part's original family and type,
    /// e.g. "Basic Wall : Generic - 200mm"; empty means any.
    /// </summary>
    List<string> ts_ = null;
    /// <summary>
    /// Allowed material names, compared with the material parameter's display string; empty means
    /// any.
    /// </summary>
    List<string> ms_ = null;

    public BasicPartFilter(List<string> ts, List<string> ms)
    {
      this.ts_ = new List<string>(ts);
      this.ms_ = new List<string>(ms);
    }

    /// <summary>
    /// When both lists are non-empty, both checks must pass, so a part with a listed type but an
    /// unlisted material is rejected. With both lists empty, every part is accepted.
    /// </summary>
    public bool AllowElement(Element e)
    {
      if (e is Part)
      {
        if (ts_.Count() > 0)
        {
          // The " : " separator must match the way callers build ts_ exactly, or no part will
          // match.
          string t = $"{(e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_FAMILY).AsString()} : {(e as Part).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()}";
          if (!ts_.Contains(t))
            return false;
        }

        if (ms_.Count() > 0)
        {
          string m = (e as Part).get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).AsValueString();
          if (!ms_.Contains(m))
            return false;
        }

        return true;
      }

      return false;
    }
    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  public class AdaptiveComponentFilter : ISelectionFilter
  {
    List<string> ts_ = null;

    public AdaptiveComponentFilter(List<string> ts)
    {
      this.ts_ = new List<string>(ts);
    }

    public bool AllowElement(Element e)
    {
      // Adaptiveness is decided by GTPS_RevitFuncs.getIsInstanceAdaptive; only instances it
      // reports true for go on to the check against the instance's Name.
      if (e is FamilyInstance)
        if (GTPS_RevitFuncs.getIsInstanceAdaptive(e as FamilyInstance))
        {
          if (ts_.Count() > 0)
            if (!ts_.Contains((e as FamilyInstance).Name))
              return false;
          return true;
        }

      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  // Rooms
  public class BasicRoomFilter : ISelectionFilter
  {
    public BasicRoomFilter()
    {
    }

    /// <summary>
    /// Accepts any Room with no further condition; this filter has no settings.
    /// </summary>
    public bool AllowElement(Element e)
    {
      if (e is Room)
        return true;

      return false;
    }
    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  // Grids
  public class BasicGridFilter : ISelectionFilter
  {
    public BasicGridFilter()
    {
    }

    /// <summary>
    /// Accepts any Grid with no further condition.
    /// </summary>
    public bool AllowElement(Element e)
    {
      if (e is Grid)
        return true;

      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  // Model Curves, including Lines, Arcs, Ellipses, NurbSpline
  public class BasicModelCurveFilter : ISelectionFilter
  {
    /// <summary>
    /// Any value outside 0 to 7, including this -1 default, falls through the switch with check
    /// still true, so every model curve passes.
    /// </summary>
    int AllowedTypes = -1;
    public BasicModelCurveFilter(int allowedtypes)
    {
      AllowedTypes = allowedtypes;
    }

    public bool AllowElement(Element e)
    {
      if (e is ModelCurve)
      {
        bool check = true;
        // For example, with allowedtypes = 7 a ModelLine gives false while a ModelArc or
        // ModelEllipse gives true; 0 accepts every model curve.
        switch ((int)AllowedTypes)
        {
          case 0:
            check = true;
            break;
          case 1:
            check = e is ModelLine;
            break;
          case 2:
            check = e is ModelArc;
            break;
          case 3:
            check = e is ModelEllipse;
            break;
          case 4:
            check = e is ModelNurbSpline;
            break;
          case 5:
            check = e is ModelLine || e is ModelArc;
            break;
          case 6:
            check = e is ModelLine || e is ModelEllipse;
            break;
          case 7:
            check = e is ModelEllipse || e is ModelArc;
            break;
        }

        return check;
      }

      return false;
    }

    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  #region MEP
  public class PipeFilter : ISelectionFilter
  {
    private const BuiltInCategory _bic = BuiltInCategory.OST_PipeCurves;
    /// <summary>
    /// Slope bounds in degrees. Any value above -1 turns a bound on, so 0 is an active bound, while
    /// -1 leaves the bound off.
    /// </summary>
    private double MinAngle = -1;
    private double MaxAngle = -1;
    List<string> ts_ = null;
    /// <summary>
    /// Angle-only form with no type-name restriction.
    /// </summary>
    public PipeFilter(double maxAngle, double minAngle)
    {
      ts_ = null;
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    /// <summary>
    /// Stores the caller's list itself rather than a copy, so later edits to it change what the
    /// filter accepts; null skips the name check.
    /// </summary>
    public PipeFilter(List<string> ts = null, double maxAngle = -1, double minAngle = -1)
    {
      ts_ = ts;
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    /// <summary>
    /// Leaves every setting at its default, so only the pipe category is checked.
    /// </summary>
    public PipeFilter()
    {
    }


    public bool AllowElement(Element e)
    {
      // The category is tested by its id value. An element in the pipe category that is not a Pipe
      // object, or any pipe when the filter has no settings, is accepted on this test alone.
      bool rv = e.Category != null && e.Category.Id.Value == (long)PipeFilter._bic;
      if (rv)
      {
        if (MinAngle > -1 || MaxAngle > -1 || ts_ != null)
          if (e is Pipe _p)
          {
            if (ts_ != null)
              if (ts_.Count() > 0)
                if (!ts_.Contains(_p.Name))
                  return false;
            if (MaxAngle > -1 || MinAngle > -1)
            {
              if (_p.Location is LocationCurve)
              {
                XYZ _s = (_p.Location as LocationCurve).Curve.GetEndPoint(0);
                XYZ _e = (_p.Location as LocationCurve).Curve.GetEndPoint(1);
                // The angle is the slope of the pipe from the horizontal plane, in degrees from 0
                // to 90, and does not depend on the pipe's position or which end comes first.
                double _a = Support.RevitConstants.AngleBetween2Line(_s, _e);
                // Bounds are strict here: with MaxAngle 45, a pipe at exactly 45 is rejected, and
                // with MinAngle 0, a level pipe at 0 is rejected too. A pipe whose location is not
                // a curve skips this test and stays accepted.
                if (MaxAngle > -1)
                  rv = rv && _a < MaxAngle;
                if (MinAngle > -1)
                  rv = rv && _a > MinAngle;
              }
            }
          }
      }

      return rv;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }

  #region Fabrication
  public class FabRunFilter : ISelectionFilter
  {
    /// <summary>
    /// Category ids are held as long values so they compare directly with Category.Id.Value.
    /// </summary>
    List<long> _bics = new List<long>() { (long)BuiltInCategory.OST_FabricationDuctwork, (long)BuiltInCategory.OST_FabricationPipework, (long)BuiltInCategory.OST_FabricationContainment };
    List<string> ts_ = null;
    private double MinAngle = -1;
    private double MaxAngle = -1;
    /// <summary>
    /// True keeps only straight parts; false keeps only parts that are not straights.
    /// </summary>
    private bool RunsOnly = true;

    public FabRunFilter(List<string> ts = null, double maxAngle = -1, double minAngle = -1, bool runsOnly = true)
    {
      ts_ = ts;
      MaxAngle = maxAngle;
      MinAngle = minAngle;
      RunsOnly = runsOnly;
    }
    public bool AllowElement(Element e)
    {
      if (e.Category != null)
      {
        if (_bics.Contains(e.Category.Id.Value))
        {
          if (e is FabricationPart)
          {
            // Comparing IsAStraight with RunsOnly lets one flag work both ways, e.g. RunsOnly =
            // false rejects every straight.
            if ((e as FabricationPart).IsAStraight() == RunsOnly)
            {
              if (ts_ != null)
              {
                if (ts_.Count() > 0)
                {
                  // The key joins the content definition name and the family-and-type display
                  // strings with " : ", the same format FabPartFilter and HangerFilter use.
                  if (!ts_.Contains($"{(e as FabricationPart).get_Parameter(BuiltInParameter.FABRICATION_CONTENTDEFINITION_NAME).AsValueString()} : {(e as FabricationPart).get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString()}"))
                    return false;
                }
              }
              // angle
              if (MinAngle > -1 || MaxAngle > -1)
              {
                // Parts without a curve location skip the angle test and are accepted.
                if ((e as FabricationPart).Location is LocationCurve)
                {
                  XYZ _s1 = ((e as FabricationPart).Location as LocationCurve).Curve.GetEndPoint(0);
                  XYZ _e1 = ((e as FabricationPart).Location as LocationCurve).Curve.GetEndPoint(1);
                  // The angle is the slope from the horizontal plane, as in PipeFilter.
                  // The bounds here are inclusive, so an angle equal to a bound is kept.
                  double _a = Support.RevitConstants.AngleBetween2Line(_s1, _e1);
                  if (MaxAngle > -1)
                    if (_a > MaxAngle)
                      return false;
                  if (MinAngle > -1)
                    if (_a < MinAngle)
                      return false;
                }
              }

              return true;
            }
          }
        }
      }

      return false;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
  public class FabPartFilter : ISelectionFilter
  {
    List<long> _bics = new List<long>() { (long)BuiltInCategory.OST_FabricationPart };
    List<string> ts_ = null;

    public FabPartFilter(List<string> ts)
    {
      // Copies the list, so a null argument throws at construction.
      ts_ = new List<string>(ts);
    }

    /// <summary>
    /// With no list, ts_ stays null and every non-straight part in the category passes.
    /// </summary>
    public FabPartFilter()
    {
    }
    public bool AllowElement(Element e)
    {
      if (e.Category != null)
        if (_bics.Contains(e.Category.Id.Value))
        {
          if (e is FabricationPart)
          {
            // Straight parts are always rejected by this filter, whatever the list holds.
            if (!(e as FabricationPart).IsAStraight())
            {
              if (ts_ != null)
              {
                if (ts_.Count() > 0)
                {
                  if (!ts_.Contains($"{(e as FabricationPart).get_Parameter(BuiltInParameter.FABRICATION_CONTENTDEFINITION_NAME).AsValueString()} : {(e as FabricationPart).get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString()}"))
                    return false;
                }
              }
              return true;
            }
          }
        }

      return false;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
  public class HangerFilter : ISelectionFilter
  {
    private const BuiltInCategory _bic = BuiltInCategory.OST_FabricationHangers;
    List<string> ts_ = null;

    public HangerFilter(List<string> ts)
    {
      ts_ = new List<string>(ts);
    }
    public HangerFilter()
    {
    }

    public bool AllowElement(Element e)
    {
      if (e.Category != null)
      {
        // Both the hanger category and IsAHanger on the part itself must hold before the name
        // check runs.
        if (e.Category.Id.Value == (long)HangerFilter._bic)
        {
          if (e is FabricationPart)
          {
            if ((e as FabricationPart).IsAHanger())
            {
              if (ts_ != null)
              {
                if (ts_.Count() > 0)
                {
                  // A listed key returns true at once and an unlisted one reaches the false below,
                  // the same outcome as the negated check in the other filters.
                  if (ts_.Contains($"{(e as FabricationPart).get_Parameter(BuiltInParameter.FABRICATION_CONTENTDEFINITION_NAME).AsValueString()} : {(e as FabricationPart).get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString()}"))
                    return true;

                  return false;
                }
              }

              return true;
            }
          }
        }
      }

      return false;
    }
    public bool AllowReference(Reference r, XYZ p)
    {
      return true;
    }
  }

  #endregion

  #region Electrical
  public class ConduitFilter : ISelectionFilter
  {
    private const BuiltInCategory _bic = BuiltInCategory.OST_Conduit;
    private double MinAngle = -1;
    private double MaxAngle = -1;
    List<string> ts_ = null;
    public ConduitFilter(double maxAngle, double minAngle)
    {
      ts_ = null;
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    public ConduitFilter(List<string> ts = null, double maxAngle = -1, double minAngle = -1)
    {
      ts_ = ts;
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    public ConduitFilter()
    {
    }


    public bool AllowElement(Element e)
    {
      // Follows PipeFilter step by step, with Conduit in place of Pipe: strict bounds, a name
      // check on the conduit's Name, and acceptance when the location is not a curve.
      bool rv = e.Category != null && e.Category.Id.Value == (long)ConduitFilter._bic;
      if (rv)
      {
        if (MinAngle > -1 || MaxAngle > -1 || ts_ != null)
          if (e is Conduit _c)
          {
            if (ts_ != null)
              if (ts_.Count() > 0)
                if (!ts_.Contains(_c.Name))
                  return false;
            if (MaxAngle > -1 || MinAngle > -1)
            {
              if (_c.Location is LocationCurve)
              {
                XYZ _s = (_c.Location as LocationCurve).Curve.GetEndPoint(0);
                XYZ _e = (_c.Location as LocationCurve).Curve.GetEndPoint(1);
                double _a = Support.RevitConstants.AngleBetween2Line(_s, _e);
                if (MaxAngle > -1)
                  rv = rv && _a < MaxAngle;
                if (MinAngle > -1)
                  rv = rv && _a > MinAngle;
              }
            }
          }
      }

      return rv;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }

  public class ConduitRunFilter : ISelectionFilter
  {
    /// <summary>
    /// Conduit runs take no name list; only category and slope are checked.
    /// </summary>
    private const BuiltInCategory _bic = BuiltInCategory.OST_ConduitRun;
    private double MinAngle = -1;
    private double MaxAngle = -1;

    public ConduitRunFilter(double maxAngle, double minAngle)
    {
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    public ConduitRunFilter()
    {
    }


    public bool AllowElement(Element e)
    {
      // With the default constructor both bounds stay -1, so every element in the run category
      // passes.
      bool rv = e.Category != null && e.Category.Id.Value == (long)ConduitRunFilter._bic;
      if (rv)
      {
        if (MinAngle > -1 || MaxAngle > -1)
          if (e is ConduitRun _c)
          {
            if (_c.Location is LocationCurve)
            {
              XYZ _s = (_c.Location as LocationCurve).Curve.GetEndPoint(0);
              XYZ _e = (_c.Location as LocationCurve).Curve.GetEndPoint(1);
              double _a = Support.RevitConstants.AngleBetween2Line(_s, _e);
              if (MaxAngle > -1)
                rv = rv && _a < MaxAngle;
              if (MinAngle > -1)
                rv = rv && _a > MinAngle;
            }
          }
      }

      return rv;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }

  public class CableTrayFilter : ISelectionFilter
  {
    private const BuiltInCategory _bic = BuiltInCategory.OST_CableTray;
    private double MinAngle = -1;
    private double MaxAngle = -1;

    public CableTrayFilter(double maxAngle, double minAngle)
    {
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    public CableTrayFilter()
    {
    }

    public bool AllowElement(Element e)
    {
      // Uses the same strict-bound slope test as ConduitRunFilter, applied to cable trays;
      // elements in the category that are not CableTray objects skip it and pass.
      bool rv = e.Category != null && e.Category.Id.Value == (long)CableTrayFilter._bic;
      if (rv)
      {
        if (MinAngle > -1 || MaxAngle > -1)
          if (e is CableTray _c)
          {
            if (_c.Location is LocationCurve)
            {
              XYZ _s = (_c.Location as LocationCurve).Curve.GetEndPoint(0);
              XYZ _e = (_c.Location as LocationCurve).Curve.GetEndPoint(1);
              double _a = Support.RevitConstants.AngleBetween2Line(_s, _e);
              if (MaxAngle > -1)
                rv = rv && _a < MaxAngle;
              if (MinAngle > -1)
                rv = rv && _a > MinAngle;
            }
          }
      }

      return rv;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
  #endregion

  #region Mechanical
  public class DuctFilter : ISelectionFilter
  {
    private const BuiltInCategory _bic = BuiltInCategory.OST_DuctCurves;
    private double MinAngle = -1;
    private double MaxAngle = -1;

    public DuctFilter(double maxAngle, double minAngle)
    {
      MaxAngle = maxAngle;
      MinAngle = minAngle;
    }
    public DuctFilter()
    {
    }


    public bool AllowElement(Element e)
    {
      // Checks category and slope only; a duct at exactly a bound is rejected because both
      // comparisons are strict.
      bool rv = e.Category != null && e.Category.Id.Value == (long)DuctFilter._bic;
      if (rv)
      {
        if (MinAngle > -1 || MaxAngle > -1)
          if (e is Duct _p)
          {
            if (MinAngle > -1 || MaxAngle > -1)
            {
              if (_p.Location is LocationCurve)
              {
                XYZ _s = (_p.Location as LocationCurve).Curve.GetEndPoint(0);
                XYZ _e = (_p.Location as LocationCurve).Curve.GetEndPoint(1);
                double _a = Support.RevitConstants.AngleBetween2Line(_s, _e);
                if (MaxAngle > -1)
                  rv = rv && _a < MaxAngle;
                if (MinAngle > -1)
                  rv = rv && _a > MinAngle;
              }
            }
          }
      }

      return rv;
    }
    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
  #endregion
  #endregion
  /// <summary>
  /// Wraps a native window handle so it can be passed wherever WinForms expects an IWin32Window,
  /// such as the owner argument of Form.ShowDialog; the handle is stored as given and is not
  /// checked.
  /// </summary>
  public class WindowWrapper : System.Windows.Forms.IWin32Window
  {
    public WindowWrapper(IntPtr handle)
    {
      _hwnd = handle;
    }

    public System.IntPtr Handle
    {
      get { return _hwnd; }
    }
    /// <summary>
    /// Set once in the constructor and never changed afterwards.
    /// </summary>
    private IntPtr _hwnd;
  }

  #endregion
}
