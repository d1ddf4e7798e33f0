/*
 * Tags point-family elements in the active view with a regular tag, a spot coordinate or a spot
 * elevation. Execute runs a licence check, then opens one transaction and calls TagPoints, which
 * asks the user for a tag style and a selection mode, gathers the points, and drops those already
 * marked. It then creates tags through CreateTag or builds spot dimensions on a horizontal line
 * found in each point's geometry. Spot dimension texts are queued as ParamStringPair entries and
 * written only after one regeneration at the end.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB.Architecture;
using System.Linq;

using RevitGeometryHelpers;
using DRADATOR;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
	/// <summary>
	/// External command that tags points in the active view,
	/// either with a regular tag, a spot coordinate or a spot elevation.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class CmdPointTag : IExternalCommand
	{
		/// <summary>
		/// Set at the start of Execute; TagPoints reads the active UI document through it, so
		/// TagPoints must not run before Execute assigns it.
		/// </summary>
		ExternalCommandData m_revit;

		public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
		{
			// When this check returns false the command fails before any transaction is opened.
			if (!RevitMainApp.ModuleSecurity.egh())
			{
				msg = "License could not be found.";
				return Result.Failed;
			}
			// The transaction commits only when TagPoints returns without throwing. An early
			// return from TagPoints, such as a cancelled dialog, still commits an empty
			// transaction. Any exception, including the one Revit's PickObjects throws when the
			// user presses Esc, rolls everything back and puts the exception text in msg.
			Result r = Result.Failed;
			m_revit = cmdData;
			Document doc = m_revit.Application.ActiveUIDocument.Document;
			using (Transaction t = new Transaction(doc))
			{
				t.Start("Create Point Tags");
				try
				{
					// The document is regenerated first only when RevitConstants.NeedsRegeneration
					// reports it is needed. The second regeneration after TagPoints always runs.
					if (RevitConstants.NeedsRegeneration(doc))
					{
						doc.Regenerate();
					}
					TagPoints();
					doc.Regenerate();
					r = Result.Succeeded;
				}
				catch (Exception e)
				{
					msg = e.Message;
					r = Result.Failed;
				}
				if (r == Result.Succeeded)
					t.Commit();
				else
					t.RollBack();
			}

			return r;
		}

		/// <summary>
		/// Pairs a spot dimension parameter with the text to write into it. The write is deferred
		/// until after the regeneration at the end of TagPoints.
		/// </summary>
		struct ParamStringPair
		{
			public Parameter Parameter; //param to set
			public string Text; //what's the value in that param we care about
			public ParamStringPair(Parameter p, string s)
			{
				this.Text = s;
				this.Parameter = p;
			}
		}

		void TagPoints()
		{
			// This command requires a View with Levels showing,
			// as well as a Point-Based Family.
			Autodesk.Revit.UI.UIDocument document = m_revit.Application.ActiveUIDocument;
			Autodesk.Revit.DB.View view = document.Document.ActiveView;

			string fr = "Use regular Tag, Spot Coordinate, or Spot Elevation?";
			string key = "Tag Style";
			List<string> choices = new List<string> { "Tag", "Spot Coord", "Spot Elev" };
			// Returns the index of the chosen entry, so 0 is Tag, 1 is Spot Coord and 2 is Spot
			// Elev; -1 cancels.
			int TagStyle = W.MyInputBoxComboBox(fr, key, choices);
			if (TagStyle == -1)
				return;

			List<Element> points;

			if (TagStyle == 0)
			{
				// Only regular tags are checked here. In a 3D view whose VIEWER_BOUND_ACTIVE
				// parameter exists but whose string is not "1", the command stops. When the
				// parameter is missing, tagging goes ahead.
				if (document.Document.ActiveView.ViewType == ViewType.ThreeD)
				{
					Parameter p = document.Document.ActiveView.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE);
					if(p != null)
					{
						if (!RevitConstants.GetParameterString(p).Equals("1"))
						{
							DialogResult dr = MessageDisplay.InformationBox("Tagging is not allowed in 3D views unless they have been Locked.");
							return;
						}
					}
				}
			}


			string subquestion = "Tag all points in current view, use Filter wizard, or select specific points to tag on screen?";
			string substyle = "Tag Selection";
			List<string> subchoices = new List<string> { "Fence", "Filter", "All"};
			// The index follows the list order, so 0 is Fence (pick on screen), 1 is Filter and 2
			// is All, whatever order the question text uses.
			int SubTagStyle = W.MyInputBoxComboBox(subquestion, substyle, subchoices);
			if (SubTagStyle == -1)
				return;

			points = new List<Element>();
			List<Element> spotcoordelevs = new List<Element>();

			if (SubTagStyle == 1)
			{
				List<object> objects = RevitConstants.GetPointsFromFilter(document.Document);
				if (objects == null)
					return;

				foreach (LocationPointRev rlm in objects)
				{
					points.Add(RevitConstants.GetElement(rlm.BlockId_, document.Document));
				}
			}
			else if (SubTagStyle == 0)
			{
				ISelectionFilter pointfilter = new VALRELIOSelFilter(document.Document, true);
				RevitConstants.AddElementsFromReferences(document.Selection.PickObjects(ObjectType.Element, pointfilter, "Please pick some points to tag. ESC for Cancel."), document.Document, ref points);
			}
			else if (SubTagStyle == 2)
			{
				points = DRADATOR.ModelRev.ElementUtils.GetElements(document.Document, true, true);
				// spotcoordelevs is filled only in All mode. In Fence and Filter modes it stays
				// empty, so the check below then reduces to points being empty.
				spotcoordelevs = RevitConstants.GetElementsInView(document.Document, true);
			}
			else if (SubTagStyle == -1)
				return;

			if (points.Count == 0)
			{
				if(spotcoordelevs.Count == 0)
				{
					DialogResult dr = MessageDisplay.InformationBox("No Point locations found, thus no tags could be created.");
					return;
				}
			}

			// Both lists go to RevitConstants.RemovePointsAlreadyTagged before any tags are made.
			RevitConstants.RemovePointsAlreadyTagged(points, spotcoordelevs);
			

			// Give user the option of adding a leader to tag.
			bool AddLeader = true;
			DialogResult dr2 = System.Windows.Forms.MessageBox.Show("Should Tags include leaders?", "Tag Style", MessageBoxButtons.YesNo);
			if (dr2 == System.Windows.Forms.DialogResult.Abort)
				return;

			AddLeader = dr2 == System.Windows.Forms.DialogResult.Yes;

			// Get the built-in default point family
			FamilySymbol TagType = RevitConstants.GetDefaultPointType(document.Document);
			if (TagType == null)
				return;

				List<Element> addlpoints = new List<Element>();
				List<string> addlspotcoordelevs = new List<string>();
				List<ElementId> PointTags = new List<ElementId>();
				List<XYZ> SpotCoordElevTags = new List<XYZ>();
				switch (TagStyle)
				{
					case 0:
						// Existing tags whose element name is "GTPTag" supply the ids of elements
						// already tagged, so the loop below skips those points instead of tagging
						// them twice.
						foreach(Element el in new FilteredElementCollector(document.Document, view.Id).OfClass(typeof(IndependentTag)))
						{
							if (el.Name == "GTPTag")
							{
								IndependentTag tag = el as IndependentTag;
								if (tag != null)
								{
									PointTags.Add(tag.TaggedLocalElementId);
								}
							}
						}
						break;
					case 1:
						// For the two spot styles, the origins of the existing spot dimensions of
						// the chosen category are collected. New spot dimensions are then compared
						// against them by location rather than by element id.
						foreach(SpotDimension sdim in new FilteredElementCollector(document.Document, view.Id).OfCategory(BuiltInCategory.OST_SpotCoordinates))
						{
							SpotCoordElevTags.Add(sdim.Origin);
						}
						break;
					case 2:
						foreach (SpotDimension sdim in new FilteredElementCollector(document.Document, view.Id).OfCategory(BuiltInCategory.OST_SpotElevations))
						{
							SpotCoordElevTags.Add(sdim.Origin);
						}
						break;
				}

				List<ParamStringPair> HackExcelStupidity = new List<ParamStringPair>();

				foreach (Element e in points)
				{
					if (e.IsHidden(view)) continue; //no tags for points hidden in this view
					// Elements without a "PointNumber" parameter are passed over with no tag of
					// any kind.
					Parameter p = RevitConstants.GetParameter("PointNumber", e);
					if (p != null)
					{
						switch(TagStyle)
						{
							case 0:
								if (PointTags.Contains(e.Id)) continue;
								CreateTag(TagType, document, view, e, TagStyle, AddLeader);
								break;
							case 1:
							case 2:
								//let's see if this location point is also revit-located on a View-Specific line on this level (non-grid line).
								Options options = new Options();
								options.ComputeReferences = true;
								options.IncludeNonVisibleObjects = true;
								GeometryElement geom = e.get_Geometry(options);
								Reference r = null;
								IEnumerator<GeometryObject> gi = geom.GetEnumerator();

								while(gi.MoveNext())
								{
									GeometryObject go = gi.Current;
									// Only instance geometry inside GeometryInstance objects is
									// searched. Once r is set, later geometry objects are skipped,
									// so the first qualifying line wins.
									if(go is GeometryInstance && r == null)
									{
										IEnumerator<GeometryObject> gei = (go as GeometryInstance).GetInstanceGeometry().GetEnumerator();
										while(gei.MoveNext())
										{
											Line l = gei.Current as Line;
											if(l != null)
											{
												// The absolute dot product with BasisZ is below
												// 0.0001 only for horizontal lines.
												if (Math.Abs(l.Direction.DotProduct(XYZ.BasisZ)) < 0.0001) //is flat on the horizontal plane
												{
													// The line qualifies only when Utilities.AreSameLine
													// returns false for the sketch plane against both
													// its start point and the negated start point.
													if (!Utilities.AreSameLine(document.ActiveView.SketchPlane.GetPlane(), l.Evaluate(0, true)))
													{
														if (!Utilities.AreSameLine(document.ActiveView.SketchPlane.GetPlane(), -l.Evaluate(0, true)))
														{
															r = l.Reference;
															break;
														}
													}
												}
											}
										}
									}
								}

								if (r != null) //create tag
								{
									XYZ XYZ1 = RevitConstants.GetRevitElementLocation(e.Location);
									// A spot dimension is created only when RevitConstants.Find
									// returns -1 for this location among the existing spot
									// origins.
									if (RevitConstants.Find(XYZ1, SpotCoordElevTags) == -1)
									{
										// The bend and end of the spot dimension are offset in
										// internal units from the point. For a point at (10, 20,
										// 5), the bend is (14, 21, 5) and the end is (14, 22, 5).
										// The leader runs along that path when AddLeader is true.
										XYZ XYZ2 = XYZ1.Add(new XYZ(4.0, 1.0, 0));
										XYZ XYZ3 = XYZ1.Add(new XYZ(4.0, 2.0, 0));

										SpotDimension sd = null;

										if (TagStyle == 1)
											sd = document.Document.Create.NewSpotCoordinate(document.Document.ActiveView, r, XYZ1, XYZ2, XYZ3, XYZ1, AddLeader); //new tag POINT
										else if (TagStyle == 2)
											sd = document.Document.Create.NewSpotElevation(document.Document.ActiveView, r, XYZ1, XYZ2, XYZ3, XYZ1, AddLeader); //new tag POINT

										LocationPointRev lp = new LocationPointRev();
										lp.CreateLocationPointFromBlk(e, document.Document, false);
										//add the params and values we're going to put in
										if (TagStyle == 1) //spot coords
										{
											// Each text is prefixed with " : ", so a value of 100
											// gives " : 100".
											HackExcelStupidity.Add(new ParamStringPair(sd.get_Parameter(BuiltInParameter.SPOT_COORDINATE_ELEVATION), string.Concat(" : ", lp.Northing)));
											HackExcelStupidity.Add(new ParamStringPair(sd.get_Parameter(BuiltInParameter.SPOT_COORDINATE_NORTHING), string.Concat(" : ", lp.Easting)));
										}
										else if (TagStyle == 2)
										{
											p = sd.get_Parameter(BuiltInParameter.SPOT_ELEV_DIMENSION_TEXT);
											// The elevation text starts with a line break followed
											// by both values, giving "\n : N : E" with the
											// northing first.
											HackExcelStupidity.Add(new ParamStringPair(sd.get_Parameter(BuiltInParameter.SPOT_ELEV_DIMENSION_TEXT), string.Concat("\n : ", lp.Northing, " : ", lp.Easting)));
										}
									}
								}
								else //skip, since this is not on a line within a view
									continue;
								break;
						}
					} //has point number parameter
				}
				// The queued texts are written only after this single regeneration, never while
				// the spot dimensions are still being created.
				if (HackExcelStupidity.Count > 0)
					document.Document.Regenerate();

				foreach(ParamStringPair psp in HackExcelStupidity)
				{
					bool b = psp.Parameter.Set(psp.Text);
				}
			
		}

		/// <summary>
		/// Places a tag at the element's location point, then switches it to TagType. Any exception
		/// is swallowed, so a point that cannot be tagged is silently skipped and the loop in
		/// TagPoints continues.
		/// </summary>
		void CreateTag(FamilySymbol TagType, Autodesk.Revit.UI.UIDocument doc, Autodesk.Revit.DB.View v, Element e, int TagStyle, bool AddLeader)
		{
			try
			{
				XYZ point = RevitConstants.GetRevitElementLocation(e.Location);

				IndependentTag newTag = IndependentTag.Create(doc.Document,
					v.Id,
					new Reference(e),
					AddLeader, //add leaders
					TagMode.TM_ADDBY_CATEGORY,
					TagOrientation.Horizontal,
					point);
				if (null != newTag)
				{
					newTag.ChangeTypeId(TagType.Id); //don't want to set the type by means of parameter
				}
			}
			catch { }
		}
	}
}
