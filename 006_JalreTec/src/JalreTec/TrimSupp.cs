/*
 * Moves survey points between in-memory lists and two native point-file formats, one reached
 * through TFLFileAPI and one through MEPFileAPI. Each public method initialises its library, opens
 * or creates one file handle, does its work, then closes the handle and shuts the library down on
 * each return path, so the init and close helpers bracket a single file operation. The writers
 * gather the distinct layer names from the points, add one layer per name with a fresh GUID, then
 * add each point with its own GUID. The readers walk the file's point records from first to next
 * and flatten each into a comma-separated text line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace JalreTec
{
    /// <summary>
    /// Holds only static helpers; no state is kept between calls.
    /// </summary>
    public class TrimSupp
    {
        /// <summary>
        /// Names the format versions; the create calls below pass the same enum values directly.
        /// </summary>
        private const TFLFileAPI.TFL_FORMAT fileVersion = TFLFileAPI.TFL_FORMAT.FORMAT_1;
        private const MEPFileAPI.TL_FORMAT MEPfileVersion = MEPFileAPI.TL_FORMAT.TL_5;
        /// <summary>
        /// Must run before any other TFLFileAPI call in a method, and is matched by one
        /// CloseTFLAPI.
        /// </summary>
        private static void LinkTFLAPI()
        {
          TFLFileAPI.TFLInit();
        }
        /// <summary>
        /// Closes the handle first and then shuts the library down; it runs even when the handle is
        /// zero after a failed create or open, so the earlier init is still matched.
        /// </summary>
        private static void CloseTFLAPI(TFLFileAPI.H_TFLFILE hFile)
        {
            TFLFileAPI.TFLClose(ref hFile);
            TFLFileAPI.TFLExit();
        }
        /// <summary>
        /// Must run before any other MEPFileAPI call in a method, and is matched by one
        /// CloseMEPAPI.
        /// </summary>
        private static void LinkMEPAPI()
        {
            MEPFileAPI.TLInit();
        }
        /// <summary>
        /// Same close-then-exit order as CloseTFLAPI, also used on the failure paths.
        /// </summary>
        private static void CloseMEPAPI(MEPFileAPI.H_TLFILE hFile)
        {
            MEPFileAPI.TLClose(ref hFile);
            MEPFileAPI.TLExit();
        }
        /// <summary>
        /// Writes every point as a design point in one TFL file. Returns false when the file cannot
        /// be created, and true once both loops finish.
        /// </summary>
        public static bool WriteTFL(String Filename, List<PointRec> PointList)
        {
            LinkTFLAPI();
            TFLFileAPI.H_TFLFILE hFileWrite = new();
            TFLFileAPI.TFL_FILEREC TFL_records = new();
            TFL_records.ScaleFactor = 1.0;
            // The struct's marshalled size is passed alongside it; a zero handle in p marks a
            // failed create, which is tested next.
            hFileWrite = TFLFileAPI.TFLCreate(Filename, TFL_records, TFLFileAPI.TFL_FORMAT.FORMAT_1, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(TFL_records));

            if (hFileWrite.p == (System.UIntPtr)0)
            {
                CloseTFLAPI(hFileWrite);
                return false;
            }

            // Speed up file writing
            TFLFileAPI.TFLSuspendWrite(hFileWrite);

            // create record to write into the file
            TFLFileAPI.TFL_COORD_SPACE_RECORD TFLCoord_Record = new();
            // Fills the record with the file's default coordinate space; its ID ties every layer
            // and point below to that space.
            TFLFileAPI.TFLGetDefaultCSpace(hFileWrite, ref TFLCoord_Record, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(TFLCoord_Record));

            // Add Layer
            List<TFLFileAPI.TFL_LAYER_RECORD> LayerRecords = new List<TFLFileAPI.TFL_LAYER_RECORD>();
            List<string> existingLayers = new List<string>();
            // Builds one layer per distinct name in first-seen order, so points on layers A, B, A
            // give records A and B. List Contains compares ordinally and case-sensitively, so "a"
            // and "A" become two layers.
            foreach (PointRec rec in PointList)
            {
                if (!existingLayers.Contains(rec.Layer))
                {
                    existingLayers.Add(rec.Layer);
                    TFLFileAPI.TFL_LAYER_RECORD TFLLayer_Record = new();
                    TFLLayer_Record.Name = rec.Layer;
                    TFLLayer_Record.CoordSpaceID = TFLCoord_Record.ID;
                    TFLLayer_Record.IsVisible = true;
                    LayerRecords.Add(TFLLayer_Record);
                }
            }

            //set ids and write the layers
            for (int i = 0; i < LayerRecords.Count; i++)
            {
                // The record is read out, given its GUID, added to the file and written back, so
                // the point loop can read the ID from the list.
                TFLFileAPI.TFL_LAYER_RECORD record = LayerRecords[i];
                record.ID = TFLFileAPI.TFLGenerateGUID();
                TFLFileAPI.TFLAddLayer(hFileWrite, record, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(record));
                LayerRecords[i] = record;
            }

            // add points
            for (int i = 0; i < PointList.Count; i++)
            {
                PointRec TP = PointList[i];

                //Find the ID of the layer (should get the Id on the first run, but check anyway)
                Int32 layerId = LayerRecords.FindIndex(p => string.Equals(p.Name, PointList[i].Layer, StringComparison.InvariantCulture));
                // The index comes from an invariant-culture name match against the layer list;
                // every name there was taken from PointList, so each point's layer is found.
                TP.LayerId = LayerRecords[layerId].ID;

                // create record to write into the file
                TFLFileAPI.TFL_DESIGN_POINT_RECORD TFLPoint_Record = new(); 
                // Each point record carries both the layer GUID and the coordinate space ID, and
                // gets its own new GUID.
                TFLPoint_Record.LayerID = TP.LayerId;
                TFLPoint_Record.CoordSpaceID = TFLCoord_Record.ID;
                TFLPoint_Record.Name = TP.Pointstring;
                TFLPoint_Record.Desc = TP.Description;
                TFLPoint_Record.X = TP.X;
                TFLPoint_Record.Y = TP.Y;
                TFLPoint_Record.Z = TP.Z;
                TFLPoint_Record.ID = TFLFileAPI.TFLGenerateGUID();
                
                TFLFileAPI.TFLAddDPoint(hFileWrite, ref TFLPoint_Record, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(TFLPoint_Record)); 
            }

            // Resume file writing
            TFLFileAPI.TFLResumeWrite(hFileWrite);

            // Writing was resumed just before this, pairing the earlier suspend, so the close
            // happens with writing active again.
            CloseTFLAPI(hFileWrite);
            return(true);
        }
        /// <summary>
        /// Writes points to an MEP file with coordinates stored in meters, while UOM picks only the
        /// display unit. Returns false when the create fails or when any point add fails.
        /// </summary>
        public static bool WriteMEP(String Filename, List<PointRec> PointList, int UOM)
        {
            LinkMEPAPI();
            MEPFileAPI.H_TLFILE hFileWrite = new();
            MEPFileAPI.TL_FILEREC MEP_records = new();

            MEPFileAPI.TL_UNITS localUOM = MEPFileAPI.TL_UNITS.TL_Feet;

            MEP_records.ScaleFactor = 1.0;
            MEP_records.DispAngUnits = MEPFileAPI.TL_ANGUNITS.TL_Degrees;
            // UOM maps 1 to feet, 3 to meters and 4 to US feet; any other value, 2 included, keeps
            // the feet default set above.
            switch (UOM)
            {
                case 1:
                    {
                        localUOM = MEPFileAPI.TL_UNITS.TL_Feet;
                        break;
                    }
                case 3:
                    {
                        localUOM = MEPFileAPI.TL_UNITS.TL_Meters;
                        break;
                    }
                case 4:
                    {
                        localUOM = MEPFileAPI.TL_UNITS.TL_USFeet;
                        break;
                    }
            }

            // Stored units are meters whatever UOM is; X, Y and Z are written as given and only
            // DispUnits changes.
            MEP_records.Units = MEPFileAPI.TL_UNITS.TL_Meters;
            MEP_records.DispUnits = localUOM;

            hFileWrite = MEPFileAPI.TLCreate(Filename, MEP_records, MEPFileAPI.TL_FORMAT.TL_5, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(MEP_records));

            // A zero handle means the create failed; the library is still shut down before
            // returning false.
            if (hFileWrite.p == (System.UIntPtr)0)
            {
                CloseMEPAPI(hFileWrite);
                return false;
            }
            //Add Layer

            List<MEPFileAPI.TL_LAYER_RECORD> LayerRecords = new List<MEPFileAPI.TL_LAYER_RECORD>();
            List<string> existingLayers = new List<string>();
            // Same first-seen, case-sensitive layer collection as in WriteTFL, but the layer
            // record carries only a name.
            foreach (PointRec rec in PointList)
            {
                if(!existingLayers.Contains(rec.Layer))
                {
                    existingLayers.Add(rec.Layer);
                    MEPFileAPI.TL_LAYER_RECORD MEPLayer_Record = new();
                    MEPLayer_Record.Name = rec.Layer;
                    LayerRecords.Add(MEPLayer_Record);
                }
            }

            //set ids and write the layers
            for (int i = 0; i < LayerRecords.Count; i++)
            {
                // Written back after the add so each list entry keeps its generated ID.
                MEPFileAPI.TL_LAYER_RECORD record = LayerRecords[i];
                record.ID = MEPFileAPI.TLGenerateGUID();
                MEPFileAPI.TLAddLayer(hFileWrite, record, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(record));
                LayerRecords[i] = record;
            }


            //Add Points
            bool allPointsAdded = true;
            for (int i = 0; i < PointList.Count; i++)
            {
                PointRec TP = PointList[i];

                //Find the ID of the layer (should get the Id on the first run, but check anyway)
                Int32 layerId = LayerRecords.FindIndex(p => string.Equals(p.Name, PointList[i].Layer, StringComparison.InvariantCulture));
                TP.LayerId = LayerRecords[layerId].ID;

                MEPFileAPI.TL_POINTREC MEPPoint_Record = new(); // create record to write into the file
                // Points are tied to their layer here by name, not by the layer GUID.
                MEPPoint_Record.LayerName = TP.Layer;
                MEPPoint_Record.PointName = TP.Pointstring;
                MEPPoint_Record.PointDesc = TP.Description;
                MEPPoint_Record.X = TP.X;
                MEPPoint_Record.Y = TP.Y;
                MEPPoint_Record.Z = TP.Z;
                // New points start as not staked.
                MEPPoint_Record.IsStaked = false;
                MEPPoint_Record.ID = MEPFileAPI.TLGenerateGUID();
                // A failed point add does not stop the loop; the remaining points are still
                // written and false is returned.
                if (!MEPFileAPI.TLAddPoint(hFileWrite, ref MEPPoint_Record, (UIntPtr)(UInt32)System.Runtime.InteropServices.Marshal.SizeOf(MEPPoint_Record)))
                {
                    MEPFileAPI.TLGetErrorString(hFileWrite);
                    allPointsAdded = false;
                }
            }
            CloseMEPAPI(hFileWrite);
            return(allPointsAdded);
        }
        /// <summary>
        /// Returns one line per point in the form name,X,Y,Z,description, with all design points
        /// first and then all measured points. When the file cannot be opened the list comes back
        /// empty.
        /// </summary>
        public static List<string> ReadTFL(String Filename)
        {
            List<String> pointList = new List<String>();
            LinkTFLAPI();

            TFLFileAPI.H_TFLFILE hFileRead = new();
            TFLFileAPI.TFL_FILEREC TFL_records = new();
            hFileRead = TFLFileAPI.TFLOpen(Filename, ref TFL_records, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(TFL_records));

            if (hFileRead.p != (System.UIntPtr)0)
            {
                TFLFileAPI.TFLGetNumberDPoints(hFileRead);
                TFLFileAPI.H_TFLPOSITION position_id;

                List<TFLFileAPI.TFL_DESIGN_POINT_RECORD> designPoints = new List<TFLFileAPI.TFL_DESIGN_POINT_RECORD>();

                // get the first design point
                TFLFileAPI.TFL_DESIGN_POINT_RECORD dPoint = new();
                // The position handle starts empty; GetFirst sets it and each GetNext moves it on
                // until the call returns false.
                position_id = new();

                // iterate through all design points in the file
                if (TFLFileAPI.TFLGetFirstDPoint(hFileRead, ref position_id, ref dPoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(dPoint)))
                {
                    // loop until no more points are found
                    do
                    {
                        // add point to managed list
                        designPoints.Add(dPoint);
                    } while (TFLFileAPI.TFLGetNextDPoint(hFileRead, ref position_id, ref dPoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(dPoint)));
                }

                //////////////////////////////////////////////////////////////////
                // GET SURVEY POINTS
                //////////////////////////////////////////////////////////////////

                // get the first measured point
                List<TFLFileAPI.TFL_MEASURED_POINT_RECORD> measuredPoints = new List<TFLFileAPI.TFL_MEASURED_POINT_RECORD>();

                TFLFileAPI.TFL_MEASURED_POINT_RECORD mPoint = new();
                // The position is reset so the measured-point scan starts from its own first
                // record rather than where the design-point scan stopped.
                position_id = new();

                // iterate through all measured points in the file
                if (TFLFileAPI.TFLGetFirstMPoint(hFileRead, ref position_id, ref mPoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(mPoint)))
                {
                    // loop until no more points are found
                    do
                    {
                        // add point to managed list
                        measuredPoints.Add(mPoint);
                    } while (TFLFileAPI.TFLGetNextMPoint(hFileRead, ref position_id, ref mPoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(mPoint)));
                }

                foreach (var designPoint in designPoints)
                {
                    TFLFileAPI.TFL_DESIGN_POINT_RECORD record = designPoint;
                    // A point P1 at X 1.5, Y 2, Z 3.25 with description Stake becomes
                    // "P1,1.5,2,3.25,Stake"; the name and description are copied as they are.
                    String pointName = record.Name;
                    // Numbers use the invariant culture, so the line can always be split on
                    // commas into five fields.
                    String pointString = (pointName + "," + record.X.ToString(CultureInfo.InvariantCulture) + "," + record.Y.ToString(CultureInfo.InvariantCulture) + "," + record.Z.ToString(CultureInfo.InvariantCulture) + "," + record.Desc);
                    pointList.Add(pointString);
                }
                foreach (var measuredPoint in measuredPoints) // for all records
                {
                    TFLFileAPI.TFL_MEASURED_POINT_RECORD record = measuredPoint;
                    String pointName = record.Name;
                    // Measured points use their measured coordinates, in the same five-field
                    // layout as design points.
                    String pointString = (pointName + "," + record.MeasuredX.ToString(CultureInfo.InvariantCulture) + "," + record.MeasuredY.ToString(CultureInfo.InvariantCulture) + "," + record.MeasuredZ.ToString(CultureInfo.InvariantCulture) + "," + record.Desc);
                    pointList.Add(pointString);
                }
                
            }
            // Reached whether or not the open succeeded, so the init above is always paired.
            CloseTFLAPI(hFileRead);
            return pointList;
        }
        /// <summary>
        /// Reads every point of an MEP file into the same name,X,Y,Z,description lines as ReadTFL;
        /// a file that cannot be opened gives an empty list.
        /// </summary>
        public static List<String> ReadMEP(String Filename)
        {
            List<String> pointList = new List<String>();
            LinkMEPAPI();
            MEPFileAPI.H_TLFILE hFileRead = new();
            MEPFileAPI.TL_FILEREC MEP_records = new();
            hFileRead = MEPFileAPI.TLOpen(Filename, ref MEP_records, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(MEP_records));

            if (hFileRead.p != (System.UIntPtr)0)
            {
                // Get all points in the file
                MEPFileAPI.H_TLPOSITION position_id;

                // get the first point
                List<MEPFileAPI.TL_POINTREC> MEPpoints = new List<MEPFileAPI.TL_POINTREC>();

                MEPFileAPI.TL_POINTREC MEPpoint = new();
                position_id = new();
                // The same first/next walk as in ReadTFL, collecting all records before any text
                // is built.
                if (MEPFileAPI.TLGetFirstPoint(hFileRead, ref position_id, ref MEPpoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(MEPpoint)))
                {
                    // loop until no more points are found
                    do
                    {
                        // add point to managed list
                        MEPpoints.Add(MEPpoint);
                    } while (MEPFileAPI.TLGetNextPoint(hFileRead, ref position_id, ref MEPpoint, (UIntPtr)(System.UInt32)System.Runtime.InteropServices.Marshal.SizeOf(MEPpoint)));
                }

                foreach (var mep in MEPpoints)
                {
                    MEPFileAPI.TL_POINTREC record = mep;
                    String pointName = record.PointName;
                    // Numbers are formatted with the invariant culture, so the separators are the
                    // same on every machine.
                    String pointString = (pointName + "," + record.X.ToString(CultureInfo.InvariantCulture) + "," + record.Y.ToString(CultureInfo.InvariantCulture) + "," + record.Z.ToString(CultureInfo.InvariantCulture) + "," + record.PointDesc);
                    pointList.Add(pointString);
                }
            }
            // Reached whether or not the open succeeded, so the init above is always paired.
            CloseMEPAPI(hFileRead);
            return pointList;
        }

        /// <summary>
        /// Being a struct, each copy taken from a list is independent, so changes made to that copy
        /// do not reach the list.
        /// </summary>
        public struct PointRec
        {
            public String Pointstring;
            public String Description;
            public String Layer;
            public Guid LayerId;
            public double X;
            public double Y;
            public double Z;
            public List<String> AttribNames;
            public List<String> AttribVals;
        }
    }
}
