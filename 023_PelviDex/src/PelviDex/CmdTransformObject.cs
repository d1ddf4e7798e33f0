/*
 * Collects a set of elements, from the current selection or a new pick, has the user choose a node
 * in a level tree, and then reads each element's geometry inside a transaction. Execute checks the
 * license, opens the transaction and calls the static TransformObj. An exception there rolls the
 * transaction back and returns Failed with its details. TransformObj returns early without error
 * if the user cancels the scope prompt, closes the tree dialog without OK, or has no node
 * selected.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
#endregion

namespace PelviDex
{
    // CmdTransformObject    
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CmdTransformObject : Autodesk.Revit.UI.IExternalCommand
    {

        public static string path_;
        // member variables
        private Autodesk.Revit.UI.ExternalCommandData m_revit;

        // methods
        public CmdTransformObject()
        {
        }

        /// <summary>
        /// Revit entry point; the license check runs before any transaction exists, so a missing
        /// license changes nothing.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref String msg, Autodesk.Revit.DB.ElementSet elems)
        {
            // check license
            if (!RevitMainApp.ModuleSecurity.checkLicense())
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            m_revit = cmdData; //save
            Autodesk.Revit.UI.Result functionReturnValue = Result.Succeeded;

            using (Transaction t_ = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                Autodesk.Revit.DB.TransactionStatus Report_ = t_.Start("Transform Object");
                try
                {
                    m_revit = cmdData; //save
                    TransformObj(m_revit.Application.ActiveUIDocument);
                    functionReturnValue = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    msg = JalreTec.Utils.getExceptionDetails(ex);
                    functionReturnValue = Result.Failed;
                }
                // call commit or rollback on the transaction based on isSuccessful
                if (functionReturnValue == Result.Succeeded)
                    t_.Commit();
                else
                    t_.RollBack();
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Works only from the given UI document and uses no instance field, so it can be called
        /// without a command instance.
        /// </summary>
        public static void TransformObj(Autodesk.Revit.UI.UIDocument doc)
        {
            ElementSet xEleSet = Support.RevitConstants.GetExistingElementSet(doc.Selection.GetElementIds(), doc.Document);

            // scope stays 0 when nothing is preselected, so an empty selection always leads to a
            // new pick.
            int scope = 0;
            if (xEleSet.Size > 0)
            {
                List<string> buttons_ = new List<string>();
                buttons_.Add("New Selection");
                buttons_.Add("Selected");
                // 0 means New Selection, 1 means keep the selected items, and -1 ends the command.
                scope = Support.UserPrompt.CommandButtons("Use currently selected items or create new selection?", "Element Selection", buttons_);
            }

            if (scope == -1) return;

            if (scope == 0)
            {
                // The preselected elements are discarded before the picked ones are added, so the
                // two sets never mix.
                xEleSet.Clear();

                // new selection
                ISelectionFilter selFilter = DRADATOR.ModelRev.FilterUtils.GenericObjFilter();

                foreach (Reference selItem in doc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element,
                    selFilter, "Please select Elements to transform. ESC for Cancel."))
                {
                    xEleSet.Insert(Support.RevitConstants.GetElement(selItem, doc.Document));
                }
            }

            object o = null;

            Support.LevelTreeForm dialog = new Support.LevelTreeForm(doc.Document);

            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            System.Windows.Forms.TreeView tree = dialog.treeView1;

            if (tree.SelectedNode == null)
            {
                return;
            }
            else
            {
                // The node's Tag is expected to be a SiteTransform; any other tag leaves item
                // null.
                o = tree.SelectedNode.Tag;
            }

            var item = o as Support.SiteTransform;

            var bool_ = (item == null);
            Autodesk.Revit.DB.Options geomOptions_ = new Autodesk.Revit.DB.Options();
            // References are not requested, since only the geometry objects themselves are read.
            geomOptions_.ComputeReferences = false;

            foreach (Autodesk.Revit.DB.Element elem in xEleSet)
            {
                // An error for one element is swallowed so the loop goes on with the rest.
                try
                {
                    Autodesk.Revit.DB.GeometryElement geo_ = elem.get_Geometry(geomOptions_);
                    if (null != geo_)
                    {
                        IEnumerator<Autodesk.Revit.DB.GeometryObject> Geoenum_ = geo_.GetEnumerator();

                        // Only the first geometry object is read, as a GeometryInstance; ginst is
                        // null when that object is of another kind.
                        bool moved_ = Geoenum_.MoveNext();
                        var ginst = Geoenum_.Current as Autodesk.Revit.DB.GeometryInstance;
                    }
                }
                catch
                {
                }
            }
        }
    }

}
