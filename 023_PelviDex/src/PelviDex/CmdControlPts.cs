/*
 * Adds control-point family instances to the active Revit document, placed by picking, by typed
 * coordinates, or at grid-line intersections. Execute checks the license, opens a transaction
 * group and calls SetBldgPts, turning any exception into a failed result. SetBldgPts gathers
 * existing point locations and description values, then shows the ApplyFoldersConfig form. Inside
 * one transaction it runs one placement mode per form result, showing the form again after each
 * round until a non-placement result comes back. Locations that already hold a point are skipped,
 * and the chosen workplane transform and unit choice carry over between rounds. At the end it
 * saves the search key, the folder list and the next point number, then commits.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Support;

namespace PelviDex
{
  /// <summary>
  /// Manual transaction mode leaves opening transactions to the command; Execute opens a group and
  /// SetBldgPts opens a transaction inside it.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]

  public class CmdControlPts : IExternalCommand
  {
    //private
    #region variables

    private ExternalCommandData m_revit;
    /// <summary>
    /// Text returned to Revit as the failure message when SetBldgPts returns false.
    /// </summary>
    private string m_errorMessage = " ";

    #endregion variables

    #region ctor

    public CmdControlPts()
    {
    }

    #endregion ctor
    ///------------------------------------
    #region Properties

    #endregion

    ///------------------------------------
    #region Methods

    ///======================================
    public Result Execute(
      ExternalCommandData cmdData,
      ref string msg,
      ElementSet elems)
    {
      //document and transaction set up

      //license checker
      if (!RevitMainApp.ModuleSecurity.CheckLicense())
      {
        // Without a license the command stops before it reads or changes the document.
        msg = "License could not be found.";
        return Result.Failed;
      }

      Result rc = Result.Succeeded;
      // m_revit is kept on the instance because SetBldgPts reads the application and active
      // document from it rather than taking parameters.
      m_revit = cmdData as ExternalCommandData;
      UIApplication uiApp = m_revit.Application;
      UIDocument uiDoc = uiApp.ActiveUIDocument;
      Document doc = uiDoc.Document;
      // The group is started before SetBldgPts runs, so the transaction it opens falls inside the
      // group.
      TransactionGroup gr0 = TransactionFactory.CreateGroup(doc);

      try
      {
        TransactionStatus gs0 = Holder399.Start(gr0, "");
        try
        {
          // An exception from SetBldgPts is caught here, so the group below is still assimilated
          // and the failure is reported through msg.
          if (!this.SetBldgPts())
          {
            msg = m_errorMessage;
            rc = Result.Failed;
          }
        }
        catch (Exception ex)
        {
          msg = ex.Message;
          rc = Result.Failed;
        }

        // Runs whether SetBldgPts succeeded or failed; only an exception from starting the group
        // skips it.
        Holder292.Assimilate(gr0);      //this commits the operation
      }
      finally
      {
        // Disposal runs on every path, including when Start or Assimilate throws.
        if (null != gr0)
        {
          {
            gr0.Dispose();
          }
        }
      }
      return rc;
    }

    ///-------------------------------------
    ///<summary>
    ///Add Control pts to help coorinate to other models.
    ///</summary>
    public bool SetBldgPts()
    {
      // Holds the custom grid elevation while it is parsed, converted to feet and transformed.
      double wrkElev = 0;  //keep track of the selected workelevation of host model.

      Document doc = m_revit.Application.ActiveUIDocument.Document;
      // conversion carries the point number: first the stored value, then each new point's number
      // plus one; if nothing was stored it stays 1.
      double conversion = 1;
      ProjectParameterWriter mnr = new ProjectParameterWriter(doc);
      string selectedLevel = string.Empty;

      // Both lists feed bldgListAll, so no new point is created at a location that already holds
      // one.
      List<Element> rdls = DRADATOR.ModelRev.LocationPointRev.GetBlocks(doc, true, true);

      //building control pts are cached here.
      List<Element> brs = Holder150.CollectControlPoints(doc, true);

      // Every existing and newly placed location goes here; IndexOf returning -1 is the only test
      // for a free spot.
      List<XYZ> bldgListAll = new List<XYZ>();

      //list of the folder options make list
      List<string> fnames = new List<string>();

      //add host control pts
      foreach (Element e in rdls)
      {
        bldgListAll.Add(RevitConstants.ToXyz(e.Location));
      }
      //add bldg control pts
      foreach (Element e in brs)
      {
        //get xyz, add to list
        bldgListAll.Add(RevitConstants.ToXyz(e.Location));

        //get the existing folder names to make the selection list
        string folder = RevitConstants.GetParameterString(RevitConstants.LookupParameter("pointdescription", Holder191.GetParameters(e)));
        //make sure we don't re-add what is already there
        if (!fnames.Contains(folder))
        {
          // Duplicates are skipped, so each description value appears once in the sorted list the
          // form shows.
          fnames.Add(folder);
        }
      }
      fnames.Sort();

      Dictionary<string, int> ow1 = mnr.GetIntValues();
      // Only a stored value under CurrentLevelKey replaces the defaults; for example, a stored 12
      // gives conversion 12 and selectedLevel "12".
      if (Holder093.Count(ow1) > 0 && Holder078.ContainsKey(ow1, ProjectParameterWriter.CurrentLevelKey))
      {
        int value = 0;
        value = Holder176.GetValue(ow1, ProjectParameterWriter.CurrentLevelKey);
        conversion = value;
        selectedLevel = value.ToString();
      }

      if (Holder414.IsNullOrEmpty(selectedLevel))
      {
        // With no stored value the form starts at "1", matching the default of 1 in conversion.
        selectedLevel = "1";
      }

      // The same form object is shown again after every round below, so the point type and next
      // number it holds carry between rounds.
      ApplyFoldersConfig af = new ApplyFoldersConfig(doc, selectedLevel);
      af.ApplyFolders = 1;
      af.ExistingFolderNames = fnames;
      af.NewFolderName = "1";
      af.SelectedFolderName = "1";
      af.SearchKey = ProjectSettingsReader.Read(Properties.Settings.Default);
      af.ControlPointConfig = mnr;

      //open the form to find the location
      DialogResult dr = Holder272.ShowDialog(af);

      //Cancel was clicked
      if (dr == DialogResult.Cancel)
      {
        // Cancel on the first display returns before any transaction is opened, so nothing is
        // written, not even the settings.
        return true;
      }

      Transform dirT = null;
      SiteTransform setTransform = null;
      // -1 means no unit has been chosen yet; once picked, the index (0 for decimal feet through 6
      // for US survey feet, in list order) serves both the coordinate prompt and the
      // custom-elevation prompt for the rest of the run.
      int qqUnits = -1;
      // One transaction covers every round; any first result other than Cancel or the four
      // placement results skips the loop but still saves the settings and commits.
      Transaction gr0 = new Transaction(m_revit.Application.ActiveUIDocument.Document);

      try
      {
        TransactionStatus gs0 = gr0.Start("Add Control Points");

        // Yes picks one point, OK takes typed coordinates, Retry picks repeatedly until ESC, and
        // Ignore places points at grid intersections.
        while (dr == DialogResult.Yes || dr == DialogResult.OK || dr == DialogResult.Retry || dr == DialogResult.Ignore)
        {
          //the control pt to place
          var bcp = af.ControlPointType;

          // The type's description is normalized before any point in this round is created with
          // it.
          ControlPointPlacer.Apply(bcp, RevitConstants.NormalizeDescription(bcp.PointDesc));

          // The origin serves as the "nothing chosen" value: a location still equal to it after
          // the prompts places no point, so a point entered at exactly 0,0,0 is not created.
          XYZ selectedLoc = Holder306.GetOrigin();
          bool esc1 = false;

          if (dr == DialogResult.Yes || dr == DialogResult.OK)
          {
            if (dr == DialogResult.Yes)
            {
              string question = "Use Workplane based snapping, or Element based?";
              string title = "Snap Style";
              List<string> l1 = new List<string>();
              l1.Add("Workplane");
              l1.Add("Element");
              // -1 means the option dialog was dismissed; otherwise 0 or 1 selects workplane or
              // element snapping in PickPoint.
              int TaskDialogResult = UserPrompt.ShowOptions(question, title, l1);
              if (TaskDialogResult == -1)
              {
                esc1 = true;
              }
              else
              {
                RevitConstants.PickPoint(m_revit.Application, TaskDialogResult, "Select a location to place Control Point:", out selectedLoc, out esc1);
              }
            }

            else if (dr == DialogResult.OK)
            {
              string qks = "";
              // The loop ends when qks becomes null; an entry with other than three
              // comma-separated parts leaves qks holding the text, so the prompt reappears
              // prefilled with it, e.g. "10,20".
              while (qks != null)
              {
                // The workplane is asked for only while neither transform is set; once chosen it
                // stays for later rounds and is also applied to points picked with Yes.
                if (dirT == null && setTransform == null)
                {
                  //show the select workplane form
                  LevelTreeForm awp = new LevelTreeForm(doc, false);
                  //show the select workplane
                  if (Holder272.ShowDialog(awp) == DialogResult.OK)
                  {
                    //get the selected node
                    TreeView twp = awp.TV_WorkPlanes;
                    if (TreeNodeTagReader.GetSelectedNode(twp) != null)
                    {
                      // The node tag is cast to both types; whichever type it holds becomes
                      // non-null, and if it holds neither, the form is shown again in a later
                      // round.
                      dirT = Holder232.GetTag(TreeNodeTagReader.GetSelectedNode(twp)) as Transform;
                      setTransform = Holder232.GetTag(TreeNodeTagReader.GetSelectedNode(twp)) as SiteTransform;
                    }
                  }
                  else
                  {
                    // Cancelling the workplane form ends entry, though the unit question below is
                    // still asked if no unit has been chosen yet.
                    qks = null;
                  }
                }

                if (qqUnits == -1)
                {
                  string question = "Entered values will be in what unit of measure?";
                  string title = "Unit value";
                  List<string> l1 = new List<string>();
                  l1.Add("Decimal Feet");
                  l1.Add("Decimal Inches");
                  l1.Add("Decimal Yards");
                  l1.Add("Meters");
                  l1.Add("Milimeters");
                  l1.Add("Centimeters");
                  l1.Add("US Survey Ft");
                  qqUnits = UserPrompt.ShowOptions(question, title, l1);

                  if (qqUnits == -1)
                  {
                    qks = null;
                  }
                }

                if (qks != null)
                {
                  qks = UserPrompt.ShowInput("Enter Control point location in X,Y,Z (ENH) format:", "Place Control Point", qks);

                  if (!Holder414.IsNullOrEmpty(qks))
                  {
                    string[] ptTxt = Holder386.Split(qks, ",");
                    if (ptTxt.Length == 3)
                    {
                      try
                      {
                        // Each part is parsed with the culture from ComparisonOptions and
                        // converted from the chosen unit to feet; a parse failure ends entry with
                        // selectedLoc still at the origin, so nothing is placed.
                        selectedLoc = new XYZ(RevitConstants.ConvertToFeet(qqUnits, DoubleParser.Parse(ptTxt[0], ComparisonOptions.GetCulture())), RevitConstants.ConvertToFeet(qqUnits, DoubleParser.Parse(ptTxt[1], ComparisonOptions.GetCulture())), RevitConstants.ConvertToFeet(qqUnits, DoubleParser.Parse(ptTxt[2], ComparisonOptions.GetCulture())));
                        qks = null;
                      }
                      catch { qks = null; }
                    }
                  }
                  else
                  {
                    qks = null;
                  }
                }
              }
            }

            //only continue when a location was set
            if (RevitConstants.Compare(Holder306.GetOrigin(), selectedLoc) != 0)
            {
              //if the picked point is on a 2d plane
              if (dirT != null) { selectedLoc = dirT.OfPoint(selectedLoc); }

              //if the selected xyz uses a site transform
              else if (setTransform != null)
              {
                // The site matrix is normalized before use, then the point is transformed as a
                // Media3D point and copied back into an XYZ.
                Matrix3D mtx = setTransform.Matrix;
                MatrixNormalizer.Normalize(ref mtx);
                Point3D itemP = SingletonHolder67.Transform(new Point3D(selectedLoc.X, selectedLoc.Y, selectedLoc.Z), mtx);
                selectedLoc = new XYZ(Point3DXReader.GetX(ref itemP), Holder257.GetY(ref itemP), Holder183.GetZ(ref itemP));
              }

              bcp.Location = selectedLoc;
              // The location is read back from bcp, and that value is what gets tested and placed.
              XYZ loc = bcp.Location;

              // A location already in bldgListAll is skipped without any message.
              if (RevitConstants.IndexOf(loc, bldgListAll) == -1)
              {
                // The new number is the value read from bcp plus one; it is shown as the form's
                // next number and kept in conversion for saving, even when the family symbol is
                // not found.
                conversion = ControlPointElevationReader.Read(bcp);
                conversion = conversion + 1;
                af.NextPointNumber = conversion.ToString();
                // Points are instances of the type named "Control Pt"; without that type this
                // round creates nothing.
                FamilySymbol fsyw1 = RevitConstants.FindSymbol(RevitConstants.GetFamilySymbols(doc), "Control Pt");
                if (null != fsyw1)
                {
                  FamilyInstance fi = RevitConstants.CreateAdaptiveInstance(loc, fsyw1, doc, ControlPointLevelReader.GetLevel(bcp), bcp.PointDesc, ControlPointNumberReader.GetNumber(bcp), "");
                  RevitConstants.FinishUpdate(doc);
                  // Recording the location blocks a second point at the same spot later in this
                  // run.
                  bldgListAll.Add(loc);
                }
              }
            }
          }
          else if (dr == DialogResult.Retry)
          {
            string question = "Use Workplane based snapping, or Element based?";
            string title = "Snap Style";
            List<string> l1 = new List<string>();
            l1.Add("Workplane");
            l1.Add("Element");
            // Dismissing the snap question sets esc1, so the pick loop below never runs.
            int TaskDialogResult = UserPrompt.ShowOptions(question, title, l1);

            if (TaskDialogResult == -1)
            {
              esc1 = true;
            }

            // Each pick places a point until the user presses ESC; unlike Yes and OK, no workplane
            // or site transform is applied to these locations.
            while (false == esc1)
            {
              RevitConstants.PickPoint(m_revit.Application, TaskDialogResult, "Select a location to place Control Point(ESC to finish):", out selectedLoc, out esc1);
              if (!esc1)
              {
                bcp.Location = selectedLoc;
                XYZ loc = bcp.Location;

                if (RevitConstants.IndexOf(loc, bldgListAll) == -1)
                {
                  conversion = ControlPointElevationReader.Read(bcp);
                  conversion = conversion + 1;
                  af.NextPointNumber = conversion.ToString();
                  FamilySymbol fsyw2 = RevitConstants.FindSymbol(RevitConstants.GetFamilySymbols(doc), "Control Pt");
                  if (null != fsyw2)
                  {
                    // This overload takes bcp itself instead of its separate level, description
                    // and number.
                    FamilyInstance fi = RevitConstants.CreateAdaptiveInstance(loc, fsyw2, doc, bcp);
                    RevitConstants.FinishUpdate(doc);
                    // The incremented number is written back to bcp after each placement.
                    ControlPointSequenceWriter.Write(bcp, conversion);
                    bldgListAll.Add(loc);
                  }
                }
              }
            }
          }
          else if (dr == DialogResult.Ignore)
          {
            ///==============================
            ///Grid extractor
            string question = "Append Grid Line names to the description?";
            string title = "Grid Description";
            List<string> l1 = new List<string>();
            l1.Add("Yes");
            l1.Add("No");
            // Index 0 (Yes) appends the grid names to each description; 1 or a dismissed dialog
            // (-1) appends nothing.
            int gridDesc = UserPrompt.ShowOptions(question, title, l1);

            string question2 = "Use Grid elevations(commonly 0), specify custom elevation, or set elevations to a specific Levels elevation?";
            string title2 = "Elevation";
            List<string> l2 = new List<string>();
            l2.Add("Grid");
            l2.Add("Custom");
            l2.Add("Choose Level");
            // 0 or a dismissed dialog keeps each intersection's own Z, 1 asks for a custom value,
            // and 2 takes a level's elevation.
            int gridElevation = UserPrompt.ShowOptions(question2, title2, l2);

            // -999999 marks "no override"; any other value replaces the Z of every grid point.
            double overrideElev = -999999;

            // sUqX becomes null when the workplane or unit choice is cancelled, which skips the
            // elevation prompt.
            string sUqX = "";

            if (gridElevation == 1)
            {
              if (dirT == null && setTransform == null)
              {
                //show the select workplane form
                LevelTreeForm awp = new LevelTreeForm(doc, false);
                //show the select workplane
                if (Holder272.ShowDialog(awp) == DialogResult.OK)
                {
                  //get the selected node
                  TreeView twp = awp.TV_WorkPlanes;
                  if (TreeNodeTagReader.GetSelectedNode(twp) != null)
                  {
                    dirT = Holder232.GetTag(TreeNodeTagReader.GetSelectedNode(twp)) as Transform;
                    setTransform = Holder232.GetTag(TreeNodeTagReader.GetSelectedNode(twp)) as SiteTransform;
                  }
                }
                else
                {
                  sUqX = null;
                }
              }

              if (qqUnits == -1)
              {
                string question3 = "Elevation value will be in what unit of measure?";
                string title3 = "Unit value";
                List<string> l3 = new List<string>();
                l3.Add("Decimal Feet");
                l3.Add("Decimal Inches");
                l3.Add("Decimal Yards");
                l3.Add("Meters");
                l3.Add("Milimeters");
                l3.Add("Centimeters");
                l3.Add("US Survey Ft");
                qqUnits = UserPrompt.ShowOptions(question3, title3, l3);

                if (qqUnits == -1)
                {
                  sUqX = null;
                }
              }

              if (sUqX != null)
              {
                bool success = false;
                do
                {
                  sUqX = UserPrompt.ShowInput("Enter elevation value for grid points.", "Custom Elevation", "");
                  // This repeats until the text parses; a cancelled or empty entry ends it without
                  // a custom elevation.
                  if (Holder414.IsNullOrEmpty(sUqX)) break;
                  // double.TryParse here uses the current culture, unlike the coordinate entry.
                  success = double.TryParse(sUqX, out wrkElev);
                }
                while (!success);

                //update wrkElev based on the selected Length unit
                wrkElev = RevitConstants.ConvertToFeet(qqUnits, wrkElev);

                // Only the Z of the transformed point (0,0,elevation) is kept, so the transform
                // decides the final height.
                if (null != dirT)
                {
                  // update wrkElev based on wrkplane solution
                  wrkElev = dirT.OfPoint(new XYZ(0, 0, wrkElev)).Z;
                }
                else if (null != setTransform)
                {
                  // update wrkElev based on the site transform solution
                  Matrix3D mtx = setTransform.Matrix;
                  MatrixNormalizer.Normalize(ref mtx);
                  Point3D itemP = SingletonHolder67.Transform(new Point3D(0, 0, wrkElev), mtx);
                  wrkElev = Holder183.GetZ(ref itemP);
                }

                //override default value
                if (success) overrideElev = wrkElev;
              }
            }
            else if (gridElevation == 2)
            {
              //this will prompt to pick a level
              List<double> aElevations = Holder220.CreateDoubleList();
              List<string> aLevels = new List<string>();

              // Every Level in the document is listed with its elevation formatted as "00.#";
              // aElevations keeps the raw values in the same order.
              foreach (Level lvl in Holder134.ToElements(Holder060.OfClass(Holder426.Filter(ElementCollectorFactory.Create(doc)), Holder331.TypeFromHandle(typeof(Level).TypeHandle))))
              {
                double elev = lvl.Elevation;
                aLevels.Add(lvl.Name + " (" + NumberFormatter.Format(ref elev, "00.#") + "FT)");
                Holder122.Add(aElevations, lvl.Elevation);
              }

              ListSelectionOptions box = new ListSelectionOptions();
              box.Text = "Select Level:";
              box.VisibleItemCount = 20;
              box.ItemList.AddRange(aLevels);

              // The selection dialog is owned by the Revit main window.
              IWin32Window hWin = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

              DialogResult dialogResult = box.ShowDialog(hWin);
              // Closing without a selection commits and returns at once, skipping the settings and
              // next-number saving at the end; points placed in earlier rounds stay committed.
              if (box.SelectedItems.Count == 0)
              {
                TransactionStatus status = gr0.Commit();

                return true;
              }

              // The level is found by matching its label text, so with two equal labels the first
              // level's elevation is used; the elevation is applied without a workplane transform
              // or unit prompt.
              int index = aLevels.IndexOf(box.SelectedItems[0]);
              overrideElev = DoubleListItemReader.Get(aElevations, index);
            }

            List<Grid> grds = Holder401.CreateGridList();
            List<XYZ> gridPoints = new List<XYZ>();

            List<string> cpg = new List<string>();

            ISelectionFilter selFilter = Holder303.CreateGridFilter();

            // A reference that throws while being resolved is skipped; cancelling this multi-pick
            // makes Revit throw out of SetBldgPts, so the transaction is disposed uncommitted and
            // Execute reports the message as a failure.
            foreach (Reference r2 in m_revit.Application.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, selFilter, "Please select Grid Lines. ESC for Cancel."))
            {
              try
              {
                Holder033.Add(grds, RevitConstants.GetElement(r2, doc) as Grid);
              }
              catch { }
            }

            ///==============================================
            ///find intersections in grid lines, skipping any duplicate intersections
            ///between grids since those points already exist

            for (int pt = 0; pt < Holder328.Count(grds) - 1; pt++)
            {
              // Each unordered pair of grids is tested once, pt against every later pt2; a grid
              // without a curve is skipped.
              string gridName = Holder229.GetAt(grds, pt).Name;
              Curve crvA = CurveReader.GetCurve(Holder229.GetAt(grds, pt));

              if (crvA is not null)
              {
                // checkX0 only receives TryParse output; what matters is whether the first grid's
                // name is numeric.
                double checkX0 = 0;

                for (int pt2 = pt + 1; pt2 < Holder328.Count(grds); pt2++)
                {
                  try
                  {
                    string gridName2 = Holder229.GetAt(grds, pt2).Name;
                    Curve crvB = CurveReader.GetCurve(Holder229.GetAt(grds, pt2));

                    IntersectionResultArray ira = IntersectionResultArrayFactory.Create();
                    // Intersection points come back in ira; a pair that throws while being
                    // intersected is skipped by the catch below.
                    SetComparisonResult src = CurveComparer.Intersect(crvA, crvB, ref ira);

                    List<IntersectionResult> iraL = SingletonHolder64.ToList(ira);
                    Func<IntersectionResult, XYZ> u = ir => ir.XYZPoint;

                    if (src == SetComparisonResult.Disjoint || src == SetComparisonResult.Overlap)
                    {
                      foreach (XYZ p3 in iraL.Select(u))
                      {
                        // A point shared by several pairs, such as where three grids meet, is kept
                        // once with the name of the first pair found.
                        if (RevitConstants.IndexOf(p3, gridPoints) == -1)
                        {
                          gridPoints.Add(p3);

                          // cpg is filled only when names are wanted, and then gets exactly one
                          // entry per added point, keeping it index-aligned with gridPoints for
                          // the placement loop.
                          if (gridDesc == 0)
                          {
                            if (!Holder414.IsNullOrEmpty(gridName))
                            {
                              // A non-numeric first name leads, otherwise the second leads: grids
                              // "A" and "3" give "A-3", and grids "3" and "A" also give "A-3".
                              if (!double.TryParse(gridName, out checkX0))
                              {
                                cpg.Add(gridName + "-" + gridName2);
                              }
                              else
                              {
                                cpg.Add(gridName2 + "-" + gridName);
                              }
                            }
                            else
                            {
                              // With an unnamed first grid, only the second name or an empty
                              // string is added, so the entry count still matches the points.
                              if (!Holder414.IsNullOrEmpty(gridName2))
                              {
                                cpg.Add(gridName2);
                              }
                              else
                              {
                                cpg.Add("");
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                  catch { }
                }
              }
            }

            FamilySymbol fsyw = RevitConstants.FindSymbol(RevitConstants.GetFamilySymbols(doc), "Control Pt");
            if (null != fsyw)
            {
              for (int pt = 0; pt < gridPoints.Count; pt++)
              {
                // The override is applied before the duplicate check, so the check uses the final
                // location.
                if (overrideElev != -999999)
                {
                  Holder352.SetAt(gridPoints, pt, new XYZ(gridPoints[pt].X, gridPoints[pt].Y, overrideElev));
                }

                if (RevitConstants.IndexOf(gridPoints[pt], bldgListAll) == -1)
                {
                  // The description is the type's description followed directly by the grid names,
                  // with no separator.
                  FamilyInstance fi = RevitConstants.CreateAdaptiveInstance(gridPoints[pt], fsyw, doc, ControlPointLevelReader.GetLevel(bcp), bcp.PointDesc + (gridDesc == 0 ? cpg[pt] : ""), ControlPointNumberReader.GetNumber(bcp), Holder278.Read(bcp));
                  bldgListAll.Add(gridPoints[pt]);
                  // The number on bcp is raised by one after each placed point.
                  ControlPointSequenceWriter.Write(bcp, ControlPointElevationReader.Read(bcp) + 1);
                }
              }

              // The document is updated once after all grid points, not once per point.
              RevitConstants.FinishUpdate(doc);
              // Unlike the single-point paths, the value read back here is used without adding
              // one.
              double nextNumber = ControlPointElevationReader.Read(bcp);
              af.NextPointNumber = nextNumber.ToString();
              conversion = nextNumber;
            }
          }

          // The form's result decides the next round; any result outside the four placement ones
          // ends the loop.
          dr = Holder272.ShowDialog(af);
        }

        // The search key is saved to the user settings whether or not any point was placed.
        Holder008.Save(Properties.Settings.Default, af.SearchKey);
        Properties.Settings.Default.Save();

        //lets store the last use folder
        if (!Holder414.IsNullOrEmpty(af.SearchKey))
        {
          // A non-empty key not yet in the folder list is added, and the whole list is written
          // back under ControlPointsKey.
          if (!mnr.ControlPointFolders.Contains(af.SearchKey))
          {
            mnr.ControlPointFolders.Add(af.SearchKey);
            Holder204.SetList(mnr.ListValues, ProjectParameterWriter.ControlPointsKey, mnr.ControlPointFolders);
          }
        }
        // The next point number is stored as the start for the next run; a run that places no
        // point keeps the start it read.
        Holder269.SetValue(mnr.IntValues, ProjectParameterWriter.CurrentLevelKey, Holder106.ToInt(conversion));
        mnr.Save();//save properties

        // Reached only after the loop ends normally; an exception before here leaves the
        // transaction uncommitted when it is disposed.
        TransactionStatus gs1 = gr0.Commit();
      }
      finally
      {
        // Disposal runs on every exit, including the early return after an empty level selection,
        // where the transaction has already been committed.
        if (null != gr0)
        {
          {
            gr0.Dispose();
          }
        }
      }
      return true;
    }

    #endregion methods
  }
}
