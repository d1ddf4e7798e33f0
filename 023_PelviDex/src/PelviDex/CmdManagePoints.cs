/*
 * Opens a modal table of the document's building control points for review. ManangePts collects
 * the points and moves each into the active site coordinate system when there is one. It then
 * loads them into the dialog, builds one column per field from the distinct values found, adds
 * coordinate columns that match the document's length unit, and shows the dialog. Execute wraps
 * this in a transaction that is committed on success and rolled back if any exception escapes.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using DRADATOR.ModelRev;
using System.IO;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Support;

namespace PelviDex
{
	/// <summary>
	/// Shows revit coordinate point info in a table for review
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class CmdManagePoints : IExternalCommand
	{
		/// <summary>
		/// Set by Execute; ManangePts reads the application and the document through it.
		/// </summary>
		private ExternalCommandData m_revit = null;

		public Result Execute(ExternalCommandData cmdData, ref string msg,
		  ElementSet elems)
		{
            if (RevitMainApp.ModuleSecurity.egh() == false)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;

            Result rc = Result.Succeeded;
            // wrap everything in a transaction
            Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus status = trans.Start("Manage Points");
                try
                {
                    ManangePts();
                    rc = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    rc = Result.Failed;
                }

                if (rc == Result.Succeeded)
                {
                    TransactionStatus commitStatus = trans.Commit();
                }
                else
                {
                    // Any exception from collecting points or from the dialog discards all
                    // changes.
                    TransactionStatus rollbackStatus = trans.RollBack();
                }
            }
            finally
            {
                trans.Dispose();
                trans = null;
            }

            return rc;
		}

		private void ManangePts()
		{
			List<BuildingControlPoint> pts = BuildingPointCollector.GetBuildingControlPts(m_revit);
			// The dialog's point set is made from the same list that the loop below transforms,
			// before the table data is generated.
			PointTableContext dialog = new PointTableContext(PointSetFactory.Create(m_revit, pts));
			dialog.curApp = m_revit.Application;
			dialog.curDoc = m_revit.Application.ActiveUIDocument.Document;

			ProjectLocation projectLocation = m_revit.Application.ActiveUIDocument.Document.ActiveProjectLocation;
			if (projectLocation != null)
			{
				SiteTransform myProjPos = new SiteTransform(projectLocation);
				// Each point's Location is replaced in place by its position under the site
				// transform's matrix, so the table shows site coordinates; with no active location
				// the raw locations are kept.
				foreach (BuildingControlPoint controlPoint in pts)
				{
					XYZ pt = controlPoint.Location;
					// Point3D.Multiply applies the full affine matrix, rotation plus translation.
					Matrix3D matrix = myProjPos.Matrix;

					// transform the translated point
					Point3D myOutPoint = Point3D.Multiply(new Point3D(pt.X, pt.Y, pt.Z), matrix);
					controlPoint.Location = new XYZ(myOutPoint.X, myOutPoint.Y, myOutPoint.Z);
				}
				dialog.myProjPos = myProjPos;
				dialog.lbl_FileLocation.Text = "Coordinate System: " + projectLocation.Name;
			}

			// Runs after the transform loop, so the table holds the converted locations.
			dialog.GeneratDataTable(pts);

			// Each list gathers one entry per distinct value, in first-seen order, as the choices
			// for its column.
			List<string> types = new List<string>(); // PtType
			List<string> levels = new List<string>(); // Level / Height Above
			List<string> phases = new List<string>(); // Phases (Not BIM360)
			List<string> ptNums = new List<string>(); // PtNo
			List<string> descs = new List<string>(); // PtDesc
			List<string> famTypes = new List<string>(); // To ensure the point is placed correctly
			List<string> prefixes = new List<string>(); // Prefix (May go away)
			List<string> roles = new List<string>();

			// Reads the dialog's own items rather than pts, so the choices match what the table
			// holds.
			using (var points = dialog.dataItems.GetEnumerator())
			{
				while (points.MoveNext())
				{
					BuildingControlPoint pt = (BuildingControlPoint)points.Current;
					if (!types.Contains(pt.Type)) { types.Add(pt.Type); }
					if (!prefixes.Contains(pt.PointPrefix.ToString())) { prefixes.Add(pt.PointPrefix.ToString()); }
					if (!ptNums.Contains(pt.PointNumber.ToString())) { ptNums.Add(pt.PointNumber.ToString()); }
					if (!descs.Contains(pt.PointDesc)) { descs.Add(pt.PointDesc); }
					if (!famTypes.Contains(pt.FamilyType)) { famTypes.Add(pt.FamilyType); }
					if (!phases.Contains(pt.Phase)) { phases.Add(pt.Phase); }
					if (!levels.Contains(pt.Level)) { levels.Add(pt.Level); }
					if (!roles.Contains(pt.Role)) { roles.Add(pt.Role); }
				}
			}

			ScheduleColumn column;
			// The prefix column appears only when the points carry more than one distinct prefix;
			// a single shared prefix is left out.
			if (prefixes.Count > 1)
			{
				column = ScheduleColumn.Create("PointPrefix", prefixes);
				dialog.columns.Add(column);
			}
			column = ScheduleColumn.Create("PointNumber", ptNums);
			column.Format = ScheduleColumn.ColumnFormat.Integer;
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("PointDesc", descs);
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("Type", types);
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("FamilyType", famTypes);
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("Role", roles);
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("Phase", phases);
			dialog.columns.Add(column);
			column = ScheduleColumn.Create("Level", levels);
			dialog.columns.Add(column);

			// The length unit in the project's display settings decides which set of coordinate
			// columns is added.
			ForgeTypeId myUnitType = m_revit.Application.ActiveUIDocument.Document.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();

			// Feet-based units get Easting, Northing and Elevation, and metric units get the
			// M-suffixed columns. Any other length unit, such as decimal inches, gets no
			// coordinate columns.
			if ((myUnitType == UnitTypeId.Feet) || (myUnitType == UnitTypeId.UsSurveyFeet) || (myUnitType == UnitTypeId.FeetFractionalInches))
			{
				column = ScheduleColumn.Create("Easting", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
				column = ScheduleColumn.Create("Northing", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
				column = ScheduleColumn.Create("Elevation", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
			}
			if ((myUnitType == UnitTypeId.Millimeters) || (myUnitType == UnitTypeId.Centimeters) || (myUnitType == UnitTypeId.Meters) || (myUnitType == UnitTypeId.MetersCentimeters))
			{
				column = ScheduleColumn.Create("EastingM", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
				column = ScheduleColumn.Create("NorthingM", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
				column = ScheduleColumn.Create("ElevationM", new List<string>());
				column.Format = ScheduleColumn.ColumnFormat.Number;
				dialog.columns.Add(column);
			}

			// Runs only once every column is in place.
			dialog.ProcessCmbList();

			// Revit's main window is used as the owner of the modal dialog.
			System.Windows.Forms.IWin32Window descr = System.Windows.Forms.Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

			dialog.ShowDialog(descr);
		}
	}
}
