using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace JalreTec
{
    public class TrimSupp
    {
        private const TFLFileAPI.TFL_FORMAT fileVersion = TFLFileAPI.TFL_FORMAT.FORMAT_1;
        private const MEPFileAPI.TL_FORMAT MEPfileVersion = MEPFileAPI.TL_FORMAT.TL_5;

        public struct PointRec
        {
            public string Pointstring;
            public string Description;
            public string Layer;
            public Guid LayerId;
            public double X;
            public double Y;
            public double Z;
            public List<string> AttribNames;
            public List<string> AttribVals;
        }

        private static void LinkTFLAPI()
        {
            TFLFileAPI.TFLInit();
        }

        private static void CloseTFLAPI(TFLFileAPI.H_TFLFILE hFile)
        {
            TFLFileAPI.TFLClose(ref hFile);
            TFLFileAPI.TFLExit();
        }

        private static void LinkMEPAPI()
        {
            MEPFileAPI.TLInit();
        }

        private static void CloseMEPAPI(MEPFileAPI.H_TLFILE hFile)
        {
            MEPFileAPI.TLClose(ref hFile);
            MEPFileAPI.TLExit();
        }

        public static bool WriteTFL(string Filename, List<PointRec> PointList)
        {
            LinkTFLAPI();
            TFLFileAPI.H_TFLFILE handle = new TFLFileAPI.H_TFLFILE();
            TFLFileAPI.TFL_FILEREC filerec = new TFLFileAPI.TFL_FILEREC();

            filerec.ScaleFactor = 1.0;

            handle = TFLFileAPI.TFLCreate(Filename, filerec, TFLFileAPI.TFL_FORMAT.FORMAT_1,
                                                        (UIntPtr)Marshal.SizeOf(filerec));
            if (handle.p == UIntPtr.Zero)
            {
                CloseTFLAPI(handle);
                return false;
            }

            TFLFileAPI.TFLSuspendWrite(handle);
            TFLFileAPI.TFL_COORD_SPACE_RECORD csr = new TFLFileAPI.TFL_COORD_SPACE_RECORD();
            TFLFileAPI.TFLGetDefaultCSpace(handle, ref csr, (UIntPtr)Marshal.SizeOf(csr));

            //Create a list for layer info
            List<TFLFileAPI.TFL_LAYER_RECORD> Layers = new List<TFLFileAPI.TFL_LAYER_RECORD>();
            List<string> uniqueLayerNames = new List<string>();
            foreach (PointRec record in PointList)
            {
                if (!uniqueLayerNames.Contains(record.Layer))
                {
                    uniqueLayerNames.Add(record.Layer);
                    TFLFileAPI.TFL_LAYER_RECORD layer = new TFLFileAPI.TFL_LAYER_RECORD();
                    layer.Name = record.Layer;
                    layer.CoordSpaceID = csr.ID;
                    layer.IsVisible = true;
                    Layers.Add(layer);
                }
            }

            //Add the layers to the file
            for (int index = 0; index < Layers.Count; index++)
            {
                TFLFileAPI.TFL_LAYER_RECORD tempRecord = Layers[index];
                tempRecord.ID = TFLFileAPI.TFLGenerateGUID();
                TFLFileAPI.TFLAddLayer(handle, tempRecord, (UIntPtr)Marshal.SizeOf(tempRecord));

                //Replace the temprecord back in the list.  List contains ID of object added to TFL file
                Layers[index] = tempRecord;
            }


            // Create a TFL - Add Points
            for (int index = 0; index < PointList.Count; index++)
            {
                PointRec tempRecord = PointList[index];

                //To get layer id, call function with predicate
                int layerNdx = Layers.FindIndex((TFLFileAPI.TFL_LAYER_RECORD p) => string.Equals(p.Name, PointList[index].Layer, StringComparison.InvariantCulture));

                tempRecord.LayerId = Layers[layerNdx].ID;



                TFLFileAPI.TFL_DESIGN_POINT_RECORD record = new TFLFileAPI.TFL_DESIGN_POINT_RECORD();
                record.LayerID = tempRecord.LayerId;
                record.CoordSpaceID = csr.ID;
                record.Name = tempRecord.Pointstring;
                record.Desc = tempRecord.Description;
                record.X = tempRecord.X;
                record.Y = tempRecord.Y;
                record.Z = tempRecord.Z;
                record.ID = TFLFileAPI.TFLGenerateGUID();


                TFLFileAPI.TFLAddDPoint(handle, ref record, (UIntPtr)Marshal.SizeOf(record));
            }

            TFLFileAPI.TFLResumeWrite(handle);
            CloseTFLAPI(handle);
            return true;
        }

        public static bool WriteMEP(string Filename, List<PointRec> PointList, int UOM)
        {
            LinkMEPAPI();
            MEPFileAPI.H_TLFILE handle = new MEPFileAPI.H_TLFILE();
            MEPFileAPI.TL_FILEREC filerec = new MEPFileAPI.TL_FILEREC();

            MEPFileAPI.TL_UNITS targUnits = MEPFileAPI.TL_UNITS.TL_Feet;
            filerec.ScaleFactor = 1.0;
            filerec.DispAngUnits = MEPFileAPI.TL_ANGUNITS.TL_Degrees;

            switch (UOM)
            {
                case 1:
                    targUnits = MEPFileAPI.TL_UNITS.TL_Feet;
                    break;
                case 3:
                    targUnits = MEPFileAPI.TL_UNITS.TL_Meters;
                    break;
                case 4:
                    targUnits = MEPFileAPI.TL_UNITS.TL_USFeet;
                    break;
            }

            filerec.Units = MEPFileAPI.TL_UNITS.TL_Meters;
            filerec.DispUnits = targUnits;
            

            handle = MEPFileAPI.TLCreate(Filename, filerec, MEPFileAPI.TL_FORMAT.TL_5, (UIntPtr)Marshal.SizeOf(filerec));
            if (handle.p == UIntPtr.Zero)
            {
                CloseMEPAPI(handle);
                return false;
            }
            List<MEPFileAPI.TL_LAYER_RECORD> Layers = new List<MEPFileAPI.TL_LAYER_RECORD>();
            List<string> uniqueLayerNames = new List<string>();
            foreach (PointRec record in PointList)
            {
                if (!uniqueLayerNames.Contains(record.Layer))
                {
                    uniqueLayerNames.Add(record.Layer);
                    MEPFileAPI.TL_LAYER_RECORD layer = new MEPFileAPI.TL_LAYER_RECORD();
                    layer.Name = record.Layer;
                    Layers.Add(layer);
                }
            }

            //Add the layers to the file
            for (int index = 0; index < Layers.Count; index++)
            {
                MEPFileAPI.TL_LAYER_RECORD tempRecord = Layers[index];
                tempRecord.ID = MEPFileAPI.TLGenerateGUID();
                MEPFileAPI.TLAddLayer(handle, tempRecord, (UIntPtr)Marshal.SizeOf(tempRecord));

                //Replace the temprecord back in the list.  List contains ID of object added to MEP file
                Layers[index] = tempRecord;
            }


            // Add Points
            bool allPointsAdded = true;
            for (int index = 0; index < PointList.Count; index++)
            {
                PointRec tempRecord = PointList[index];

                //To get layer id, call function with predicate
                int layerNdx = Layers.FindIndex((MEPFileAPI.TL_LAYER_RECORD p) => string.Equals(p.Name, PointList[index].Layer, StringComparison.InvariantCulture));

                tempRecord.LayerId = Layers[layerNdx].ID;

                MEPFileAPI.TL_POINTREC record = new MEPFileAPI.TL_POINTREC();
                record.LayerName = tempRecord.Layer;
                record.PointName = tempRecord.Pointstring;
                record.PointDesc = tempRecord.Description;
                record.X = tempRecord.X;
                record.Y = tempRecord.Y;
                record.Z = tempRecord.Z;
                record.IsStaked = false;
                record.ID = MEPFileAPI.TLGenerateGUID();


                if (!MEPFileAPI.TLAddPoint(handle, ref record, (UIntPtr)Marshal.SizeOf(record)))
                {
                    MEPFileAPI.TLGetErrorString(handle);
                    allPointsAdded = false;
                }

            }

            

            CloseMEPAPI(handle);
            return allPointsAdded;
        }

        public static List<string> ReadTFL(string Filename)
        {
            List<string> returnStr = new List<string>();
            LinkTFLAPI();
            TFLFileAPI.H_TFLFILE handle = new TFLFileAPI.H_TFLFILE();
            TFLFileAPI.TFL_FILEREC filerec = new TFLFileAPI.TFL_FILEREC();


            handle = TFLFileAPI.TFLOpen(Filename, ref filerec, (UIntPtr)Marshal.SizeOf(filerec));
            if (handle.p == UIntPtr.Zero)
            {
                CloseTFLAPI(handle);
                return returnStr;
            }

            int numDPoints;
            TFLFileAPI.H_TFLPOSITION currentPosition = new TFLFileAPI.H_TFLPOSITION();
            TFLFileAPI.TFL_DESIGN_POINT_RECORD DPointRecord = new TFLFileAPI.TFL_DESIGN_POINT_RECORD();
            numDPoints = TFLFileAPI.TFLGetNumberDPoints(handle);

            List<TFLFileAPI.TFL_DESIGN_POINT_RECORD> DPointRecords = new List<TFLFileAPI.TFL_DESIGN_POINT_RECORD>();
            if (TFLFileAPI.TFLGetFirstDPoint(handle, ref currentPosition, ref DPointRecord,
                (UIntPtr)Marshal.SizeOf(DPointRecord)))
            {
                do
                {
                    DPointRecords.Add(DPointRecord);

                } while (
                    TFLFileAPI.TFLGetNextDPoint(handle, ref currentPosition, ref DPointRecord,
                                        (UIntPtr)Marshal.SizeOf(DPointRecord)));
            }

            //Get the first measured points coordinates
            TFLFileAPI.TFL_MEASURED_POINT_RECORD MPointRecord = new TFLFileAPI.TFL_MEASURED_POINT_RECORD();
            currentPosition = new TFLFileAPI.H_TFLPOSITION();
            
            List<TFLFileAPI.TFL_MEASURED_POINT_RECORD> MPointRecords = new List<TFLFileAPI.TFL_MEASURED_POINT_RECORD>();
            if (TFLFileAPI.TFLGetFirstMPoint(handle, ref currentPosition, ref MPointRecord,
                                    (UIntPtr)Marshal.SizeOf(MPointRecord)))
            {
                do
                {
                    MPointRecords.Add(MPointRecord);
                } while (
                    TFLFileAPI.TFLGetNextMPoint(handle, ref currentPosition, ref MPointRecord,
                                                (UIntPtr)Marshal.SizeOf(MPointRecord)));
            }


            CloseTFLAPI(handle);

            string tempStr;
            foreach (TFLFileAPI.TFL_DESIGN_POINT_RECORD record in DPointRecords)
            {
                tempStr = record.Name + "," + record.X.ToString(CultureInfo.InvariantCulture) + "," + record.Y.ToString(CultureInfo.InvariantCulture) + "," + record.Z.ToString(CultureInfo.InvariantCulture) + "," + record.Desc;
                returnStr.Add(tempStr);
            }
            foreach (TFLFileAPI.TFL_MEASURED_POINT_RECORD record in MPointRecords)
            {
                tempStr = record.Name + "," + record.MeasuredX.ToString(CultureInfo.InvariantCulture) + "," + record.MeasuredY.ToString(CultureInfo.InvariantCulture) + "," + record.MeasuredZ.ToString(CultureInfo.InvariantCulture) + "," + record.Desc;
                returnStr.Add(tempStr);
            }
            return returnStr;
        }

        public static List<string> ReadMEP(string Filename)
        {
            List<string> returnStr = new List<string>();
            LinkMEPAPI();
            MEPFileAPI.H_TLFILE handle = new MEPFileAPI.H_TLFILE();
            MEPFileAPI.TL_FILEREC filerec = new MEPFileAPI.TL_FILEREC();

            handle = MEPFileAPI.TLOpen(Filename, ref filerec, (UIntPtr)Marshal.SizeOf(filerec));
            if (handle.p == UIntPtr.Zero)
            {
                CloseMEPAPI(handle);
                return returnStr;
            }

           //Get the points coordinates
            MEPFileAPI.H_TLPOSITION currentPosition = new MEPFileAPI.H_TLPOSITION();
            MEPFileAPI.TL_POINTREC pointRecord = new MEPFileAPI.TL_POINTREC();

            List<MEPFileAPI.TL_POINTREC> pointRecords = new List<MEPFileAPI.TL_POINTREC>();
            if (MEPFileAPI.TLGetFirstPoint(handle, ref currentPosition, ref pointRecord,
                                    (UIntPtr)Marshal.SizeOf(pointRecord)))
            {
                do
                {
                    pointRecords.Add(pointRecord);

                } while (
                    MEPFileAPI.TLGetNextPoint(handle, ref currentPosition, ref pointRecord,
                                                (UIntPtr)Marshal.SizeOf(pointRecord)));
            }


            CloseMEPAPI(handle);

            string tempStr;

            foreach (MEPFileAPI.TL_POINTREC record in pointRecords)
            {
                tempStr = record.PointName + "," + record.X.ToString(CultureInfo.InvariantCulture) + "," + record.Y.ToString(CultureInfo.InvariantCulture) + "," + record.Z.ToString(CultureInfo.InvariantCulture) + "," + record.PointDesc;
                returnStr.Add(tempStr);
            }

            return returnStr;
        }
    }
}
