/*
 * Carries out list commands on building control points in the active Revit view: hiding, showing,
 * selecting, recolouring, reprefixing, deleting and zooming, plus finding points whose element is
 * gone. Each command takes the bound list from the UI, casts each entry to BuildingControlPoint
 * and works through its BlockId_ element id. Model edits run inside a SubTransaction, so the
 * caller must already have a Transaction open on the document. Most commands end by refreshing all
 * open views so the change shows at once.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRADATOR.ModelRev
{
    internal sealed class VALRELIOManagerRev
    {
        private Document doc;
        private UIDocument uidoc;
        private List<BuildingControlPoint> allPoints;
        private List<BuildingControlPoint> selectedPoints;
        private ExternalCommandData revitApp;
        public VALRELIOManagerRev(ExternalCommandData revitApp, List<BuildingControlPoint> existingPts)
        {
            this.revitApp = revitApp;
            allPoints = existingPts;
            // The document comes from the active UI document, and uidoc wraps that same document,
            // so every command acts on whatever view is active when it runs.
            doc = revitApp.Application.ActiveUIDocument.Document;
            uidoc = new UIDocument(doc);
        }

        public void HidePoints(System.ComponentModel.BindingList<object> parameters)
        {
            List<ElementId> points = new List<ElementId>();
            foreach (var p in parameters)
            {
                var pt = p as BuildingControlPoint;
                points.Add(pt.BlockId_);
            }

            // Temporary hiding applies only to the active view; the points stay in the model and
            // in other views.
            doc.ActiveView.HideElementsTemporary(points);
            uidoc.UpdateAllOpenViews();
        }
        public void ShowPoints(System.ComponentModel.BindingList<object> parameters)
        {
            var view = doc.ActiveView;
            List<ElementId> points = new List<ElementId>();
            foreach (var p in parameters)
            {
                var pt = p as BuildingControlPoint;
                points.Add(pt.BlockId_);
            }

            // Unhiding is applied to the view captured at the start, which is the active view.
            view.UnhideElements(points);
            uidoc.UpdateAllOpenViews();
        }

        public void SelectPoints(System.ComponentModel.BindingList<object> parameters)
        {
            ICollection<ElementId> points = new List<ElementId> { };
            foreach (var p in parameters)
            {
                var pt = p as BuildingControlPoint;
                points.Add(pt.BlockId_);
            }
            // SetElementIds replaces the current selection, so the selection afterwards holds
            // exactly the listed points.
            uidoc.Selection.SetElementIds(points);

            uidoc.UpdateAllOpenViews();
        }

        /// <summary>
        /// Applies a prefix to every listed point inside one sub-transaction of the command's open
        /// transaction. An empty answer becomes a choice between cancelling and clearing.
        /// </summary>
        public void SetPrefix(System.ComponentModel.BindingList<object> parameters)
        {
            SubTransaction trans = new SubTransaction(doc);
            if (trans.Start() == TransactionStatus.Started)
            {
                // The configured prefixes are copied into a plain list so the picklist can offer
                // them; with no configured prefixes the user can still type one.
                List<string> prefixes = new List<string> { };

                if (AppData.Config.Standards.Prefixes != null)
                {
                    var e = AppData.Config.Standards.Prefixes.GetEnumerator();
                    while (e.MoveNext())
                    {
                        string name = e.Current;
                        prefixes.Add(name);
                    }
                }
                string prefix = VALRELIOInputDialogRev.ShowPicklist("Select/Enter Prefix to use.", "Prefix", "", prefixes);
                if (String.IsNullOrEmpty(prefix))
                {
                    string toAsk = "Cancel or Clear prefixes?";
                    string title = "Clear prefixes?";
                    List<string> buttons = new List<string> { };
                    buttons.Add("Cancel");
                    buttons.Add("Clear");
                    int result = VALRELIO.Functions.MessageBox(toAsk, title, buttons);
                    // Only "Clear" (button 1) falls through and applies the empty prefix to every
                    // point; "Cancel" or closing the box rolls back and leaves every point untouched.
                    if (result != 1)
                    {
                        trans.RollBack();
                        return;
                    }
                }
                foreach (var p in parameters)
                {
                    var pt = p as BuildingControlPoint;
                    // Points that already carry the chosen prefix are skipped, so their numbers
                    // are not rebuilt needlessly.
                    if (pt.PointPrefix != prefix)
                    {
                        pt.PointPrefix = prefix;
                        // The number is rebuilt only after the prefix is set, so it picks up the
                        // new prefix.
                        pt.UpdatePointNumber(doc);
                    }
                }
                trans.Commit();
            }
            // This runs after the sub-transaction has finished, so the saved configuration sees the
            // new prefixes.
            doc.SaveConfig();
            uidoc.UpdateAllOpenViews();

        }

        public void SetColor(System.ComponentModel.BindingList<object> parameters)
        {
            ColorDialog dialog = new ColorDialog();

            // Cancelling the colour dialog leaves the method before any sub-transaction is opened.
            if (dialog.ShowDialog() != DialogResult.OK) { return; }
            SubTransaction trans = new SubTransaction(doc);
            if (trans.Start() == TransactionStatus.Started)
            {
                var allpatterns = new FilteredElementCollector(doc)
                .OfClass(typeof(FillPatternElement))
                .Cast<FillPatternElement>()
                .ToList();
                FillPatternElement solid = null;
                foreach (FillPatternElement fp in allpatterns)
                {
                    // The first fill pattern whose name begins with "Solid" is used; if none is
                    // found, only the projection line colour is overridden.
                    if (fp.Name.StartsWith("Solid"))
                    {
                        solid = fp;
                        break;
                    }

                }


                List<ElementId> ids = new List<ElementId> { };

                // The Revit colour takes the three bytes of the dialog colour, so a dialog choice
                // of (255, 0, 0) becomes Color(255, 0, 0).
                Color clr = new Color(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                foreach (var p in parameters)
                {
                    var pt = p as BuildingControlPoint;
                    Element elem = doc.GetElement(pt.BlockId_);
                    ids.Add(elem.Id);
                }
                foreach (var id in ids)
                {
                    // Starting from the element's current overrides keeps any other overrides it
                    // already has in this view.
                    OverrideGraphicSettings ogs = doc.ActiveView.GetElementOverrides(id);
                    // These setters change ogs itself, so ogs ends up holding the line colour and,
                    // when a solid pattern exists, the fill pattern and colour.
                    OverrideGraphicSettings ogsClr = ogs.SetProjectionLineColor(clr);
                    if (solid != null)
                    {
                        OverrideGraphicSettings ogsClrFill = ogs.SetSurfaceForegroundPatternId(solid.Id);
                        ogs.SetSurfaceForegroundPatternColor(clr);
                    }
                    doc.ActiveView.SetElementOverrides(id, ogs);
                }


                TransactionStatus result = trans.Commit();
            }
            uidoc.UpdateAllOpenViews();
        }

        /// <summary>
        /// Deletes only points whose element is a family instance without sub-components.
        /// Everything else in the list is skipped.
        /// </summary>
        public void DeletePoints(System.ComponentModel.BindingList<object> parameters)
        {
            List<ElementId> points = new List<ElementId>();
            foreach (var p in parameters)
            {
                var pt = p as BuildingControlPoint;
                var e = doc.GetElement(pt.BlockId_) as FamilyInstance;
                if (e != null)
                {
                    var el = e.GetSubComponentIds();
                    // A family instance with nested sub-components is left in place, as are
                    // elements that are not family instances at all.
                    if (el.Count == 0)
                    {
                        points.Add(pt.BlockId_);
                    }
                }

            }
            // With nothing to delete, no sub-transaction is opened.
            if (points.Count != 0)
            {
                try
                {
                    SubTransaction trans = new SubTransaction(doc);
                    if (trans.Start() == TransactionStatus.Started)
                    {
                        doc.Delete(points);
                        trans.Commit();

                    }
                    uidoc.UpdateAllOpenViews();
                }
                catch (Exception ex)
                {
                    // A failure while deleting is shown to the user, and the views are not
                    // refreshed in that case.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the listed entries whose element id no longer resolves in the document, for
        /// example points deleted in the model while still shown in the list.
        /// </summary>
        public List<Object> DelList(System.ComponentModel.BindingList<object> parameters)
        {
            List<object> pts = new List<object> { };
            foreach (var p in parameters)
            {
                var pt = p as BuildingControlPoint;
                var e = doc.GetElement(pt.BlockId_);
                if (e == null)
                {
                    pts.Add(p);

                }
            }
            return pts;

        }

        public void ZoomToPoint(System.ComponentModel.BindingList<object> parameters)
        {

            // Only the first entry in the list is used.
            var singlePanel = parameters[0] as BuildingControlPoint;
            var pname = singlePanel.PointString;
            if (singlePanel.BlockId_ != null)
            {
                var el = doc.GetElement(singlePanel.BlockId_);
                try
                {
                    // Any exception from zooming or selecting is swallowed, so a point that cannot
                    // be shown leaves the view and the selection as they were.
                    uidoc.ShowElements(el);
                    Selection sel = uidoc.Selection;
                    ICollection<ElementId> ids = new List<ElementId> { };
                    ids.Add(el.Id);
                    sel.SetElementIds(ids);

                }
                catch { }

            }
        }


        public List<BuildingControlPoint> SelectedPoints
        {
            get
            {
                return selectedPoints;
            }
            set
            {
                selectedPoints = value;
            }
        }

    }
}
