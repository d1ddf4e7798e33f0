/*
 * Finds basic wall types whose compound layers are not mirrored by function from one face to the
 * other, lets the user choose among them, and narrows the current selection to walls of the chosen
 * types. FindAsymWalls keeps one sample wall per type name in the shared walls list, starts with
 * every such name in asymWalls as a candidate, and removes the names whose layers test as
 * symmetric. The remaining names feed a ListSelectionOptions dialog that RevitWindowHandle makes
 * owned by Revit's main window. Execute turns a false result into Failed with m_errorMessage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Xml.Linq;
using System.Xml.XPath;



using System.Windows.Forms;

using Support;


namespace PelviDex
{
    /// <summary>
    /// Manual modes leave transactions to the command; this one only reads the model and changes
    /// the selection, so no transaction is started.
    /// </summary>
    [Transaction( TransactionMode.Manual ), Regeneration( RegenerationOption.Manual )]
    public class CmdFindAsymWalls : IExternalCommand
    {
        Autodesk.Revit.UI.ExternalCommandData m_revit = null;
        const double precision = 0.0000001;
        String m_errorMessage = " ";
        /// <summary>
        /// Cleared at the start of each run, then filled with one representative Wall per basic
        /// wall type name.
        /// </summary>
        List<Element> walls = new List<Element>();

        public CmdFindAsymWalls()
        { }

        /// <summary>
        /// Exceptions raised anywhere in FindAsymWalls are caught here and reported as Failed with
        /// their message.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            m_revit = cmdData;
            try
            {

                if ( !FindAsymWalls() ) {
                    msg = m_errorMessage;
                    return Autodesk.Revit.UI.Result.Failed;
                }

                return Autodesk.Revit.UI.Result.Succeeded;

            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }

        } //end execute

        /// <summary>
        /// Returns false when no basic walls exist or the dialog comes back with nothing chosen,
        /// and true otherwise, including when no type is asymmetric.
        /// </summary>
        private bool FindAsymWalls() {

            Autodesk.Revit.DB.Transaction kTrans = new Autodesk.Revit.DB.Transaction( m_revit.Application.ActiveUIDocument.Document );
            Autodesk.Revit.UI.UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = m_revit.Application.ActiveUIDocument.Document;

            List<string> asymWalls = new List<string>();
            walls.Clear();

            // asymWalls also serves as the seen-set: a type name is added the first time it
            // appears so later walls of that type are skipped, and each name starts out presumed
            // asymmetric.
            foreach ( Element element in RevitConstants.Collect_Elements( doc, BuiltInCategory.OST_Walls ) ) {
                Wall wall = element as Wall;
                if ( wall != null && wall.WallType.Kind == WallKind.Basic ) {
                    if ( !asymWalls.Contains( wall.WallType.Name ) ) {
                        walls.Add( wall );   //if the wall type has already been tested, don't test it again
                        asymWalls.Add( wall.WallType.Name );
                    }
                }
            }

            if ( walls.Count == 0 ) {
                m_errorMessage = String.Concat( m_errorMessage, "No walls found to test." );
                return false;
            }

            Options opt = new Options();
            opt.ComputeReferences = true;

            foreach ( Wall wall in walls ) {
                // Types whose sample wall has no LocationCurve are not tested and so stay in
                // asymWalls.
                if ( wall.Location is LocationCurve ) { //test for wall location lines

                    // Layers are compared only by Function, so widths and materials do not affect
                    // the result.
                    List<CompoundStructureLayer> layers =
                        wall.WallType.GetCompoundStructure().GetLayers().ToList();

                    int layerCount = layers.Count; //number of layers in the wall assembly

                    if ( layerCount == 1 ) {  //no need to test single layer walls--there's no inside or outside
                        asymWalls.Remove( wall.WallType.Name );
                    }
                    else {
                        int i = 0;  //loop counter
                        // Pairs layer i with its mirror layerCount-i-1. Example: 4 layers give
                        // ceil(2)=2 and compare pairs (0,3), (1,2), (2,1); 3 layers give
                        // ceil(1.5)=2 and compare (0,2), (1,1), (2,0). The bound is inclusive, so
                        // pairs past the middle are checked again, which does not change the
                        // outcome.
                        for ( i = 0; i <= Math.Ceiling( (double)( layerCount / 2d ) ); i++ ) {
                            if ( layers[i].Function != layers[layerCount - i - 1].Function ) {
                                break;
                            }
                        }
                        // Only a loop that runs to completion leaves i at ceil + 1; any break
                        // leaves i at or below the bound, and the type stays listed as asymmetric.
                        if ( i > Math.Ceiling( (double)( layerCount / 2d ) ) ) {
                            //if all corresponding layers match, then test fails, and the wall is symettrical
                            asymWalls.Remove( wall.WallType.Name );
                        }
                    }
                }
            }

            if ( asymWalls.Count == 0 ) {
                MessageBox.Show( "No asymetric walls were found in this view." );
            }
            else {
                ListSelectionOptions capF = new ListSelectionOptions();
                capF.Title = "Asymetric Wall Types:";
                capF.selFlag = 2;
                capF.list.DataSource = asymWalls;

                // Passing the Revit process main window as owner keeps the dialog modal over
                // Revit.
                DialogResult dResult = capF.ShowDialog( new RevitWindowHandle( Process.GetCurrentProcess().MainWindowHandle ) );

                // If the no wall types were selected return
                if ( capF.selection.Count == 0 ) {
                    // With nothing chosen, Execute reports Failed with the bare initial message.
                    return false;
                }

                asymWalls = new List<string>( capF.selection );
                ICollection<ElementId> makeSelection = new List<ElementId>();
                // Only walls already in the current selection are considered, so the new selection
                // is the old one narrowed to the chosen types; if nothing was selected it becomes
                // empty.
                foreach ( Element eleID in RevitConstants.Get_Elements( uidoc.Selection.GetElementIds(), doc ) ) {
                    Wall selWall = eleID as Wall;
                    if ( selWall != null ) {
                        if ( selWall.WallType.Kind == WallKind.Basic ) {
                            if ( asymWalls.Contains( selWall.WallType.Name ) ) {
                                makeSelection.Add( eleID.Id );
                            }
                        }
                    }
                }

                // Replaces the whole selection, dropping non-wall and non-matching elements.
                uidoc.Selection.SetElementIds( makeSelection );
            }

            return true;

        } //end FindAsymWalls

        /// <summary>
        /// Wraps a raw window handle as an IWin32Window, the owner type ShowDialog accepts.
        /// </summary>
        private class RevitWindowHandle : IWin32Window
        {
            public RevitWindowHandle( IntPtr handle )
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }

    } //end class CmdFindAsymWalls

} //end namespace PelviDex
