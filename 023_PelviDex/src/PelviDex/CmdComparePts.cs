/*
 * Runs a Revit command that gathers the building control points in the active document and, if any
 * exist, opens a modal comparison dialog wired to a BIM 360 connection. Execute passes the license
 * gate, stores the command data in m_revit, and opens one transaction around ComparePts. Anything
 * the dialog changes in the model is committed when it closes normally and rolled back if an
 * exception escapes.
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
using JalreTec;
using System.Windows.Media.Media3D;
using Support;

namespace PelviDex
{
	/// <summary>
	/// Compares revit control point locations to forge/bim360 records
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class CmdComparePts : IExternalCommand
	{
		/// <summary>
		/// Set by Execute before ComparePts runs; ComparePts reads the application and the active
		/// document through it.
		/// </summary>
		private ExternalCommandData m_revit = null;

		public Result Execute(ExternalCommandData cmdData, ref string msg,
		  ElementSet elems)
		{
            // When this check fails, no transaction is opened and Revit shows the license message
            // from msg.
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
                TransactionStatus status = trans.Start("Compare Points");
                try
                {
                    // The dialog is modal, so every model edit made while it is open happens
                    // inside this open transaction.
                    ComparePts();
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
                    // Any exception from the point collector or the dialog discards all changes
                    // made during the command.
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

		private void ComparePts()
		{
			List<BuildingControlPoint> pts = BuildingPointCollector.GetBuildingControlPts(m_revit);

			if (pts.Count > 0)
			{
				// BIM360 set up:
				Autodesk.Revit.AdWebServicesBase myBase = new Autodesk.Revit.AdWebServicesBase();

				Bim360Browser connector = new Bim360Browser();

				// The token and user getters are passed as delegates and read when called.
				connector.Setup(myBase.GetOAuth2AccessToken,
					() => myBase.GetLoginUserName());

				// The comparison dialog receives the connector first and is then filled with the
				// document, units, points and a template family type before it is shown.
				PointComparisonSettings ptComparer = new PointComparisonSettings(connector);

				// Looks up the family type named Generic among the document's family symbols and
				// hands it to the dialog.
				FamilySymbol famSymb = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(m_revit.Application.ActiveUIDocument.Document), "Generic");
				ptComparer.sampleFamilyType = famSymb;
				ptComparer.ModuleSecurity = RevitMainApp.ModuleSecurity;
				ptComparer.comparisonMode = 1;
				ptComparer.curApp = m_revit.Application;
				ptComparer.curDoc = m_revit.Application.ActiveUIDocument.Document;
				ptComparer.projectUnits = m_revit.Application.ActiveUIDocument.Document.GetUnits();
				ptComparer.pointList = pts;

				var projectLocation = m_revit.Application.ActiveUIDocument.Document.ActiveProjectLocation;
				if (projectLocation != null)
				{
					// Set only when the document has an active project location; otherwise the
					// dialog gets no site transform and its location label is left as it was.
					var myProjPos = new SiteTransform(projectLocation);
					ptComparer.myProjPos = myProjPos;
					ptComparer.lbl_FileLocation.Text = projectLocation.Name;
				}

				// Revit's main window is used as the owner of the modal dialog.
				System.Windows.Forms.IWin32Window descr = System.Windows.Forms.Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

				ptComparer.ShowDialog(descr);
			}
			else
			{
				// With an empty collection there is nothing to compare, so neither the BIM 360
				// setup nor the dialog runs.
				var dlgResult = MessageBox.Show("No existing points were found in the drawing to compare against.");
			}
		}
	}
}
