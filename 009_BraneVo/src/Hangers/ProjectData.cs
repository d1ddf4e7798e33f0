/*
 * Holds per-drawing project state: the AutoCAD Document, lists of location points, control points
 * and systems, and text settings such as layer, block and tag affixes. All of it is exposed as
 * plain fields or pass-through properties. The constructor sets starting values so that no list or
 * string property is null on a new instance. Later changes are not validated here.
 */
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DRADATOR;
using DRADATOR.Model;

namespace Hangers;

public sealed partial class ProjectData
{
	public List<LocationPoint> LocationPoints;

	public List<BuildingControlPoint> ControlPoints;

	public Document Document;

	public List<MEPsystem> Systems;

	public DbRecordKind Units;

	public bool IsModified;

	public bool IsLocked;

	public bool HasCodeMap;

	public bool IsExported;

	private int scale;

	public string separator;

	private bool isReady;

	private string layerName;

	private string blockName;

	private string tagPrefix;

	private string tagSuffix;

	private string zoneName;

	private string roomName;

	private string systemCode;

	private string noteText;

	/// <summary>
	/// Defaults to the invariant culture, so text formatted or parsed with it does not depend on
	/// the user's locale.
	/// </summary>
	public CultureInfo Culture = CultureInfo.InvariantCulture;

	/// <summary>
	/// Fixed default name for the code map store file; HasCodeMap starts false whether or not such
	/// a file exists.
	/// </summary>
	private string codeMapStoreFile = "CodeMapStore0001.dat";

	private AutoMapItemCollection autoMapItems = new AutoMapItemCollection();

	public int Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public bool IsReady
	{
		get
		{
			return isReady;
		}
		set
		{
			isReady = value;
		}
	}

	public string LayerName
	{
		get
		{
			return layerName;
		}
		set
		{
			layerName = value;
		}
	}

	public string BlockName
	{
		get
		{
			return blockName;
		}
		set
		{
			blockName = value;
		}
	}

	public string TagPrefix
	{
		get
		{
			return tagPrefix;
		}
		set
		{
			tagPrefix = value;
		}
	}

	public string TagSuffix
	{
		get
		{
			return tagSuffix;
		}
		set
		{
			tagSuffix = value;
		}
	}

	public string ZoneName
	{
		get
		{
			return zoneName;
		}
		set
		{
			zoneName = value;
		}
	}

	public string RoomName
	{
		get
		{
			return roomName;
		}
		set
		{
			roomName = value;
		}
	}

	public string SystemCode
	{
		get
		{
			return systemCode;
		}
		set
		{
			systemCode = value;
		}
	}

	public string NoteText
	{
		get
		{
			return noteText;
		}
		set
		{
			noteText = value;
		}
	}

	public ProjectData(Document document)
	{
		Document = document;
		LocationPoints = new List<LocationPoint>();
		ControlPoints = new List<BuildingControlPoint>();
		Systems = new List<MEPsystem>();
		noteText = "";
		systemCode = "";
		layerName = "";
		blockName = "";
		tagPrefix = "";
		tagSuffix = "";
		zoneName = "";
		roomName = "";
		// Every state flag starts false, so a new project is unmodified, unlocked, not exported
		// and without a code map.
		IsModified = false;
		// Units starts as DbRecordKind.Cross and scale as 1, and the separator defaults to a
		// comma.
		Units = DbRecordKind.Cross;
		scale = 1;
		separator = ",";
		HasCodeMap = false;
		IsLocked = false;
		IsExported = false;
	}
}
