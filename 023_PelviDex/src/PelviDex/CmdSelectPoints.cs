/*
 * Replaces the current Revit selection with point elements chosen by picking on screen, through
 * the filter wizard, or by taking all of them. Execute stores the command data and calls
 * SelectPoints. Any exception becomes a Failed result with its message in msg. No transaction is
 * opened, because only the selection changes.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Windows.Forms;

using RevitGeometryHelpers;
using DRADATOR.ModelRev;
using Support;














namespace PelviDex
{
	/// <summary>
	/// External command that allows user to click-pick a point or multiple points.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class CmdSelectPoints : IExternalCommand
	{
		ExternalCommandData m_revit;


		public Result Execute(
		  ExternalCommandData cmdData,
		  ref string msg,
		  ElementSet elems)
		{
			// Cancelling a dialog returns from SelectPoints normally, so the command still reports
			// Succeeded. A cancelled PickObjects throws and ends up as Failed.
			Result r = Result.Failed;
			try
			{
				m_revit = cmdData;

				SelectPoints();
				r = Result.Succeeded;
			}
			catch (Exception e)
			{
				msg = e.Message;
				r = Result.Failed;
			}
			return r;
		}

		void SelectPoints()
		{
			// This command requires a View with Levels showing,
			// as well as a Point-Based Family.
			Autodesk.Revit.UI.UIDocument document = m_revit.Application.ActiveUIDocument;
			Autodesk.Revit.DB.View view = document.Document.ActiveView;

			string fr = "Select all points in current view, use Filter wizard, or select specific points on screen?";
			string key = "Set Selection";
			List<string> choices = new List<string> { "Fence", "Filter", "All" };
			// Choice indices follow the list order: 0 is Fence, 1 is Filter and 2 is All. -1 means
			// cancelled.
			int TagStyle = W.MyInputBoxComboBox(fr, key, choices);
			if (TagStyle == -1)
				return;

			List<Element> points = new List<Element>();

			if (TagStyle == 1)
			{
				// A null result from the filter wizard ends the command with the selection
				// unchanged.
				List<object> objects = RevitConstants.GetPointsFromFilter(document.Document);
				if (objects == null)
					return;

				foreach (LocationPointRev rlm in objects)
				{
					points.Add(RevitConstants.GetElement(rlm.BlockId_, document.Document));
				}
			}
			else if (TagStyle == 0)
			{
				ISelectionFilter pointfilter = new VALRELIOSelFilter(document.Document, true);
				RevitConstants.AddElementsFromReferences(document.Selection.PickObjects(ObjectType.Element, pointfilter, "Select points: ESC for Cancel."), document.Document, ref points);
			}
			else if (TagStyle == 2)
			{
				// The first flag here is false, unlike the tagging command, which passes true.
				points = DRADATOR.ModelRev.ElementUtils.GetElements(document.Document, false, true);
			}
			else if (TagStyle == -1)
				return;

			// An empty result leaves the existing selection unchanged.
			if (points.Count == 0)
			{
				DialogResult dr = MessageDisplay.InformationBox("No Point locations found.");
				return;
			}

			ICollection<ElementId> eids = new List<ElementId>();

			foreach (Element e in points)
			{
				eids.Add(e.Id);
			}
			// Any previous selection is replaced by exactly the gathered points.
			document.Selection.SetElementIds(eids);

		}

	}
}
