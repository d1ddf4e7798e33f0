/*
 * Places a "Wall Pt" family instance at each distinct edge endpoint of the top and/or bottom faces
 * of chosen Extrusion elements, and skips any location already held by an existing location point.
 * Execute hands control to AddPts. AddPts first calls initialize to fill the shared walls list
 * from the current selection or a pick, then asks for the point description and which faces to
 * mark. The face edges are only read while a deduplicated vertex list is built, and only after
 * that is one transaction opened to place and tag the instances. Failures reach Revit through
 * m_errorMessage, which Execute copies into the message when AddPts returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;  //need this to set structural tag

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Xml.XPath;

using DRADATOR.ModelRev;
using JalreTec;
using Support;


namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so AddPts must
    /// start and commit kTrans itself before it creates instances.
    /// </summary>
    [Transaction( TransactionMode.Manual ), Regeneration( RegenerationOption.Manual )]
    public class CmdAddExtrusionPts : IExternalCommand
    {
        /// <summary>
        /// Set by Execute before any other method runs; initialize and AddPts reach the active
        /// document through it, so neither can be called before Execute.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit = null;
        const double precision = 0.0000001;
        /// <summary>
        /// Starts as a single space and is only appended to, so a reported message reads like "
        /// Canceled".
        /// </summary>
        String m_errorMessage = " ";
        /// <summary>
        /// Shared between initialize, which fills it, and AddPts, which reads it; only Extrusion
        /// elements are added, although it is typed as Element.
        /// </summary>
        List<Element> walls = new List<Element>();

        public CmdAddExtrusionPts()
        { }

        /// <summary>
        /// Any exception thrown while prompting, picking or placing ends here as Failed with the
        /// exception text, including the one PickObjects raises when the user presses ESC.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            m_revit = cmdData;
            try
            {

                if ( !AddPts() ) {
                    msg = m_errorMessage;
                    return Autodesk.Revit.UI.Result.Failed;
                }

                return Autodesk.Revit.UI.Result.Succeeded;

            }
            catch (Exception ex)
            {
                // Exceptions are turned into a Failed result rather than passed on to Revit.
                msg = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }

        } //end execute


        /// <summary>
        /// Returns true when walls holds at least one Extrusion or when the first prompt is
        /// dismissed, and otherwise returns false with text appended to m_errorMessage; AddPts
        /// continues only on true.
        /// </summary>
        private bool initialize() {

            Autodesk.Revit.UI.UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            int fromFence;

            // Pre-selected elements that are not Extrusions are ignored, so a mixed selection
            // contributes only its extrusions.
            foreach ( Element element in RevitConstants.Get_Elements( uidoc.Selection.GetElementIds(), doc ) ) {
                if ( element is Extrusion ) {
                    walls.Add( element );
                }
            }

            // With no usable pre-selection the button prompt is skipped and fromFence is forced to
            // the pick branch.
            if ( walls.Count == 0 ) {
                //default to fence, don't ask
                fromFence = 0;
            }
            else {
                // The code below treats 0 as Fence (pick anew), 1 as Selected (keep walls) and -1
                // as dismissal.
                fromFence = UserPrompt.CommandButtons( "Use currently selected extrusions, or Fence off a selection", "Extrusion Selection", new List<string>( "Fence,Selected".Split( ',' ) ) );

                // Dismissal returns true with walls still holding the pre-selection, so AddPts
                // goes on to its own prompts with those extrusions.
                if ( fromFence == -1 ) { return true; }

            }

            if ( fromFence == 0 ) {
                // Fence discards the pre-selection, so only the picked elements are used.
                walls.Clear();

                Autodesk.Revit.UI.Selection.ISelectionFilter wallFilter = new Utils.ExtrusionFilter();

                // Utils.ExtrusionFilter restricts what can be picked, and each returned Reference
                // is resolved back to its element.
                foreach ( Autodesk.Revit.DB.Reference r in uidoc.Selection.PickObjects( ObjectType.Element, wallFilter, "Please select Extrusions. ESC for Cancel." ) ) {
                    walls.Add( RevitConstants.LoadElementFromRef( r, doc ) );
                }
            }

            else if ( fromFence != 1 ) {
                // Any return value other than 0 or 1 is reported as a cancel.
                m_errorMessage = String.Concat( m_errorMessage, "Canceled" );
                return false;
            }

            //an extra test beccause if they already selected, and then clicked the fence cause they wanted to add more
            if ( walls.Count == 0 ) {
                m_errorMessage = String.Concat( m_errorMessage, "Please select Extrusions" );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true after placing points and also when the user dismisses the description or
        /// scope prompt; returns false when initialize fails or no "Wall Pt" family symbol is
        /// found.
        /// </summary>
        private bool AddPts()
        {
            // Created here but started only after all geometry has been read, so a dismissed
            // prompt leaves no open transaction.
            Autodesk.Revit.DB.Transaction kTrans = new Autodesk.Revit.DB.Transaction( m_revit.Application.ActiveUIDocument.Document );

            if ( !initialize() ) {
                return false;
            }

            string tag = "";
            // TagFlag 0 (Custom) uses the text typed below and 1 (Standard) uses the fixed
            // "Extrusion Pt"; the switch near the end relies on this mapping.
            int TagFlag = UserPrompt.CommandButtons(
                "Use standard Description, custom description?", "Point Description", new List<string>( "Custom,Standard".Split(',') ) );
            if (TagFlag == -1) return true;
            // The returned text becomes the description for every point placed in this run.
            if (TagFlag == 0) tag = UserPrompt.CustomInput("Enter custom Point description.", "Custom Point description", "Extrusion Point");

            //Determine Scope
            int markFlag = UserPrompt.CommandButtons(
                "Mark Top, Bottom, or Both?", "Mark Selection", new List<string>( "Both,Bottom,Top".Split(',') ) );

            //Cancel Selected
            if (markFlag == -1) return true;

            // markFlag 0 (Both), 1 (Bottom) and 2 (Top) drive the face filters inside the geometry
            // loop below.
            Autodesk.Revit.DB.Document doc = m_revit.Application.ActiveUIDocument.Document;
            // Existing location points are gathered before anything is placed, so their
            // coordinates can block duplicate placements later.
            List<Element> pts = JalreTec.Global.Get_Location_PointsNested( doc, false, false );
            List<XYZ> ptsXYZ = new List<XYZ>();
            HashSet<string> userIds = new HashSet<string>();
            // ptsXYZ is filled here and later extended with each newly placed point.
            RevitConstants.Get_Location_Point_Information( pts, ref ptsXYZ, ref userIds );

            Options opt = new Options();
            // Without ComputeReferences the edges' Reference values would be null; those
            // references are what refListMatches collects.
            opt.ComputeReferences = true;

            // Distinct vertices across all chosen extrusions; listKP and refListMatches are
            // appended in step with it, so index k in each of the three lists describes the same
            // point.
            List<XYZ> wallPts = new List<XYZ>();

            List<LocationPointRev> listKP = new List<LocationPointRev>();  //use this as a running list of wall endpoints, so the Find function
            //doesn't iterate over the entire wallPts list every time

            List<List<Reference>> refListMatches = new List<List<Reference>>(); //contains a list of reference lists, based on vertex matches

            // Each pass first collects the qualifying faces of one extrusion and then walks their
            // edges; wallPts deduplication spans all extrusions, so a corner shared by two
            // extrusions is placed once.
            foreach ( Element wall in walls ) {
                GeometryElement geoElem = null;
                Extrusion extrusion = wall as Extrusion;
                if ( extrusion != null ) {
                    //get solids
                    geoElem = extrusion.get_Geometry( opt );
                }

                // Only planar and ruled faces are considered; other face kinds on the solid are
                // skipped.
                List<PlanarFace> pfList = new List<PlanarFace>();
                List<RuledFace> rfList = new List<RuledFace>();

                if ( geoElem != null ) {

                    //iterate through the extrusions solids

                    foreach ( GeometryObject gO in geoElem ) {
                        Solid solid = gO as Solid;
                        if ( solid != null ) {
                            //iterate through the faces that make up an element
                            foreach ( Face face in solid.Faces ) {
                                PlanarFace tFace = face as PlanarFace;
                                if ( tFace != null ) {
                                    XYZ tFaceDirection = tFace.FaceNormal;
                                    
                                    //only keep the horizontal faces
                                    if ( RevitConstants.Z_Determine( tFaceDirection, 0.3 ) ) {
                                        //if bottom is selected, normal vector will point down, so only add PlanarFaces w/ a negative Z
                                        if ( markFlag == 0 
                                            || ( markFlag == 1 && tFaceDirection.Z < 0 )
                                            || ( markFlag == 2 && tFaceDirection.Z > 0 ) ) {

                                            // Example: with markFlag 2 (Top) a face whose normal
                                            // is (0,0,1) is kept and one with (0,0,-1) is dropped;
                                            // with 0 both are kept if Z_Determine accepts them.
                                            pfList.Add( tFace );
                                        }
                                    }
                                }
                                else {
                                    RuledFace tRuledFace = face as RuledFace;
                                    if ( tRuledFace != null ) {

                                        // A ruled face's normal can vary across it, so it is
                                        // sampled once at UV (0.5, 0.5), and that one vector
                                        // decides both the Z_Determine test and top versus bottom.
                                        XYZ tFaceNormal = tRuledFace.ComputeNormal( new UV( 0.5, 0.5 ) );

                                        if ( RevitConstants.Z_Determine( tFaceNormal, 0.3 ) ) {
                                            //if bottom is selected, normal vector will point down, so only add RuledFaces w/ a negative Z
                                            if ( markFlag == 0 
                                                || ( markFlag == 1 && tFaceNormal.Z < 0 )
                                                || ( markFlag == 2 && tFaceNormal.Z > 0 ) ) {

                                                rfList.Add( tRuledFace );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Adjacent edges in a loop share endpoints, so a vertex met again gets only
                // another edge reference and no new entry.
                foreach ( PlanarFace plFace in pfList ) {
                    if ( plFace != null ) {
                        //iterate through each edge
                        for ( int loopIndex = 0; loopIndex < plFace.EdgeLoops.Size; loopIndex++ ) {
                            foreach ( Edge eid in plFace.EdgeLoops.get_Item( loopIndex ) ) {

                                // Evaluate takes a normalized parameter, so 0 and 1 give the
                                // edge's start and end points.
                                XYZ p0 = eid.Evaluate( 0 );
                                XYZ p1 = eid.Evaluate( 1 );

                                //do not repeat vertex
                                int wpDex = RevitConstants.Find( p0, wallPts );
                                // -1 means no match in wallPts; on a match the returned index also
                                // points into refListMatches, because both lists grow together.
                                if ( wpDex == -1 ) {
                                    listKP.Add( new LocationPointRev( p0, PenetrationKind.WALL.ToString(), 1.0, "" ) );
                                    // add p0 to list
                                    wallPts.Add( p0 );
                                    //add reference to 
                                    refListMatches.Add( new List<Reference>() );
                                    // The list was just appended, so Count - 1 is its index, which
                                    // equals p0's new index in wallPts.
                                    refListMatches[refListMatches.Count - 1].Add( eid.Reference );  //edge corresponding to p0
                                }
                                else {
                                    // A shared vertex builds up one reference per edge that
                                    // touches it; for example, a corner of a rectangular top face
                                    // collects two.
                                    refListMatches[wpDex].Add( eid.Reference );
                                }

                                //do not repeat verxtex
                                int pDex = RevitConstants.Find( p1, wallPts );
                                if ( pDex == -1 ) {
                                    listKP.Add( new LocationPointRev( p1, PenetrationKind.WALL.ToString(), 1.0, "" ) );
                                    // add p1 to list
                                    wallPts.Add( p1 );
                                    //add reference to 
                                    refListMatches.Add( new List<Reference>() );
                                    refListMatches[refListMatches.Count - 1].Add( eid.Reference );  //edge corresponding to p1
                                }
                                else {
                                    refListMatches[pDex].Add( eid.Reference );
                                }
                            }
                        }
                    }
                }

                // Ruled faces go through the same endpoint and reference bookkeeping as planar
                // faces, into the same shared lists.
                foreach ( RuledFace ruledFace in rfList ) {
                    if ( ruledFace != null ) {
                        //iterate through each edge

                        for ( int loopIndex = 0; loopIndex < ruledFace.EdgeLoops.Size; loopIndex++ ) {
                            foreach ( Edge eid in ruledFace.EdgeLoops.get_Item( loopIndex ) ) {
                                XYZ p0 = eid.Evaluate( 0 );
                                XYZ p1 = eid.Evaluate( 1 );

                                //do not repeat vertex
                                int wpDex = RevitConstants.Find( p0, wallPts );
                                if ( wpDex == -1 ) {
                                    listKP.Add( new LocationPointRev( p0, PenetrationKind.WALL.ToString(), 1.0, "" ) );
                                    // add p0 to list
                                    wallPts.Add( p0 );
                                    //add reference to 
                                    refListMatches.Add( new List<Reference>() );
                                    refListMatches[refListMatches.Count - 1].Add( eid.Reference );  //edge corresponding to p0
                                }
                                else {
                                    refListMatches[wpDex].Add( eid.Reference );
                                }

                                //do not repeat verxtex
                                int pDex = RevitConstants.Find( p1, wallPts );
                                if ( pDex == -1 ) {
                                    listKP.Add( new LocationPointRev( p1, PenetrationKind.WALL.ToString(), 1.0, "" ) );
                                    // add p1 to list
                                    wallPts.Add( p1 );
                                    //add reference to 
                                    refListMatches.Add( new List<Reference>() );
                                    refListMatches[refListMatches.Count - 1].Add( eid.Reference );  //edge corresponding to p1
                                }
                                else {
                                    refListMatches[pDex].Add( eid.Reference );
                                }
                            }
                        }
                    }
                }
            } //end for each throught all the walls



            // The transaction opens only now, after all prompts and geometry reads are done.
            kTrans.Start( "Insert" );

            // If no "Wall Pt" symbol is returned, nothing is placed and the transaction is rolled
            // back.
            Autodesk.Revit.DB.FamilySymbol extrusionPtFace = RevitConstants.FamilySymbol( RevitConstants.Doc( doc ), "Wall Pt" );

            if ( extrusionPtFace != null ) {
                for ( int j = 0; j < wallPts.Count; j++ ) {
                    // A vertex is placed only if Find matches no existing or newly placed point.
                    if ( RevitConstants.Find( wallPts[j], ptsXYZ ) == -1 ) {
                        FamilyInstance ptIns = RevitConstants.FamilyInstance( wallPts[j], extrusionPtFace, StructuralType.NonStructural );
                        // A TagFlag other than 0 or 1 sets no description; dismissal (-1) has
                        // already returned earlier.
                        switch ( TagFlag ) {
                            case 0: RevitConstants.Set_Parameter( doc, ptIns, tag, "" ); break;
                            case 1: RevitConstants.Set_Parameter( doc, ptIns, "Extrusion Pt", "" ); break;
                        }
                        // Recording the placed point keeps later Find checks aware of it.
                        ptsXYZ.Add( wallPts[j] );
                    }
                }

                // must regenerate to show new points.
                m_revit.Application.ActiveUIDocument.Document.Regenerate();
                // Committing keeps all placements together as one undo step named "Insert".
                TransactionStatus rb = kTrans.Commit();
                return true;
            }
            else {
                // Rolling back closes the started transaction before the method reports failure.
                TransactionStatus rb = kTrans.RollBack();
            }

            return false;
        }


    }
}
