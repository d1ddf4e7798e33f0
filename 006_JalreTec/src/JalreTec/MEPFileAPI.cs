using System;
using System.Runtime.InteropServices;

namespace JalreTec
{
	/// <summary>
	/// P/Invoke declarations for the native layout point file library. Struct layout, field order
	/// and enum values must match what the library expects, because records cross the boundary by
	/// value and by ref.
	/// </summary>
	public class MEPFileAPI
	{
		/// <summary>
		/// The DLL is resolved at the first call into any extern below, not when the class loads,
		/// so a missing file or the wrong bitness surfaces there as DllNotFoundException or
		/// BadImageFormatException.
		/// </summary>
		const string TRIMBLE_LIB = "TrimbleLayoutAPI_MEP_3x64.dll";

		/* Constant definitions from the demo */

		public const short TL_POINT_NAME_NUM_CHARS_PLUS_NULL	= 17; 
		/// <summary>
		/// The *_PLUS_NULL sizes count the terminating null, so a point name holds at most 16
		/// characters and a description 24. The struct fields below repeat these sizes as literal
		/// SizeConst values, so change both together.
		/// </summary>
		public const short TL_POINT_DESC_NUM_CHARS_PLUS_NULL	= 25; 
		/// <summary>
		/// A layer name holds at most 256 characters. This size is used both by
		/// TL_LAYER_RECORD.Name and by TL_POINTREC.LayerName.
		/// </summary>
		public const short TL_LAYER_NAME_NUM_CHARS_PLUS_NULL	= 257; 
		public const short TL_LINE_DESC_NUM_CHARS_PLUS_NULL		= 25;
		public const short TL_ATTRIB_NUM_CHARS_PLUS_NULL		= 64;

		/* Type definitions from MEPFileAPIDotNet.cs */

		/* Handle to TL file */
		public struct H_TLFILE {
			/// <summary>
			/// This opaque pointer-sized handle is wrapped in its own struct so it cannot be passed
			/// where a position handle is expected.
			/// </summary>
			public UIntPtr p;
		} 

		/* Handle to position in TL file */
		public struct H_TLPOSITION {
			/// <summary>
			/// This cursor is filled in by TLGetFirstLayer or TLGetFirstPoint and then passed by
			/// ref to the matching GetNext call.
			/// </summary>
			public UIntPtr p;
		}

		/// <summary>
		/// Members are numbered from 0 in declaration order, and those integers are what native
		/// code receives. TL_ANG_UNIT_END only counts the real units.
		/// </summary>
		public enum TL_ANGUNITS {
			TL_Degrees,
			TL_Grads,
			TL_ANG_UNIT_END
		}

		/* Error Codes */
		public enum TL_ERROR_CODE {
			/// <summary>
			/// The native library returns these codes as plain integers by position, with
			/// TL_NoError at 0. Reordering or inserting a member would make every later code read
			/// as the wrong error.
			/// </summary>
			TL_NoError,
			TL_InvalidFileRecord,
			TL_CouldNotCreateFile,
			TL_CouldNotOpenFile,
			TL_InvalidHandle,
			TL_InvalidPointRecord,
			TL_PointNotFound,
			TL_CouldNotAddLayer,
			TL_LayerNotFound,
			TL_CouldNotDeletePoint,
			TL_DuplicatePointName,
			TL_DuplicateLayerName,
			TL_InvalidLayerName,
			TL_CouldNotDeleteLayer,
			TL_InvalidPosition,
			TL_NoPointsFound,
			TL_NoLayersFound,
			TL_EndOfPoints,
			TL_EndOfLayers,
			TL_CanNotDeleteLayer0,
			TL_CouldNotAddPoint,
			TL_CouldNotAddPolylineHeader,
			TL_NoPolylineHeaderFound,
			TL_EndOfPolylineHeaders,
			TL_CouldNotAddSegment,
			TL_EndOfPolylineSegments,
			TL_InvalidPathName,
			TL_InvalidRecordSize,
			TL_InvalidPointName,
			TL_StringTooLong,
			TL_InvalidCharacterInString,
			TL_InvalidFileFormat,
			TL_ErrorReadingFile,
			TL_NotValidForThisFileVersion,
			TL_FileWriteError,
			TL_CouldNotAddAttribute,
			TL_NoAttribFound,
			TL_EndOfAttributes,
			TL_CouldNotDelAttribute,
			TL_ERROR_END
		}

		/* TL file settings record */
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct TL_FILEREC {
			/// <summary>
			/// Both enums marshal as 4-byte ints, so the fields take 8 + 3 × 4 = 20 bytes, and
			/// sequential layout pads the record to 24 to keep the double aligned.
			/// </summary>
			public double		ScaleFactor;	/* Scale Factor for Coordinates */
			public TL_UNITS		Units;			/* Units - Meters or Feet */
			public TL_ANGUNITS	DispAngUnits;	/* Display coordinate angle units in Degs or Grads */
			public TL_UNITS     DispUnits;      /* Display coordinate units */
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct TL_LAYER_RECORD {
			public Guid		ID;												// unique ID for layer
			/// <summary>
			/// With CharSet.Unicode, SizeConst counts UTF-16 characters rather than bytes, so 257
			/// characters occupy 514 bytes inline. Longer strings are cut to 256 characters plus
			/// the null when marshalled.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string	Name;											// Name of the layer
		}

		/* Point Record */
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct TL_POINTREC {
			public Guid ID;													// unique ID for point (error in MEP v3.1 file spec is wrong)
			/// <summary>
			/// Names longer than 16 characters are truncated here before native code sees them. Two
			/// names that differ only after the 16th character therefore arrive as the same name.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
			public string PointName;										/* Point Name */
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]			/* Buffer length must include 1 extra for the null */
			public string PointDesc;										/* Point Description */
			public double X, Y, Z;											/* Coordinates */
			/// <summary>
			/// Inside a struct, a bool with default marshaling becomes a 4-byte Win32 BOOL, not a
			/// single byte.
			/// </summary>
			public bool IsStaked;											/* TRUE or FALSE */
			/// <summary>
			/// In the marshalled layout, the Guid takes 16 bytes, PointName 34 and PointDesc 50, so
			/// X starts at offset 104 after padding. IsStaked sits at 128, and StakedX is aligned
			/// to 136.
			/// </summary>
			public double StakedX, StakedY, StakedZ;						/* Coordinates */
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public string LayerName;										/* Layer Name */
		}

		/* Enum for point units */
		public enum TL_UNITS {
			/// <summary>
			/// Native code receives the values 0, 1 and 2 in this order. TL_UNIT_END only counts
			/// the real units.
			/// </summary>
			TL_Meters,
			TL_Feet,
			TL_USFeet,
			TL_UNIT_END
		}

		/* TL File format */
		public enum  TL_FORMAT {
			/// <summary>
			/// These explicit numbers are passed straight through as the Version argument of
			/// TLCreate, so they must not be renumbered.
			/// </summary>
			TL_0 = 0,
			TL_3 = 3,
			TL_4 = 4,
			TL_5 = 5
		}

		/**********************
		* TLFile Management
		**********************/
		[DllImport(TRIMBLE_LIB)]
		public static extern void TLInit();

		[DllImport(TRIMBLE_LIB)]
		public static extern void TLExit();
  
		/**
		* This function is called to get the current TL error code.
		*
		* @param                - Handle for the file
		* @return ERROR_CODE    - Current Error Code:
		*							TL_NoError:		No error 
		*							Other codes:	Error codes has occurred
		*/    
		[DllImport(TRIMBLE_LIB)]
		public static extern TL_ERROR_CODE TLGetErrorString(H_TLFILE hFile);


		/**
		* This function creates a new TLFile (GPF Format).
		*
		* For more information see Chapter 2.2 ("Function Definitions") in the
		* "Imaging Development" whitepaper
		*
		* @param FileNamePath   - Path of the file to be created
		* @param SettingsRecord - data set containing information on
		*							coordinate scale factor
		*							coordinate units			(TL_Meters or TL_Feet)
		*							angle display units			(TL_Degrees or TL_Grads)
		*							coordinate display units	(TL_Meters, TL_Feet or TL_USFeet)
		* @param Version		- TL File version to save as, this parameter is optional.
		*							if(Version is not given)then
		*							if(Scale is 1.0 AND TL_Units == TL_Meters AND TL_DispAngUnits == TL_Degrees)then
		*								version = GPF_0
		*							else
		*								version = GPF_2
		*							endif
		* @param RecordSize     - size of the above data structure
		*							ie. sizeof(recordSettings)
		*
		* @return TL_ERROR		- TL_NoError:	No error
		*						- Otherwise		An error,
		*/
		[DllImport(TRIMBLE_LIB, CharSet=CharSet.Unicode)]
		public static extern H_TLFILE TLCreate(
			[MarshalAs(UnmanagedType.LPTStr)]string FileNamePath, //LPCSTR
			TL_FILEREC Record,  /* data set containing information on ScaleFactor, Coord Units, Angle Units and coordinate display units */
			TL_FORMAT Version, /* Version of TL File format to save to - Default version is current version */
			UIntPtr RecordSize
			);
  
		/**
		* This function opens an existing TLFile (GPF Format).
		*
		* For more information see Chapter 2.2 ("Function Definitions") in the
		* "Imaging Development" whitepaper
		*
		* @param FileNamePath   - Path of the file to be opened
		* @param Record			- data set containing information on; ScaleFactor, Coord Units, Angle Units and coordinate display units
		* @param RecordSize     - size of the above data structure
		*							ie. sizeof(recordSettings)
		*
		* @return H_TLFILE		- INVALID_HANDLE	An error,
		*						- Otherwise			handle to TL file
		*/
		[DllImport(TRIMBLE_LIB, CharSet=CharSet.Unicode)]
		public static extern H_TLFILE TLOpen(
			[MarshalAs(UnmanagedType.LPTStr)]string FileNamePath, //LPCSTR
			ref TL_FILEREC Record, /* data set containing information on ScaleFactor, Coord Units, Angle Units and coordinate display units */
			UIntPtr RecordSize
			);
  
		/**
		* This function closes the TLFile.
		*
		* @param hFile          - Handle to the file to be closed
		*
		*/
		[DllImport(TRIMBLE_LIB)]
		public static extern void TLClose(ref H_TLFILE hFile);

		/**
		 * This function adds a new layer to the TL file.
		 *
		 * @param hFile          - Handle to TL file
		 * @param Record         - Description of layer to add
		 * @param RecordSize     - Size of layer record
		 *
		 * @return TRUE or FALSE
		 *
		 */
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLAddLayer(H_TLFILE hFile, TL_LAYER_RECORD Record, UIntPtr RecordSize);

		/**
		 * This function gets the first layer in the file.
		 * 
		 * @param hFile - Handle to TL file
		 * @param Pos - Position of the layer
		 * @param Record - Description of layer to add
		 * @param RecordSize - Size of layer record
		 * 
		 * @return TRUE or FALSE
		 */
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLGetFirstLayer(H_TLFILE hFile, ref H_TLPOSITION Pos, ref TL_LAYER_RECORD Record, UIntPtr RecordSize);

		/**
		 * This function gets the next layer in the file. To iterate through the layers the first time, this function needs
		 * to be called from the TLGetFirstLayer() function.
		 *
		 * @param hFile - Handle to TL file
		 * @param Pos - Position of the layer. This is set from the TLGetFirstLayer() first time called
		 * @param Record - Description of layer to add
		 * @param RecordSize - Size of layer record
		 *
		 * @return TRUE or FALSE
		 */
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLGetNextLayer(H_TLFILE hFile, ref H_TLPOSITION Pos, ref TL_LAYER_RECORD Record, UIntPtr RecordSize); 

		/**
		* This function adds a new point into the TL file.
		*
		* @param hFile          - Handle to TL file
		* @param Record			- Description of point to add
		* @param RecordSize     - Size of point record
		*
		* @return TRUE or FALSE
		*
		*/
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLAddPoint(H_TLFILE hFile, ref TL_POINTREC Record, UIntPtr RecordSize); 
		

		/**
		* This function returns a new point from the TL file.
		*
		* @param hFile          - Handle to TL file
		* @param Record			- Pointer to a point to be returned
		* @param RecordSize     - Size of point record
		* @param CoordSpaceID	- The ID of the coordinate space the point is to be returned in (the current CoordSpaceID)
		* 
		* @return TRUE or FALSE
		*
		*/
		[DllImport(TRIMBLE_LIB, CharSet=CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLGetPoint(H_TLFILE hFile,
			[MarshalAs(UnmanagedType.LPTStr)]string PointName, 
			ref TL_POINTREC Record, 
			UIntPtr RecordSize,
			Guid CoordSpaceID);

		/**
		* This function returns the first point in the file.
		*
		* @param hFile          - Handle to TL file
		* @param Pos			- Pointer to position in file, used for accessing next points
		* @param Record			- Pointer to a point
		* @param RecordSize     - Size of point record
		*
		* @return TRUE or FALSE
		*
		*/
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLGetFirstPoint(H_TLFILE hFile, ref H_TLPOSITION Pos, ref TL_POINTREC Record, UIntPtr RecordSize);

		/**
		* This function returns the next point in the file.
		* TLGetFirstPoint must of already been called to set 'Pos'
		*
		* @param hFile          - Handle to TL file
		* @param Pos			- Pointer to position in file, used for accessing next points
		* @param Record			- Pointer to a point
		* @param RecordSize     - Size of point record
		*
		* @return TRUE or FALSE
		*
		*/
		[DllImport(TRIMBLE_LIB)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool TLGetNextPoint(H_TLFILE hFile, ref H_TLPOSITION Pos, ref TL_POINTREC Record, UIntPtr RecordSize);
		
		/**
		* This function returns the number of points in file.
		*
		* @param hFile          - Handle to TL file
		*
		* @return Number of Points in file
		*
		*/
		[DllImport(TRIMBLE_LIB, CharSet=CharSet.Unicode)]
		public static extern uint TLGetNumPoints(H_TLFILE hFile);

		/**
		* This function generates a GUID (globally unique identifier) which is ready to use, but
		* can be further changed by the user if required. A function is needed to generate a GUID
		* because knowledge of the GUID generation process is proprietary.
		*
		* Returns the GUID
		*/
		[DllImport(TRIMBLE_LIB)]
		public static extern Guid TLGenerateGUID();

		/**
		* This function returns the last error to happen for this file
		*
		* @param hFile          - Handle to TL file
		* @param ErrorString	- String to be filled in
		* @param ErrorLength	- Length of String to be filled in
		*
		* @return TL_ERROR_CODE
		*
		*/
		[DllImport(TRIMBLE_LIB, CharSet=CharSet.Unicode)]
		public static extern TL_ERROR_CODE TLGetError(H_TLFILE hFile, [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder ErrorString, UIntPtr ErrorLength);
	}
}
