/*
 * Runs queued point-layout requests inside Revit's API context: a modeless UI sets the public
 * properties and records a request kind in the shared CounterHolder, and Revit later calls
 * Execute, which takes that request and sends it to one private worker. The workers zoom the
 * active 3D view, register or remove custom drawing servers, place a fenced layout point, run an
 * export action, or write or zero deviation parameters inside one transaction. The properties must
 * be filled before the event is raised, because each worker reads them only when it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VALRELIO.Point;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using VALRELIO.Fences;
using VALRELIO;
using VALRELIO.Types;
using DRADATOR.ModelRev;
using DRADATOR.ModelServices;
using RevitPointAndLayout;
using System.Windows.Forms;
using JalreTec;
using VALRELIO_Spiral2;
using static VALRELIO.Functions;
using VALRELIO_LayoutPoints;
using Support;


namespace PelviDex.Utils;

public class RequestHandler : IExternalEventHandler
{
	/// <summary>
	/// Shared request slot; the UI writes a request kind here and Execute consumes it with Take.
	/// </summary>
	private CounterHolder m_request = new CounterHolder();

	/// <summary>
	/// Rows of deviation data: column 0 is matched against a point's layout list name, and columns
	/// 2 to 5 are parsed as the A, X, Y and Z deviations; column 1 is not read here.
	/// </summary>
	public List<List<string>> deviationList { get; set; }
	public IWin32Window           ownerWindow   { get; set; }
	public List<RevitElementDrawingServer> drawingServerList { get; set; }
	/// <summary>
	/// Target point, used both as the zoom centre and as the placement location for a fenced point.
	/// </summary>
	public XYZ zoomXYZ                 { get; set; }
	public System.Drawing.Point hitPoint { get; set; }
	public IntPtr hitHwnd              { get; set; }

	/// <summary>
	/// Passed on to point placement and to the filter-based point selection.
	/// </summary>
	public Action<List<Guid>> callback { get; set; }
	public Action jobExport { get; set; }

	public CounterHolder Request
	{
		get { return m_request; }
	}

	/// <summary>
	/// A method to get the name of this external event handler
	/// </summary>
	/// <returns>The name</returns>
	public String GetName()
	{
		return "Point Layout External Event handler";
	}

	/// <summary>
	/// An overrides of IExternalEventHandler interface method
	/// </summary>
	/// <param name="uiapp">the handle to Revit</param>
	public void Execute(UIApplication uiapp)
	{
		// Take yields the pending request kind, and each case handles exactly one request before
		// returning.
		switch (Request.Take())
		{
			case GridSlot.None:
			{
				return;              // no request at this time -> we can leave immediately
			}
			case GridSlot.SetDeviations:
			{
				SetDeviations(uiapp, "APL_SetDeviations");
				// The confirmation shows even when SetDeviations returned early without
				// committing.
				DialogResult result = Functions.MessageBox("Point Deviations have been set.");
				break;
			}
			case GridSlot.ClearDeviations:
			{
				SetDeviations(uiapp, "APL_ClearDeviations", true);
				DialogResult result = Functions.MessageBox("Point Deviations have been cleared.");
				break;
			}
			case GridSlot.AddDrawingServers:
			{
				AddDrawingServers(uiapp, "APL_AddDrawingServers");
				break;
			}
			case GridSlot.ClearDrawingServers:
			{
				ClearDrawingServers(uiapp, "APL_DrawingServers");
				break;
			}
			case GridSlot.ClearAndAddServers:
			{
				// Clearing first removes every previously active drawing server of this type, so
				// only the new list stays registered.
				ClearDrawingServers(uiapp, "APL_DrawingServers");
				AddDrawingServers(uiapp, "APL_AddDrawingServers");
				break;
			}
			case GridSlot.ZoomToCoordinate:
			{
				ZoomToCoordinate(uiapp, "APL_ZoomToCoordinate", 3.0);
				break;
			}
			case GridSlot.PlacePointWithFence:
			{
				CreateLayoutPointWithFence.atHitPoint(callback, zoomXYZ, uiapp, ownerWindow);
				break;
			}
			case GridSlot.ExportJob:
			{
				// Runs whatever export action the UI assigned; nothing here checks that it was
				// set.
				jobExport();
				break;
			}
			default:
			{
				Functions.MessageBox("APL: Invalid external event has been received.");
				return;      // some problem has occurred
			}
		}
	}

	/// <summary>
	/// Zooms the active 3D view around the stored coordinate.
	/// </summary>
	/// <param name="uiapp">current revit application</param>
	/// <param name="text">operation description</param>
	/// <param name="setBack">distance of the zoom rectangle corners from the coordinate</param>
    void ZoomToCoordinate(UIApplication uiapp, string text, double setBack = 3.0)
    {
        if (RevitGlue.Context.GetActiveUIDocument(uiapp) is UIDocument uidoc)
        {
            Document doc = uidoc.Document;

            // Only 3D views are handled; in any other view type the call does nothing.
            if (doc.ActiveView.ViewType == ViewType.ThreeD) // Open around the coordinate
			{		 
				View3D view3D = doc.ActiveView as View3D;
				UIView uiView = uidoc.GetOpenUIViews().Where(vi => vi.ViewId == view3D.Id).Single();
				if (view3D != null)
				{
					ViewOrientation3D vo3d = view3D.GetOrientation();
					// Up crossed with the view direction gives a vector across the screen, and
					// crossing Up with that gives a third perpendicular axis; their normalised sum
					// is a diagonal direction for the zoom rectangle.
					XYZ upVector = vo3d.UpDirection.CrossProduct(view3D.ViewDirection);
					XYZ rightVector = vo3d.UpDirection.CrossProduct(upVector);
					XYZ viewDirection = upVector.Add(rightVector).Normalize();
					// The corners lie setBack units on either side of zoomXYZ along that diagonal,
					// so with setBack 3.0 they are 6 units apart, in Revit's internal length
					// units.
					uiView.ZoomAndCenterRectangle(zoomXYZ.Add(viewDirection.Multiply(setBack)), zoomXYZ.Add(viewDirection.Negate().Multiply(setBack)));
					uidoc.RefreshActiveView();
				}
			}          
        }
    }


	/// <summary>
	/// Takes we generated points and creates drawing servers for them, allowing Revit to control the location of the points.
	/// </summary>
	/// <param name="uiapp">current revit application</param>
	/// <param name="text">operation description</param>
	void AddDrawingServers(UIApplication uiapp, string text)
	{
		if (RevitGlue.Context.GetActiveUIDocument(uiapp) is UIDocument uidoc)
		{
			ExternalService es = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DrawingServer);
			MultiServerService mss = es as MultiServerService;
			// Starts from the servers already active so the new ones are added to them rather than
			// replacing them.
			IList<Guid> currentSeverList = mss.GetActiveServerIds();

			if (drawingServerList.Count() > 0)
			{
				foreach (RevitElementDrawingServer server in drawingServerList)
				{
					// Each server is recorded by the application, registered with the drawing
					// service, and its id added to the active list; registering alone does not
					// make Revit draw it.
					RevitMainApp.AddServer(server.GetId(), server);
					es.AddServer(server);
					RevitMainApp.m_servers.Add(server);
					currentSeverList.Add(server.GetServerId());
				}
				// Activation happens once for the whole batch, and the view refresh makes Revit
				// redraw with the new servers.
				mss.SetActiveServers(currentSeverList);

				uidoc.RefreshActiveView();
			}
		}
	}

	/// <summary>
	/// Removes the active drawing servers from Revit.
	/// </summary>
	/// <param name="uiapp">current revit application</param>
	/// <param name="text">operation description</param>
	void ClearDrawingServers(UIApplication uiapp, string text)
	{
		if (RevitGlue.Context.GetActiveUIDocument(uiapp) is UIDocument uidoc)
		{
			MultiServerService mss = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DrawingServer) as MultiServerService;
			if (mss == null)
			{
				return;
			}
			IList<Guid> currentSeverList = mss.GetActiveServerIds();
			if (currentSeverList.Count() > 0)
			{
				foreach (Guid guid in currentSeverList)
				{
					// Ids whose server is not a RevitElementDrawingServer are skipped and stay
					// active.
					RevitElementDrawingServer server = mss.GetServer(guid) as RevitElementDrawingServer;
					if (server != null)
					{
						if(server.GetLayoutDrawingServer() is LayoutDrawingServer lds)
						{
							if (lds.IsLayoutPoint())
							{
								// Layout points have their stored element reference reset to
								// InvalidElementId before the server is removed.
								lds.SetValue(ElementId.InvalidElementId);
							}
						}
						mss.RemoveServer(guid);
					}
				}
				// The application's server list is emptied only when at least one active id was
				// found.
				RevitMainApp.m_servers.Clear();
				uidoc.RefreshActiveView();
			}
		}
	}

	/// <summary>
	/// extract data from WPF GUI and set the deviations on the selected points
	/// </summary>
	/// <param name="uiapp">current revit application</param>
	/// <param name="text">operation description</param>
	void SetDeviations(UIApplication uiapp, string text, bool clear = false)
	{
		if (RevitGlue.Context.GetActiveUIDocument(uiapp) is UIDocument uidoc)
		{
			using (Transaction trans = new Transaction(uidoc.Document))
			{
				// All parameter writes share this single transaction; returning before Commit
				// leaves it uncommitted, and disposing it then rolls it back.
				if (TransactionStatus.Started == trans.Start(text))
				{
					List<Element> points = new List<Element>();
					if (clear == true)
					{
						string message = "Clear deviations on all points in current view, Specific point Types, use Filter wizard, or select specific points on screen?";
						string caption = "Point Selection";
						List<string> buttons = ["Fence", "Filter", "Types", "All"];
						// The returned index follows the button order: 0 Fence (pick on screen), 1
						// Filter, 2 Types, 3 All, and -1 when the dialog is closed without a
						// choice.
						int result = Functions.MessageBox(message, caption, buttons);
						if (result == -1) return; // Dialog box was closed presumably with the 'X' or escape key. 

						if (result == 2)
						{
							List<string> pointTypeList = ["DUCT PT", "ELECTRICAL PT", 
								"PIPE PT", "SLEEVE PT", 
								"DOOR PT", "WALL PT", 
								"CONTROL PT"];
							ListSelectionOptions wp = new ListSelectionOptions();
							wp.Title = "Select Point Types:";
							wp.WizardType = WizardType.WList;
							wp.UpdateControlsWithCallBackNameArray.AddRange(pointTypeList);

							IWin32Window revitWindow = System.Windows.Forms.Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
							System.Windows.Forms.DialogResult dialogResult = Functions.MessageBox(wp, revitWindow);

							if (wp.WizardParmResults.Count < 1) { return; }
							List<string> pointTypes = new List<string>(wp.WizardParmResults);

							if (pointTypes.Contains("CONTROL PT"))
							{
								// Control points come from a separate query, which also replaces
								// any earlier contents of the list.
								points = GetDatabasePoints.AllInViewOrDocument(uidoc.Document, true);
							}

							// The second query runs unless CONTROL PT was the only type chosen.
							if ((pointTypes.Count > 1) || (pointTypes[0] != "CONTROL PT"))
							{
								points.AddRange(GetDatabasePoints.AllPointsInViewOrDocument(uidoc.Document, true, true));
                                // Remove any points not matching the selected pointTypes.
                                for (int i = points.Count - 1; i >= 0; i--)
                                {
                                    Element p = points[i];
                                    if (!pointTypes.Contains(p.Name.ToUpper()))
                                    {
                                        points.RemoveAt(i);
                                    }
                                }
							}
						}
						else if (result == 1)
						{
							List<object> list = PointManager.SelectPoints(uidoc.Document, callback);
							if (list == null) return;
							foreach (LocationPointRev lp in list)
							{
								points.Add(uidoc.Document.ElementById(lp.BlockId_));
							}
						}
						else if (result == 0)
						{
							ISelectionFilter selFilter = new VALRELIOSelFilter(uidoc.Document, false, null);

							try
							{
                            // PickObjects throws OperationCanceledException when the user presses
                            // Esc, which ends the command below without writing anything.
                            foreach (Reference selectedRef in uidoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, selFilter,
								"Please pick the points to modify. ESC for Cancel."))
							{
								if (selectedRef is null) continue;
								if (uidoc.Document.GetElement(selectedRef) is not null)
								{
									points.Add(uidoc.Document.GetElement(selectedRef));
								}
							}
							}
							catch (Autodesk.Revit.Exceptions.OperationCanceledException)
							{
								return;
							}
						}
						else if (result == 3)
						{
							// All points use the same query with both flags false that the
							// set-deviations path uses.
							points = GetDatabasePoints.AllPointsInViewOrDocument(uidoc.Document, false, false);
						}
					}
					else
					{
						points = GetDatabasePoints.AllPointsInViewOrDocument(uidoc.Document, false, false);
					}

					if (points.Count == 0)
					{
						Functions.MessageBox("No Points found.");
						return;
					}

					// Clearing writes zeros to every point; setting writes only to points whose
					// layout list matches a row.
					foreach (Element e in points)
					{
						if (clear == true)
						{
							UpdatePointDeviations(e, 0,0,0,0);
						}
						else
						{
							LocationPointRev lpr = new LocationPointRev();
							// Fills lpr from the element so its LayoutList_ can be compared with
							// the deviation rows.
							bool displayDialog = PointManager.SelectPoint(lpr, e, uidoc.Document, false);
							foreach (List<string> list in deviationList)
							{
								// The first matching row wins. For example, a row with values
								// "0.1", "0.2", "0.3" and "0.4" in columns 2 to 5 gives A 0.1, X
								// 0.2, Y 0.3 and Z 0.4; a point with no matching row is left
								// unchanged.
								if (lpr.LayoutList_.Equals((string)list[0])) //Explicit list
								{
									UpdatePointDeviations(e, Functions.DoubleValue(list[2]), Functions.DoubleValue(list[3]),
										Functions.DoubleValue(list[4]), Functions.DoubleValue(list[5]));
									break;
								}
							}
						}    
					}
					var status = trans.Commit();
				}
			}
		}
	}

	/// <summary>
	/// Writes the four deviation values to parameters looked up by name; any parameter the element
	/// lacks is skipped.
	/// </summary>
	private static void UpdatePointDeviations(Element e, double A, double X, double Y, double Z)
	{
		Parameter parm;
		parm = e.LookupParameter("PointDeviation");
		// When PointDeviation exists and is a shared parameter, none of the four values are
		// written.
		if (parm != null && parm.IsShared)
		{
			return;
		}
		if (parm != null) { parm.Set(A); }

		parm = e.LookupParameter("PointDeviationX");
		if (parm != null) { parm.Set((double)X); }

		parm = e.LookupParameter("PointDeviationY");
		if (parm != null) { parm.Set((double)Y); }

		parm = e.LookupParameter("PointDeviationZ");
		if (parm != null) { parm.Set((double)Z); }
	}
}
