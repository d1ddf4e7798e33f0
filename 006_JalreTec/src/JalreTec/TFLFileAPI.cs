using System;
using System.Runtime.InteropServices;

namespace JalreTec
{

    public class TFLFileAPI
    {
        /// <summary>
        /// Includes the leading dot, so it can be compared directly with Path.GetExtension.
        /// </summary>
        public const string TFL_FILE_EXTENSION = ".tfl";

        // Exterior buffer lengths, including NULL
        public const Int16 TFL_CSPACE_NAME_NUM_CHARS_PLUS_NULL = 32;
        /// <summary>
        /// One slot is kept for the terminator, so a point name holds at most 16 characters. The
        /// same rule applies to the other _PLUS_NULL sizes, for example 24 characters for a
        /// description.
        /// </summary>
        public const Int16 TFL_POINT_NAME_NUM_CHARS_PLUS_NULL = 17;
        public const Int16 TFL_DESC_NUM_CHARS_PLUS_NULL = 25;
        public const Int16 TFL_ATTRIB_NUM_CHARS_PLUS_NULL = 64;
        public const Int16 TFL_LAYER_NAME_NUM_CHARS_PLUS_NULL = 257;
        /// <summary>
        /// Size in bytes of one blob part. A value larger than this spreads over several parts
        /// numbered by BlobPartID.
        /// </summary>
        public const Int16 TFL_LINKED_BLOB_BUFFER_SIZE = 128;
        public const Int16 TFL_MAX_PATH = 260;

        public const int MEASURED_PT = 0;
        public const int BACKSIGHT_PT = 1;
        public const int RESECTION_1 = 2;
        public const int RESECTION_2 = 3;

        /// <summary>
        /// The DllImport attributes below repeat this file name as a literal, so changing the
        /// constant alone does not change which library they load.
        /// </summary>
        private const string TRIMBLE_LIB = "Trimble.FieldLink.FileLibrary.x64.dll";

        /// <summary>
        /// Values count up from NoError = 0 in declaration order, for example InvalidFileRecord = 1
        /// and CouldNotCreateFile = 2. Inserting or reordering a member renumbers every code after
        /// it, so the order must stay as the native library returns them.
        /// </summary>
        public enum TFL_ERROR_CODE
        {
            NoError = 0, // no error
            InvalidFileRecord, // invalid parameter to create file
            CouldNotCreateFile, // could not create file
            CouldNotOpenFile, // could not open the file
            InvalidHandle, // bad file handle
            InvalidPointRecord, // invalid parameter
            PointNotFound, // point with that name not found
            CouldNotAddLayer, // could not add a new layer
            LayerNotFound, // layer with the specified name not found
            CouldNotDeletePoint, // the point could not be deleted
            DuplicatePointName, // a point with that name already exists
            DuplicateLayerName, // a layer with that name already exists
            InvalidLayerName, // the layer name is invalid
            InvalidName, // the name is invalid
            CouldNotDeleteLayer,// layer could not be deleted
            InvalidPosition, // invalid file position
            NoPointsFound, // no points in file
            NoLayersFound, // no layers in file
            EndOfPoints, // reached end of points
            EndOfLayers, // reached end of layers
            CanNotDeleteLayer0, // cannot delete the init. layer (layer zero)

            CouldNotAddPoint, // could not add a point
            CouldNotAddPolylineHeader, // could not add a polyline
            NoPolylineHeaderFound, // no polyline headers in the file
            EndOfPolylineHeaders, // reached the end of the polyline segments
            CouldNotAddSegment, // could not add a polyline headers
            EndOfPolylineSegments, // reached the end of the polyline segments
            InvalidPathName, // bad path name for the source DXF file
            InvalidRecordSize, // bad record size when calling
            StringTooLong, // a string being passed was too long
            InvalidCharacterInString, // when adding a layer name, certain characters are not permitted
            InvalidFileFormat, // file format is invalid
            ErrorReadingFile, // could not read from file
            CouldNotAddCSpace, // could not add a coordinate space
            DuplicateCSpaceName, // two coordinate spaces cannot have the same name
            CSpaceNotFound, // coordinate space not found
            NoCSpaceFound, // no coordinate space found
            EndOfCSpace, // reached the end of the coordinate space
            InvalidCoordSpaceGUID, // an point, or polyline, is pointing to a non existant GUID
            CouldNotDeleteStation, // could not delete the requested station

            InvalidGUID, // bad GUID passed to GetPoint, GetLine, or Getcoordinate space
            CouldNotAddLine, // could not add a line
            CouldNotDeleteLine, // could not delete the line

            NoLineFound, // no line in file
            EndOfLines, // reached end of lines
            InvalidCoordSpace, // record coordinate space not found
            NoAreasFound, // no areas in file
            EndOfAreas, // reached end of areas
            AreaNotFound, // area with the specified name not found
            CouldNotAddArea, // could not add a area in this file
            CouldNotAddArc, // arc can not be added
            CouldNotDeleteArc, // requested arc could not be deleted
            NoArcFound, // no arc found
            EndOfArcs, // reach the end of arcs
            FileWriteError, // back write error
            RecordNotFound, // record not found
            
            CouldNotAddAttribute, // could not add the attribute
            NoAttributeFound, //  no attributes found in this file
            EndOfAttributes, // reached the end of the attributes
            CouldNotDelAttribute, // could not delete the attribute

            NotValidForThisFileVersion, // this request is not valid for this file version
            NoAttribFound, // no attributes related to the requested ID

            CouldNotAddBlob, // could not add the requested blob
            NoBlobFound, // no blobs in the file
            EndOfBlobs, // reached the end of the blobs

            /// <summary>
            /// One past the last real code, so a value at or above ERROR_END is outside the known
            /// range.
            /// </summary>
            ERROR_END
        }; // un-defined begin error value

        public enum TFL_APP_GEN_TYPE
        {
            Undefined = 0,
            HLayout = 1,
            VLayout = 2,
            AsBuilt = 3,
            MeasRecord = 4,
            StationSetup = 5,
            /// <summary>
            /// One past the last real type, usable as a range bound and not as a record value.
            /// </summary>
            APP_TYPE_END = 6
        };

        // Current File Version
        public enum TFL_FORMAT
        {
            /// <summary>
            /// Passed to TFLCreate to choose the on-disk format of a new file.
            /// </summary>
            FORMAT_0 = 0,	// 2000
            FORMAT_1 = 1		// 2014
        };

        public enum TFL_POINT_TYPE
        {
            DesignPoint = 0,
            MeasuredPoint = 1
        };

        public enum TFL_LOCATION
        {
            OverAPoint = 0,
            Anywhere = 1,
            /// <summary>
            /// One past the last real location, usable as a range bound only.
            /// </summary>
            LOCATION_END = 2
        };

        [Flags]
        public enum TFL_STATION_RECORD_FLAGS
        {
            /// <summary>
            /// Is2D is zero, so HasFlag(Is2D) is always true. A record is 2D when the Is3D bit is
            /// clear.
            /// </summary>
            Is2D = (0x00000000),
            Is3D = (0x00000001),
            IsVertical = (0x00000002)
        }

        /// <summary>
        /// Opaque handle returned by TFLCreate or TFLOpen. It is a value type, so copies share the
        /// same native object. TFLClose takes it by ref and can change only the copy passed in.
        /// </summary>
        public struct H_TFLFILE
        {
            public UIntPtr p;     // a pointer to a class that actually  
        }
            // implements the API In this case it is a 
            // TFLPointList class Each of the Functions below require a 
            // handle object to be available.
        public struct H_TFLPOSITION
        {
            public UIntPtr p;     // a pointer to a class that actually implements the API 
        } // In this case a pointer locates the different points due to object enumeration


        /// <summary>
        /// Field order and types must match the native record byte for byte. With CharSet.Unicode,
        /// ByValTStr stores SizeConst UTF-16 characters inline, so CADPathName takes 260 characters
        /// (520 bytes) and holds at most 259 characters plus the terminator. Longer strings are cut
        /// off.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_FILEREC
        {
            public Double ScaleFactor;	// scale factor applied to every value when reading the file i.e. car to metres or feet.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_MAX_PATH)]
            public String CADPathName;	// the path name to the CAD file
            public uint NumberOfPoints;	// the number of points in a design file
            public uint NumberOfLines;	// the number of lines in a design file
            public uint NumberOfArcs;
            public SYSTEMTIME LastModifed;	// last modified
            public SYSTEMTIME CreatedTime;	// created time
        }

        public struct SYSTEMTIME
        {
            /// <summary>
            /// Each field is marshalled as an unsigned 16-bit value, so the struct is eight 2-byte
            /// fields, 16 bytes in all, and the native side reads it in this order.
            /// </summary>
            [MarshalAs(UnmanagedType.U2)]
            public short Year;
            [MarshalAs(UnmanagedType.U2)]
            public short Month;
            [MarshalAs(UnmanagedType.U2)]
            public short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            public short Day;
            [MarshalAs(UnmanagedType.U2)]
            public short Hour;
            [MarshalAs(UnmanagedType.U2)]
            public short Minute;
            [MarshalAs(UnmanagedType.U2)]
            public short Second;
            [MarshalAs(UnmanagedType.U2)]
            public short Milliseconds;
            public SYSTEMTIME(System.DateTime dt)
            {
                // ToUniversalTime treats a DateTime of kind Unspecified as local time, so every
                // field here holds UTC. For example, 10:00 local at UTC+2 is stored as Hour 8, and
                // a time just after midnight local can move Day, Month or Year back by one.
                dt = dt.ToUniversalTime();  // SetSystemTime expects the SYSTEMTIME in UTC
                Year = (short)dt.Year;
                Month = (short)dt.Month;
                // The cast gives Sunday = 0 through Saturday = 6, the same numbering SYSTEMTIME
                // uses.
                DayOfWeek = (short)dt.DayOfWeek;
                Day = (short)dt.Day;
                Hour = (short)dt.Hour;
                Minute = (short)dt.Minute;
                Second = (short)dt.Second;
                Milliseconds = (short)dt.Millisecond;
            }
        }

        // Arc Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_ARC_RECORD
        {
            public Guid ID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_DESC_NUM_CHARS_PLUS_NULL)]
            public string Desc;
            public Guid StartPointID;
            public Guid EndPointID;
            /// <summary>
            /// I1 marshals the bool as a single byte. Without it, the default 4-byte Win32 BOOL
            /// would shift every field after it.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool IsLeft;
            public Double RadiusPointX;
            public Double RadiusPointY;
            public Double Radius;
            public int FutureUse;
        }

        // file attrib Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_ATTRIBREC
        {
            /// <summary>
            /// AttachToID is the record this attribute describes. TFLDelAllAttribs removes
            /// attributes by this value.
            /// </summary>
            public Guid ID;                                                                 // Link to what this attribute is for
            public Guid AttachToID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_ATTRIB_NUM_CHARS_PLUS_NULL)]
            public String  DisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_ATTRIB_NUM_CHARS_PLUS_NULL)]
            public String  ValueText;
            public int DisplaySeq;
            public int Reserved;
        }

        // Coordinate space Record - Coordinate Space is defined by the "well known" text in the CSTypes.cs file
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_COORD_SPACE_RECORD
        {
            public Guid ID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_CSPACE_NAME_NUM_CHARS_PLUS_NULL)]
            public string Name;									// the displayed name of the coordinate space 
            public int FutureUse;
        }

        // Design point Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_DESIGN_POINT_RECORD
        {
            public Guid ID;
            public Guid CoordSpaceID;	// should have an assocatied coordinate space.  If this is not specified (i.e. Guid None) then the current default will be used
            public Guid LayerID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_POINT_NAME_NUM_CHARS_PLUS_NULL)]
            public String  Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_DESC_NUM_CHARS_PLUS_NULL)]
            public String  Desc;
            public Double X;	 // value stored in file
            public Double  Y;
            public Double  Z;
            public int FutureUse;
        }

        // Blob Record 
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_LINKED_BLOB_RECORD
        {
            public Guid ID;   // feature id this is for.  No GUID no blob information will be returned.
            public uint FeatureType;   // Feature type in the file .e.g. PSM, MessageRecord
            public uint BlobPartID;   // 0 Start
            public uint ValidDataSize;   // Size of data with valid data in DataBuffer - TFL_LINKED_BLOB_BUFFER_SIZE when more records follow
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = TFL_LINKED_BLOB_BUFFER_SIZE)]
            public byte[] DataBuffer;
            public uint NextFilePosition;
        }

        // Layer record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_LAYER_RECORD
        {
            public Guid ID;
            public Guid CoordSpaceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_LAYER_NAME_NUM_CHARS_PLUS_NULL)]
            public String Name;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsVisible;
        }

        // line Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_LINE_RECORD
        {
            public Guid ID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_DESC_NUM_CHARS_PLUS_NULL)]
            public string Desc;
            public Guid StartPointID;
            public Guid EndPointID;
            public int FutureUse;
        }

        // Measured Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_MEASURED_POINT_RECORD
        {
            public Guid  ID;
            public Guid  CoordSpaceID;
            public Guid  LayerID;
            /// <summary>
            /// Guid.Empty leaves the measured point unlinked. The same rule applies to StationID.
            /// </summary>
            public Guid  DesignPtID;  // link back to the design point (GUID.NULL) if this isn't linked to a design point
            public Guid  StationID;   // link to the station pt (GUID.NULL) if this isn't linked to a Station point
            public Double DesignX;
            public Double DesignY;
            public Double DesignZ;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_POINT_NAME_NUM_CHARS_PLUS_NULL)]
            public String Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_DESC_NUM_CHARS_PLUS_NULL)]
            public String Desc;
            public Double MeasuredX;
            public Double MeasuredY;
            public Double MeasuredZ;
            public Double HR;
            public Double HA;
            public Double VA;
            public Double SD;
            public Double PPM;
            public Double BenchmarkOffset;
            public int PointType;
            public TFL_APP_GEN_TYPE AppGenType;
            public int  Year;
            public int  Month;
            public int  Day;
            public int  Hour;
            public int  Min;
            public int  Sec;
            public int FutureUse;
        }

        // Station Record
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TFL_STATION_RECORD
        {
            public Guid ID;
            public Guid CoordSpaceID;
            public Guid LayerID;
            public Double X;
            public Double Y;
            public Double Z;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_POINT_NAME_NUM_CHARS_PLUS_NULL)]
            public String Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = TFL_DESC_NUM_CHARS_PLUS_NULL)]
            public String Desc;
            public TFL_STATION_RECORD_FLAGS Flags;
            public Double HI;
            public TFL_LOCATION SetupLocation;
            public int Year;
            public int Month;
            public int Day;
            public int Hour;
            public int Min;
            public int Sec;
            public int FutureUse;
        }

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern void TFLInit();

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern void TFLExit();

        /// <summary>
        /// Gives the reason after a call on this handle returns false or an empty handle, for
        /// example DuplicatePointName from TFLAddDPoint.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern TFL_ERROR_CODE TFLGetError(H_TFLFILE hFile);

        //File Level Prototypes
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern System.Guid TFLGenerateGUID();

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        public static extern H_TFLFILE TFLCreate(string FileNamePath, TFL_FILEREC Record, TFL_FORMAT Version, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        public static extern H_TFLFILE TFLOpen(string FileNamePath, ref TFL_FILEREC Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern void TFLClose(ref H_TFLFILE hFile);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetCurrentFileInformation(H_TFLFILE hFile, ref TFL_FILEREC Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        public static extern void TFLGetInformation(string FileNamePath, ref TFL_FILEREC Record, UIntPtr RecordSize);

        /// <summary>
        /// Compare the result with TFL_FORMAT by casting, for example (TFL_FORMAT)1 is FORMAT_1.
        /// Some calls fail with NotValidForThisFileVersion on the other format.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern UInt16 TFLGetFileFormat(H_TFLFILE hFile);

        // Manage Source DXF file path
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLSetDXFPath(H_TFLFILE hFile, string DXFPathName);

        /// <summary>
        /// The StringBuilder needs a capacity of at least StringLen characters. TFL_MAX_PATH is
        /// enough for a path stored in TFL_FILEREC.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetDXFPath(H_TFLFILE hFile, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder DXFPathName, uint StringLen);

        // suspend write support for batch operations.
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern void TFLSuspendWrite(H_TFLFILE hFile);

        /// <summary>
        /// Ends the batch started by TFLSuspendWrite on the same handle.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern void TFLResumeWrite(H_TFLFILE hFile);

        // all operations in this library are all based upon a either a passed coordinate space 
        // id or the default.
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetDefaultCSpace(H_TFLFILE hFile, ref TFL_COORD_SPACE_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetCSpace(H_TFLFILE hFile, Guid ID, ref TFL_COORD_SPACE_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstCSpace(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_COORD_SPACE_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextCSpace(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_COORD_SPACE_RECORD Record, UIntPtr RecordSize);

        /// <summary>
        /// Counts come from the open file, so they change as records are added or deleted.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern uint TFLGetNumSpaces(H_TFLFILE hFile);

        // Design Points
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLDelPoint(H_TFLFILE hFile, Guid PointID, TFL_POINT_TYPE Type, Guid CoordSpaceID);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddDPoint(H_TFLFILE hFile, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetDPoint(H_TFLFILE hFile, string PointName, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize, Guid CoordSpaceID);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetDesignPoint(H_TFLFILE hFile, Guid PointID, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize, Guid CoordSpaceID);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstDPoint(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextDPoint(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLOverwriteDPoint(H_TFLFILE hFile, ref TFL_DESIGN_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        public static extern uint TFLGetNumberDPoints(H_TFLFILE hFile);

        // Measured Points
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddMPoint(H_TFLFILE hFile, ref TFL_MEASURED_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetMeasuredPoint(H_TFLFILE hFile, Guid PointID, ref TFL_MEASURED_POINT_RECORD Record, UIntPtr RecordSize, Guid CoordSpaceID);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstMPoint(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_MEASURED_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextMPoint(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_MEASURED_POINT_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLOverwriteMPoint(H_TFLFILE hFile, ref TFL_MEASURED_POINT_RECORD Record, UIntPtr RecordSize);

        // Station Points
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddStation(H_TFLFILE hFile, ref TFL_STATION_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstStation(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_STATION_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextStation(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_STATION_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern uint TFLGetNumStations(H_TFLFILE hFile);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLOverwriteStation(H_TFLFILE hFile, ref TFL_STATION_RECORD Record, UIntPtr RecordSize);

        // Design Lines
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddLine(H_TFLFILE hFile, TFL_LINE_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstLine(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LINE_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextLine(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LINE_RECORD Record, UIntPtr RecordSize);

        /// <summary>
        /// Takes an ID, not a line record. The plural name means every line linked to that ID is
        /// removed. TFLDeleteArcs works the same way for arcs.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLDeleteLines(H_TFLFILE m_hFile, Guid LinkedID);

        // Design Arcs
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddArc(H_TFLFILE hFile, TFL_ARC_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstArc(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_ARC_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextArc(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_ARC_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLDeleteArcs(H_TFLFILE m_hFile, Guid LinkedID);

        // Link Blob Support
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddBlob(H_TFLFILE hFile, TFL_LINKED_BLOB_RECORD Record, int RecordSize); 

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstBlob(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LINKED_BLOB_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextBlob(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LINKED_BLOB_RECORD Record, UIntPtr RecordSize);

        // Layer Support
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddLayer(H_TFLFILE hFile, TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetLayer(H_TFLFILE hFile, string LayerName, ref TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetLayerRecord(H_TFLFILE hFile, Guid ID, ref TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstLayer(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextLayer(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        /// <summary>
        /// Layer zero cannot be deleted. The library reports CanNotDeleteLayer0 when asked to.
        /// </summary>
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLDeleteLayer(H_TFLFILE hFile, Guid ID, Guid CoordSpaceID);

        // over write an existing layer record.  All values including the display flag will be over-written 
        // currently only the display flag and name my be overwritten 
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLOverwriteLayer(H_TFLFILE hFile, ref TFL_LAYER_RECORD Record, UIntPtr RecordSize);

        // Change the visibility of all layers
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLChangeVisibilityOnAllLayers(H_TFLFILE hFile, bool Visibile);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        public static extern uint TFLGetNumLayers(H_TFLFILE hFile);

        // Attribute Support
        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLAddAttrib(H_TFLFILE hFile, TFL_ATTRIBREC Record, UIntPtr RecordSize);


        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetFirstAttrib(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_ATTRIBREC Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLGetNextAttrib(H_TFLFILE hFile, ref H_TFLPOSITION Pos, ref TFL_ATTRIBREC Record, UIntPtr RecordSize);

        [DllImport("Trimble.FieldLink.FileLibrary.x64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TFLDelAllAttribs(H_TFLFILE hFile, Guid AttachedToID);

    }
}
