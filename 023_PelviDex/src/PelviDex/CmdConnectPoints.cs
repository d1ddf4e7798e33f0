/*
 * Revit command that turns surveyed point locations into model lines, pipe, conduit, walls, cable
 * tray, flex pipe or flex duct. Execute checks the license, opens one manual transaction and calls
 * ConPts. ConPts runs a chain of button dialogs (point source, element kind, join style, then
 * settings for that kind) and converts the chosen elements into LocationPointRev objects. It
 * passes those objects and choices to the static ProcessConnectPoints, which builds the point
 * sequence and creates the elements. A dismissed dialog returns true, so the command still
 * succeeds and commits an empty transaction; only a false result or an exception rolls back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Support;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using IF = SSONET.AplInterfaceFunctions;
using SD = System.Drawing;
using GP3 = DRADATOR;
using RMD = DRADATOR.ModelRev;

namespace PelviDex
{
  /// <summary>
  /// Manual transaction mode means Revit opens no transaction itself, so Execute must start and end
  /// its own.
  /// </summary>
  [Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
  public class CmdConnectPoints : IExternalCommand
  {
    /// <summary>
    /// Set by Execute so ConPts can reach the active UI document; it is null until Execute runs.
    /// </summary>
    private ExternalCommandData m_revit = null;
    /// <summary>
    /// Handed back through msg when ConPts returns false.
    /// </summary>
    private string m_errorMessage = " ";
    public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      // The license gate runs first, so without a license no transaction is opened and m_revit
      // stays unset.
      if (!RevitMainApp.ModuleSecurity.egh())
      {
        msg = "License could not be found.";
        return Result.Failed;
      }
      m_revit = cmdData;
      Result res = Result.Succeeded;

      // Every element created through ConPts lives in this one transaction, so a rollback removes
      // all of them together.
      using (var trans = IF.idTransaction(IF.getDoc(m_revit.Application.ActiveUIDocument)))
      {
        TransactionStatus transResult = trans.Start("Connect Points");
        try
        {
          if (false == ConPts())
          {
            msg = m_errorMessage;
            res = Result.Failed;
          }
          // Regeneration is requested even when ConPts returned false; the rollback below still
          // discards the changes.
          IF.setToBeRegened(IF.getDoc(m_revit.Application.ActiveUIDocument));
        }
        catch (Exception ex)
        {
          msg = ex.ToString();
          res = Result.Failed;
        }
        // Commit only on success; an exception or a false result from ConPts rolls back everything
        // created.
        if (res == Result.Succeeded)
          transResult = trans.Commit();
        else
          transResult = trans.RollBack();
      }
      return res;
    }

    /// <summary>
    /// Collects the user's choices and points, then delegates creation to ProcessConnectPoints.
    /// Each prompt's index follows the order of its items list, and a negative index means the
    /// dialog was dismissed, which ends the command with true and nothing created.
    /// </summary>
    private bool ConPts()
    {
      UIDocument curUIDoc = m_revit.Application.ActiveUIDocument;
      string dlgText = "Use all points in current view, use Filter wizard, or select specific points on screen?";
      string dlgTitle = "Point Selection";

      List<string> items = new List<string>();
      items.Add("Fence");
      items.Add("Filter");
      items.Add("All");

      // ret indexes items: 0 Fence (pick on screen), 1 Filter, 2 All.
      int ret = UserPrompt.CommandButtons(dlgText, dlgTitle, items);
      if (ret == -1)
        return true;

      List<Element> lstLocPts = new List<Element>();
      // Only the All branch fills this list; Fence and Filter leave it empty.
      List<Element> lstPipesConduit = new List<Element>();
      if (ret == 1)        //user selected filter wizard
      {
        List<object> tmp = RevitConstants.GetPointsFromFilter(IF.getDoc(curUIDoc));
        if (tmp == null)
          return true;

        // Each filter result is cast to LocationPointRev and its BlockId_ is resolved back to the
        // element.
        foreach (RMD.LocationPointRev locpt in tmp)
        {
          IF.addElementToList(lstLocPts, RevitConstants.GetElement(locpt.BlockId_, IF.getDoc(curUIDoc)));
        }
      }
      else if (ret == 0)           //user selected elements
      {
        ISelectionFilter selPtsFilter = IF.getVALRELIOSelectionFilter(IF.getDoc(curUIDoc), false);
        using (IEnumerator<Reference> iter = IF.getSelection(curUIDoc.Selection, ObjectType.Element,
          selPtsFilter, "Please pick some points to tag. ESC for Cancel.").GetEnumerator())
        {
          while (iter.MoveNext())
          {
            Reference iter1 = iter.Current;
            if (iter1 != null)
            {
              // References that resolve to no element are dropped.
              if (RevitConstants.GetElement(iter1, IF.getDoc(curUIDoc)) != null)
                IF.addElementToList(lstLocPts, RevitConstants.GetElement(iter1, IF.getDoc(curUIDoc)));
            }
          }
        }
      }
      else if (ret == 2)   //user selected all points
      {
        lstLocPts = RMD.LocationPointRev.GetBlocks(IF.getDoc(curUIDoc), true, true);
        lstPipesConduit = RevitConstants.PipesAndConduits(IF.getDoc(curUIDoc), true);
      }
      else if (ret == -1)       //nothing found
      {
        return true;
      }

      // The command stops only when both lists are empty; in Fence and Filter mode that is the
      // same as finding no points.
      if (lstLocPts.Count == 0)
      {
        if (lstPipesConduit.Count == 0)
        {
          IF.MessageBox("No Point locations found.");
          return true;
        }
      }

      string dlgText1 = "Connect using what items?";
      string dlgTitle1 = "Connection Type";
      List<string> items1 = new List<string>();
      items1.Add("Model Lines");
      items1.Add("Pipe");
      items1.Add("Conduit");
      items1.Add("Walls");
      items1.Add("Cable Tray");
      items1.Add("FlexPipe");
      items1.Add("FlexDuct");

      // TagType follows items1: 0 model lines, 1 pipe, 2 conduit, 3 walls, 4 cable tray, 5 flex
      // pipe, 6 flex duct, matching the switch cases in ProcessConnectPoints.
      int TagType = UserPrompt.CommandButtons(dlgText1, dlgTitle1, items1);
      if (TagType < 0)
        return true;

      string dlgText2 = "Connect in Numerical order, or connect all points?";
      string dlgTitle2 = "Connection Style";
      List<string> items2 = new List<string>();
      items2.Add("Numerical");
      items2.Add("All");

      // JoinStyle 0 (Numerical) links points with consecutive ids; 1 (All) takes the unsorted
      // branch of ProcessConnectPoints.
      int JoinStyle = UserPrompt.CommandButtons(dlgText2, dlgTitle2, items2);
      if (JoinStyle < 0)
        return true;

      // Stays 0 for kinds other than pipe, flex pipe and flex duct; the creation calls receive it
      // as Jstyle == 0.
      int toptobottype = 0;       // 0 for top, 1 for bottom
      // Stays -1 for model lines, conduit, walls and cable tray, whose creation calls take no
      // size.
      double pSize = -1.0;
      if (TagType == 1 || TagType == 5 || TagType == 6)
      {
        string dlgText3 = "Did you shoot the Top or Bottom of the pipe?";
        string dlgTitle3 = "Top or Bottom";
        List<string> items3 = new List<string>();
        items3.Add("Top");
        items3.Add("Bottom");

        toptobottype = UserPrompt.CommandButtons(dlgText3, dlgTitle3, items3);
        if (toptobottype < 0)
          return true;
      }
      // Block locations are appended before pipes and conduits, and the All join style keeps that
      // order.
      List<RMD.LocationPointRev> lstRevPts = new List<RMD.LocationPointRev>();
      foreach (Element p in lstLocPts)
      {
        RMD.LocationPointRev locpt = new RMD.LocationPointRev();
        //there should only ever be one return, so just ignore it
        bool ret3 = locpt.CreateLocationPointFromBlk(p, IF.getDoc(curUIDoc), false);

        lstRevPts.Add(locpt);
      }
      foreach (Element p in lstPipesConduit)
      {
        RMD.LocationPointRev locpt = new RMD.LocationPointRev();
        //there should only ever be one return, so just ignore it
        bool ret3 = locpt.CreateLocationPointFromBlk(p, IF.getDoc(curUIDoc), false);

        lstRevPts.Add(locpt);
      }

      ElementId EID = IF.getNullElementId();
      Level lvl = null;
      // Wall height in feet (default 10, shown through FeetToString); for flex duct it becomes the
      // duct height, or -1 for round duct.
      double h = 10.0;
      // Base offset of walls from lvl; stays 0 unless a custom elevation is entered.
      double ho2 = 0.0;

      if (TagType == 1)
      {
        EID = RevitConstants.FirstPipeType(IF.getDoc(curUIDoc));
        pSize = RevitConstants.FirstPipeDiameter(IF.getDoc(curUIDoc));
      }
      else if (TagType == 2)
      {
        EID = RevitConstants.FirstConduitType(IF.getDoc(curUIDoc));
      }
      else if (TagType == 3)
      {
        EID = RevitConstants.FirstWallType(IF.getDoc(curUIDoc));
        // Walls are placed on the lowest level, and a custom elevation is stored as an offset from
        // it.
        lvl = RevitConstants.LowestLevel(IF.getDoc(curUIDoc));
        string dlgText4 = "What elevation should the walls be created at, specify custom elevation, or set elevations to selected Levels elevation?";
        string dlgTitle4 = "Elevation - bottom of Wall";
        List<string> items4 = new List<string>();
        items4.Add("Custom");
        items4.Add("Level Elevation");
        // 0 (Custom) asks for an elevation; 1 (Level Elevation) or a dismissed dialog leaves ho2
        // at 0.
        int upordown = UserPrompt.CommandButtons(dlgText4, dlgTitle4, items4);
        if (upordown == 0)
        {
          Autodesk.Revit.DB.Transform convert = null;
          SiteTransform bc = null;
          // The selected node's Tag can be a Revit Transform or a SiteTransform, and whichever
          // cast matches decides how the typed elevation is mapped below; with no selection the
          // value is used as typed.
          LevelTreeForm te = new LevelTreeForm(IF.getDoc(curUIDoc));
          if (DialogResult.OK == te.ShowDialog())
          {
            System.Windows.Forms.TreeView tree = te.treeView1;
            if (tree.SelectedNode != null)
            {
              convert = tree.SelectedNode.Tag as Autodesk.Revit.DB.Transform;
              bc = tree.SelectedNode.Tag as SiteTransform;
            }
          }

          string defstring = UnitConversion.FeetToString(IF.getDoc(curUIDoc), IF.convertFromFootInt(lvl));
          double newelev;
          // Re-prompts while the text parses to 0 and is not itself a plain number, so an explicit
          // 0, 0' or 0" is accepted but unreadable text is asked for again.
          do
          {
            defstring = UserPrompt.CustomInput("Enter elevation value for walls (Relative Coordinates).", "Custom Elevation", defstring);
            newelev = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring);
          } while (newelev == 0.0 && !double.TryParse(defstring.Trim().TrimEnd('\'', '"'), out _));

          if (convert != null)
          {
            // Only the Z of (0,0,newelev) after the transform is kept.
            newelev = IF.convertFeettoInt(convert.OfPoint(new XYZ(0.0, 0.0, newelev)).Z);
          }
          else if (bc != null)
          {
            System.Windows.Media.Media3D.Matrix3D matr = bc.Matrix;
            // The SiteTransform matrix is inverted before use, so the point is mapped in the
            // opposite direction to that matrix.
            IF.invertMatrix(ref matr);
            System.Windows.Media.Media3D.Point3D point = IF.multiplyMatrixByPoint(new System.Windows.Media.Media3D.Point3D(0.0, 0.0, newelev), matr);
            newelev = IF.convertfromWindowMedia(ref point);
          }

          // Example, with both values in the same units: level at 100 and entered elevation 104
          // give ho2 = 4.
          ho2 = newelev - IF.convertFromFootInt(lvl);
        }
        string defstring2 = UnitConversion.FeetToString(IF.getDoc(curUIDoc), h);
        double temp;
        // A zero height is refused; negative values pass.
        do
        {
          defstring2 = UserPrompt.CustomInput("Enter height of walls.", "Wall Height", defstring2);
          temp = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring2);
        } while (temp == 0.0);
        h = temp;
      }
      else if (TagType == 5)
      {
        EID = RevitConstants.FirstFlexPipeType(IF.getDoc(curUIDoc));

        string defstring = "4\"";

        double temp;
        // Flex sizes must be positive; the prompt starts at 4 inches.
        do
        {
          defstring = UserPrompt.CustomInput("Enter diameter of FlexPipe to use.", "Size", defstring);
          temp = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring);
        } while (temp <= 0.0);
        pSize = temp;
      }
      else if (TagType == 6)
      {
        EID = RevitConstants.FirstFlexDuctType(IF.getDoc(curUIDoc));
        // If the first flex duct type is missing or not a FlexDuctType, the null-conditional
        // yields null, which is not Round, so the width and height prompts are used.
        if ((RevitConstants.GetElement(EID, IF.getDoc(curUIDoc)) as FlexDuctType)?.Shape == ConnectorProfileType.Round)
        {
          string defstring = "4\"";

          double temp;
          do
          {
            defstring = UserPrompt.CustomInput("Enter diameter of FlexPipe to use.", "Size", defstring);
            temp = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring);
          } while (temp <= 0.0);
          pSize = temp;
          // Round duct passes -1 as wHeight, with the diameter carried in pSize.
          h = -1.0;
        }
        else
        {
          string defstring = "4\"";

          double temp;
          do
          {
            defstring = UserPrompt.CustomInput("Enter width of FlexDuct to use.", "Width", defstring);
            temp = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring);
          } while (temp <= 0.0);
          pSize = temp;
          do
          {
            // The height prompt starts from the width text because defstring is reused.
            defstring = UserPrompt.CustomInput("Enter height of FlexDuct to use.", "Height", defstring);
            temp = UnitConversion.get_dimensionFootInches(IF.getDoc(curUIDoc), defstring);
          } while (temp <= 0.0);
          h = temp;
        }
      }

      // Walls and model lines skip this check; walls still receive whatever EID FirstWallType returned.
      if (TagType == 1 || TagType == 2 || TagType == 5 || TagType == 6)
      {
        // An id value of -1 is taken to mean that no type of the chosen kind exists in the
        // document.
        if (IF.getIntegerElementId(EID) == -1)
        {
          IF.MessageBox("Could not find any of the selected type to choose from.");
          return true;
        }
      }

      return ProcessConnectPoints(curUIDoc, JoinStyle, TagType, toptobottype, lstRevPts, lvl, EID, pSize, h, ho2);
    }

    /// <summary>
    /// Arguments arrive from ConPts as Cstyle = JoinStyle, Tstyle = TagType and Jstyle = the
    /// top/bottom choice. Points are turned into XYZ values by IF.convertPoint before elements are
    /// created. True is returned on every path, so a failure surfaces only as an exception.
    /// </summary>
    public static bool ProcessConnectPoints(UIDocument doc, int Cstyle, int Tstyle, int Jstyle, 
                                            List<RMD.LocationPointRev> LocPts, Level lvl, ElementId iType, 
                                            double Psize, double wHeight, double wOffset)
    {
      List<XYZ> Pts = new List<XYZ>();
      // For three points P0,P1,P2 the loops give P0,P2,P0,P1,P0,P1,P2,P0,P2,P1,P2. Each point
      // makes a return trip to every other point except i+1, because the next outer pass adds that
      // link by starting at point i+1.
      if (Cstyle == 1)          //special handling for unsorted pipe locations
      {
        int count = LocPts.Count;
        for (int i = 0; i < count; i++)
        {
          Pts.Add(IF.convertPoint(LocPts[i]));

          for (int j = 0; j < count; j++)
          {
            if (j != i && j != (i + 1))
            {
              Pts.Add(IF.convertPoint(LocPts[j]));
              Pts.Add(IF.convertPoint(LocPts[i]));
            }
          }
        }

        // Flex elements take the whole walk as a single element rather than one per pair.
        if (Tstyle == 5)
        {
          FlexPipe fp = RevitConstants.CreateFlexPipe(iType, Pts, IF.getDoc(doc), Jstyle == 0, Psize);
          return true;
        }
        else if (Tstyle == 6)
        {
          FlexDuct fd = RevitConstants.CreateFlexDuct(iType, Pts, IF.getDoc(doc), Jstyle == 0, Psize, wHeight);
          return true;
        }

        // Each neighbouring pair in Pts becomes one straight element, so the three-point example
        // yields ten segments.
        for (int i = 0; i < Pts.Count - 1; i++)
        {
          XYZ pt1 = Pts[i];
          XYZ pt2 = Pts[i + 1];

          switch (Tstyle)
          {
            case 0:       //model lines
              RevitConstants.CreateModelLine(pt1, pt2, IF.getDoc(doc));
              break;

            case 1:
              Pipe p = RevitConstants.CreatePipe(iType, pt1, pt2, IF.getDoc(doc), Jstyle == 0, Psize);
              break;

            case 2:
              Conduit pc = RevitConstants.CreateConduit(iType, pt1, pt2, IF.getDoc(doc));
              break;

            case 3:
              Wall w = RevitConstants.CreateWall(iType, lvl, pt1, pt2, wHeight, wOffset, IF.getDoc(doc));
              break;

            case 4:
              CableTray ct = RevitConstants.CreateCableTray(iType, pt1, pt2, IF.getDoc(doc));
              break;

            default:
              break;
          }
        }
      }
      else  //connect the numbered points only, but can still ignore decimal locations
      {
        // These three IF calls prepare LocPts before runs are found from the integer values of
        // their BlockId_.
        IF.sortVALRELIOLocations(LocPts, 1);
        IF.VALRELIOLocationsRemoveDecimals(LocPts);
        IF.VALRELIOLocationSetToInteger(LocPts);

        if (Tstyle == 5 || Tstyle == 6)
        {
          for (int i = 0; i < LocPts.Count; i++)
          {
            // A point joins the current run only when its id is one more than the previous id; the
            // first point of each run always starts it.
            if (Pts.Count == 0 || IF.getIntegerElementId(LocPts[i].BlockId_) == IF.getIntegerElementId(LocPts[i - 1].BlockId_) + 1)
            {
              Pts.Add(IF.convertPoint(LocPts[i]));
            }

            // A run closes at the last point or when the next id is not one higher, and a run of a
            // single point creates nothing. Ids 5,6,7,9,10 give one flex element through 5-6-7 and
            // one through 9-10.
            if (i == LocPts.Count - 1 || IF.getIntegerElementId(LocPts[i].BlockId_) != IF.getIntegerElementId(LocPts[i + 1].BlockId_) - 1)
            {
              if (Pts.Count > 1)
              {
                switch (Tstyle)
                {
                  case 5:
                    FlexPipe fp = RevitConstants.CreateFlexPipe(iType, Pts, IF.getDoc(doc), Jstyle == 0, Psize);
                    break;

                  case 6:
                    FlexDuct fd = RevitConstants.CreateFlexDuct(iType, Pts, IF.getDoc(doc), Jstyle == 0, Psize, wHeight);
                    break;
                }
              }

              Pts.Clear();
            }
          }
        }
        else
        {
          for (int i = 0; i < LocPts.Count - 1; i++)
          {
            // Segments are made only between neighbours whose ids differ by one; ids 5,6,7,9 give
            // 5-6 and 6-7, leaving 9 unconnected.
            if (IF.getIntegerElementId(LocPts[i].BlockId_) == IF.getIntegerElementId(LocPts[i + 1].BlockId_) - 1)
            {
              XYZ pt1 = IF.convertPoint(LocPts[i]);
              XYZ pt2 = IF.convertPoint(LocPts[i + 1]);
              switch (Tstyle)
              {
                case 0:       //model lines
                  RevitConstants.CreateModelLine(pt1, pt2, IF.getDoc(doc));
                  break;

                case 1:
                  Pipe p = RevitConstants.CreatePipe(iType, pt1, pt2, IF.getDoc(doc), Jstyle == 0, Psize);
                  break;

                case 2:
                  Conduit pc = RevitConstants.CreateConduit(iType, pt1, pt2, IF.getDoc(doc));
                  break;

                case 3:
                  Wall w = RevitConstants.CreateWall(iType, lvl, pt1, pt2, wHeight, wOffset, IF.getDoc(doc));
                  break;

                case 4:
                  CableTray ct = RevitConstants.CreateCableTray(iType, pt1, pt2, IF.getDoc(doc));
                  break;

                default:
                  break;
              }
            }
          }
        }
      }

      return true;
    }

  }
}
