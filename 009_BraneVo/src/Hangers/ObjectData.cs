/*
 * Holds the settings and working state for one hanger-point placement run in AutoCAD, plus
 * per-profile point settings. PlacementOptions keeps run flags, the active Document, a list of MEP
 * systems, five PipeHangerTable sets, layer and point names, numeric codes, gap and offset values,
 * and report text. Its constructor fills most defaults, and several integer codes come from calls
 * made at construction time. Every property except LayerPrefix simply stores and returns its
 * field. PointProfile extends HangerSpec with repeat, offset, visibility, scale and size settings,
 * and PointProfileList collects profiles. Nothing here is synchronized, so callers share and
 * mutate one instance freely.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR;
using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using JalreTec;

namespace Hangers
{
	/// <summary>
	/// Public fields hold run state and shared collections, and private fields sit behind
	/// pass-through properties. No setter validates its input, so ranges such as gaps, offsets,
	/// Count or MaxPoints depend entirely on callers.
	/// </summary>
	public sealed class PlacementOptions
	{
		/// <summary>
		/// IsRunning and IsCancelled are never assigned in the constructor and so start false.
		/// IsReady starts true and IsBusy false.
		/// </summary>
		public bool IsRunning;
		public bool IsCancelled;
		public bool IsReady;
		public bool IsBusy;
		public string StatusText;
		/// <summary>
		/// ActiveDocument and the five PipeHangerTable fields are not assigned by the constructor
		/// and stay null until a caller sets them.
		/// </summary>
		public Document ActiveDocument;
		public List<DRADATOR.MEPsystem> MepSystems;
		public PipeHangerTable HangerSet;
		public PipeHangerTable SleeveSet;
		public PipeHangerTable WallSet;
		public PipeHangerTable ControlSet;
		public PipeHangerTable ExtraSet;
		private ProgressMeter progressMeter;
		private double insertX;
		private double insertY;
		private string ductHangerLayer;
		private string pipeHangerLayer;
		private string sleeveLayer;
		private string wallLayer;
		private string hangerLayer;
		private string electricalHangerLayer;
		private string controlLayer;
		private string ductHangerName;
		private string pipeHangerName;
		private string sleeveName;
		private string wallName;
		/// <summary>
		/// Starts at -1 in the constructor, a value no list index can take.
		/// </summary>
		private int lastIndex;
		private DRADATOR.MEPsystem systemType;
		private string hangerName;
		private string hangerPointName;
		private string controlName;
		private int mode;
		private bool createLayers;
		private bool showPoints;
		private bool allowDuplicates;
		private bool autoInsert;
		private bool reverseOrder;
		private bool verbose;
		private bool preview;
		private bool skipInvalid;
		/// <summary>
		/// minimumGap starts at 0.0 and maximumGap is left at its default 0.0. Nothing here keeps
		/// the minimum below the maximum.
		/// </summary>
		private double minimumGap;
		private double maximumGap;
		private double startOffset;
		private double endOffset;
		private double angle;
		private int count;
		private string exportLayer;
		private string exportFile;
		private string importFile;
		private string sourceName;
		private bool showLabels;
		private double margin;
		private double resolution;
		private string titleText;
		private string notePrefix;
		private string suffixText;
		private string headerText;
		private string footerText;
		private string labelFormat;
		private string reportPath;
		private string reportFile;
		private string templatePath;
		private string templateName;
		/// <summary>
		/// Uses the same enum as PointComparer's pattern but defaults to None. That value matches
		/// no case in PointComparer.Compare, so both distances stay 0 there and every pair compares
		/// equal.
		/// </summary>
		private PipeStatusKind corner;
		private double pointsPerInch;
		private int ductCode;
		private int pipeCode;
		private int conduitCode;
		private int maxPoints;
		private int sleeveCode;
		private int wallCode;
		private int lineWeight;
		private int scale;
		private string layerPrefix;
		private int sequence;
		private double textHeight;
		public bool useCustomLayer;
		public string customLayer;
		/// <summary>
		/// These initializers run before the constructor body. saved is set false here and again in
		/// the body. selectedIds starts as an empty list and resultTable as a table with no
		/// columns.
		/// </summary>
		public bool saved = false;
		public List<int> selectedIds = new List<int>();
		public DataTable resultTable = new DataTable();

		/// <summary>
		/// Fills defaults field by field. Fields it skips keep the language defaults: null for
		/// strings and references, 0 for numbers, false for flags.
		/// </summary>
		public PlacementOptions()
		{
			this.MepSystems = new List<DRADATOR.MEPsystem>();
			this.corner = PipeStatusKind.None;
			this.layerPrefix = "APL";
			this.sequence = 0;
			// These six codes each come from a separate call that is passed the result of
			// ActiveDocumentProvider.hwn(). They capture what those calls return when the object
			// is built, so later changes are not seen unless the properties are set again.
			this.lineWeight = Marker406.oui(ActiveDocumentProvider.hwn());
			this.maxPoints = 8000;
			this.sleeveCode = Marker099.nvx(ActiveDocumentProvider.hwn());
			this.wallCode = RoundingReader.mvv(ActiveDocumentProvider.hwn());
			this.ductCode = Marker237.ogw(ActiveDocumentProvider.hwn());
			this.pipeCode = ScaleReader2.myb(ActiveDocumentProvider.hwn());
			this.conduitCode = LengthReader.lsr(ActiveDocumentProvider.hwn());
			this.scale = 1;
			this.pointsPerInch = 144d;
			this.textHeight = 12d;
			this.titleText = "";
			this.notePrefix = "";
			this.suffixText = "";
			this.labelFormat = "";
			this.headerText = "";
			this.reportPath = "";
			this.templatePath = "";
			this.reportFile = "";
			this.footerText = "";
			this.exportLayer = "";
			this.exportFile = "";
			this.margin = 0.0;
			this.resolution = 96.0;
			this.minimumGap = 0.0;
			this.startOffset = 0.0;
			// endOffset starts at -1.0 while startOffset starts at 0.0. Code reading EndOffset
			// therefore sees a negative value until one is assigned.
			this.endOffset = -1.0;
			this.angle = 0.0;
			this.count = 0;
			this.showLabels = false;
			this.showPoints = true;
			this.createLayers = false;
			this.autoInsert = true;
			this.allowDuplicates = false;
			this.reverseOrder = false;
			this.skipInvalid = false;
			this.verbose = false;
			this.preview = false;
			this.mode = 1;
			// Each default layer name here begins with "APL" followed by a space and is set
			// directly, not built from LayerPrefix. The LayerPrefix fallback instead ends in an
			// underscore.
			this.sleeveName = "Sleeve Pt";
			this.sleeveLayer = "APL Sleeve Points";
			this.pipeHangerLayer = "APL Pipe Hanger Points";
			this.pipeHangerName = "Pipe Hanger Point";
			this.ductHangerLayer = "APL Duct Hanger Points";
			this.ductHangerName = "Duct Hanger Point";
			this.wallName = "Wall Pt";
			this.wallLayer = "APL Wall Points";
			this.lastIndex = -1;
			// Defaults to DUCT even though the MepSystems list above starts empty.
			this.systemType = DRADATOR.MEPsystem.DUCT;
			this.hangerName = "Hanger Point";
			this.hangerLayer = "APL Hanger Points";
			this.hangerPointName = "Hanger Point";
			this.electricalHangerLayer = "APL Electrical Hanger Points";
			this.controlName = "Control Point";
			this.controlLayer = "APL Control Points";
			this.IsReady = true;
			this.IsBusy = false;
			this.progressMeter = new ProgressMeter();
			this.useCustomLayer = false;
			this.customLayer = "";
			this.sourceName = "";
			this.saved = false;
			// TemplateName, ImportFile and MaximumGap are not assigned, so they start as null,
			// null and 0.0. InsertX and InsertY also start at 0.0.
			this.StatusText = "";
		}
		public double InsertX
		{
			get
			{
				return this.insertX;
			}
			set
			{
				this.insertX = value;
			}
		}
		public double InsertY
		{
			get
			{
				return this.insertY;
			}
			set
			{
				this.insertY = value;
			}
		}
		public string DuctHangerLayer
		{
			get
			{
				return this.ductHangerLayer;
			}
			set
			{
				this.ductHangerLayer = value;
			}
		}
		public string PipeHangerLayer
		{
			get
			{
				return this.pipeHangerLayer;
			}
			set
			{
				this.pipeHangerLayer = value;
			}
		}
		public string SleeveLayer
		{
			get
			{
				return this.sleeveLayer;
			}
			set
			{
				this.sleeveLayer = value;
			}
		}
		public string WallLayer
		{
			get
			{
				return this.wallLayer;
			}
			set
			{
				this.wallLayer = value;
			}
		}
		public string HangerLayer
		{
			get
			{
				return this.hangerLayer;
			}
			set
			{
				this.hangerLayer = value;
			}
		}
		public string ElectricalHangerLayer
		{
			get
			{
				return this.electricalHangerLayer;
			}
			set
			{
				this.electricalHangerLayer = value;
			}
		}
		public string ControlLayer
		{
			get
			{
				return this.controlLayer;
			}
			set
			{
				this.controlLayer = value;
			}
		}
		public string DuctHangerName
		{
			get
			{
				return this.ductHangerName;
			}
			set
			{
				this.ductHangerName = value;
			}
		}
		public string PipeHangerName
		{
			get
			{
				return this.pipeHangerName;
			}
			set
			{
				this.pipeHangerName = value;
			}
		}
		public string SleeveName
		{
			get
			{
				return this.sleeveName;
			}
			set
			{
				this.sleeveName = value;
			}
		}
		public string WallName
		{
			get
			{
				return this.wallName;
			}
			set
			{
				this.wallName = value;
			}
		}
		public int LastIndex
		{
			get
			{
				return this.lastIndex;
			}
			set
			{
				this.lastIndex = value;
			}
		}
		public DRADATOR.MEPsystem SystemType
		{
			get
			{
				return this.systemType;
			}
			set
			{
				this.systemType = value;
			}
		}
		public string HangerName
		{
			get
			{
				return this.hangerName;
			}
			set
			{
				this.hangerName = value;
			}
		}
		public string HangerPointName
		{
			get
			{
				return this.hangerPointName;
			}
			set
			{
				this.hangerPointName = value;
			}
		}
		public string ControlName
		{
			get
			{
				return this.controlName;
			}
			set
			{
				this.controlName = value;
			}
		}
		public int Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}
		public bool CreateLayers
		{
			get
			{
				return this.createLayers;
			}
			set
			{
				this.createLayers = value;
			}
		}
		public bool ShowPoints
		{
			get
			{
				return this.showPoints;
			}
			set
			{
				this.showPoints = value;
			}
		}
		public bool AllowDuplicates
		{
			get
			{
				return this.allowDuplicates;
			}
			set
			{
				this.allowDuplicates = value;
			}
		}
		public bool AutoInsert
		{
			get
			{
				return this.autoInsert;
			}
			set
			{
				this.autoInsert = value;
			}
		}
		public bool ReverseOrder
		{
			get
			{
				return this.reverseOrder;
			}
			set
			{
				this.reverseOrder = value;
			}
		}
		public bool Verbose
		{
			get
			{
				return this.verbose;
			}
			set
			{
				this.verbose = value;
			}
		}
		public bool Preview
		{
			get
			{
				return this.preview;
			}
			set
			{
				this.preview = value;
			}
		}
		public bool SkipInvalid
		{
			get
			{
				return this.skipInvalid;
			}
			set
			{
				this.skipInvalid = value;
			}
		}
		public double MinimumGap
		{
			get
			{
				return this.minimumGap;
			}
			set
			{
				this.minimumGap = value;
			}
		}
		public double MaximumGap
		{
			get
			{
				return this.maximumGap;
			}
			set
			{
				this.maximumGap = value;
			}
		}
		public double StartOffset
		{
			get
			{
				return this.startOffset;
			}
			set
			{
				this.startOffset = value;
			}
		}
		public double EndOffset
		{
			get
			{
				return this.endOffset;
			}
			set
			{
				this.endOffset = value;
			}
		}
		public double Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				this.angle = value;
			}
		}
		public int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}
		public string ExportLayer
		{
			get
			{
				return this.exportLayer;
			}
			set
			{
				this.exportLayer = value;
			}
		}
		public string ExportFile
		{
			get
			{
				return this.exportFile;
			}
			set
			{
				this.exportFile = value;
			}
		}
		public string ImportFile
		{
			get
			{
				return this.importFile;
			}
			set
			{
				this.importFile = value;
			}
		}
		public string SourceName
		{
			get
			{
				return this.sourceName;
			}
			set
			{
				this.sourceName = value;
			}
		}
		public bool ShowLabels
		{
			get
			{
				return this.showLabels;
			}
			set
			{
				this.showLabels = value;
			}
		}
		public double Margin
		{
			get
			{
				return this.margin;
			}
			set
			{
				this.margin = value;
			}
		}
		public double Resolution
		{
			get
			{
				return this.resolution;
			}
			set
			{
				this.resolution = value;
			}
		}
		public string TitleText
		{
			get
			{
				return this.titleText;
			}
			set
			{
				this.titleText = value;
			}
		}
		public string NotePrefix
		{
			get
			{
				return this.notePrefix;
			}
			set
			{
				this.notePrefix = value;
			}
		}
		public string SuffixText
		{
			get
			{
				return this.suffixText;
			}
			set
			{
				this.suffixText = value;
			}
		}
		public string HeaderText
		{
			get
			{
				return this.headerText;
			}
			set
			{
				this.headerText = value;
			}
		}
		public string FooterText
		{
			get
			{
				return this.footerText;
			}
			set
			{
				this.footerText = value;
			}
		}
		public string LabelFormat
		{
			get
			{
				return this.labelFormat;
			}
			set
			{
				this.labelFormat = value;
			}
		}
		public string ReportPath
		{
			get
			{
				return this.reportPath;
			}
			set
			{
				this.reportPath = value;
			}
		}
		public string ReportFile
		{
			get
			{
				return this.reportFile;
			}
			set
			{
				this.reportFile = value;
			}
		}
		public string TemplatePath
		{
			get
			{
				return this.templatePath;
			}
			set
			{
				this.templatePath = value;
			}
		}
		public string TemplateName
		{
			get
			{
				return this.templateName;
			}
			set
			{
				this.templateName = value;
			}
		}
		public PipeStatusKind Corner
		{
			get
			{
				return this.corner;
			}
			set
			{
				this.corner = value;
			}
		}
		public double PointsPerInch
		{
			get
			{
				return this.pointsPerInch;
			}
			set
			{
				this.pointsPerInch = value;
			}
		}
		public int DuctCode
		{
			get
			{
				return this.ductCode;
			}
			set
			{
				this.ductCode = value;
			}
		}
		public int PipeCode
		{
			get
			{
				return this.pipeCode;
			}
			set
			{
				this.pipeCode = value;
			}
		}
		public int ConduitCode
		{
			get
			{
				return this.conduitCode;
			}
			set
			{
				this.conduitCode = value;
			}
		}
		public int MaxPoints
		{
			get
			{
				return this.maxPoints;
			}
			set
			{
				this.maxPoints = value;
			}
		}
		public int SleeveCode
		{
			get
			{
				return this.sleeveCode;
			}
			set
			{
				this.sleeveCode = value;
			}
		}
		public int WallCode
		{
			get
			{
				return this.wallCode;
			}
			set
			{
				this.wallCode = value;
			}
		}
		public int LineWeight
		{
			get
			{
				return this.lineWeight;
			}
			set
			{
				this.lineWeight = value;
			}
		}
		public int Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
		public string LayerPrefix
		{
			get
			{
				// Each read rewrites the field. When StringHashReader.huc returns a positive
				// value, the stored prefix is replaced by the converter's result. So a value given
				// to the setter can come back changed, and repeated reads apply the conversion
				// again to the previous result.
				if (StringHashReader.huc(this.layerPrefix) > 0)
				{
					this.layerPrefix = ValueConverter.__n7cb7c4547cf2653590d7a9ac(this.layerPrefix);
				}
				else
				{
					// The fallback is stored in the field, not just returned. It differs from the
					// constructor default "APL" by a trailing underscore.
					this.layerPrefix = "APL_";
				}
				return this.layerPrefix;
			}
			set
			{
				this.layerPrefix = value;
			}
		}
		public int Sequence
		{
			get
			{
				return this.sequence;
			}
			set
			{
				this.sequence = value;
			}
		}
		public double TextHeight
		{
			get
			{
				return this.textHeight;
			}
			set
			{
				this.textHeight = value;
			}
		}
	}
	/// <summary>
	/// Adds no members, so it behaves exactly as a List&lt;PointProfile&gt;.
	/// </summary>
	public sealed class PointProfileList : List<PointProfile>
	{
	}
	/// <summary>
	/// Extends HangerSpec with per-profile placement values. Every setter stores its value as
	/// given, without range checks.
	/// </summary>
	public sealed class PointProfile : HangerSpec
	{
		private bool isEnabled;
		private int repeat;
		private double offsetX;
		private double offsetY;
		private bool visible;
		private double scale;
		private double size;
		/// <summary>
		/// Repeat starts at 1, both offsets at 0.0, Visible true, Size 22.0 and Scale 1.0.
		/// isEnabled is not set, so IsEnabled starts false.
		/// </summary>
		public PointProfile()
		{
			this.repeat = 1;
			this.offsetX = 0.0;
			this.offsetY = 0.0;
			this.visible = true;
			this.size = 22.0;
			this.scale = 1.0;
		}
		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
			}
		}
		/// <summary>
		/// Zero or negative counts are accepted unchanged, since the setter does no check.
		/// </summary>
		public int Repeat
		{
			get
			{
				return this.repeat;
			}
			set
			{
				this.repeat = value;
			}
		}
		public double OffsetX
		{
			get
			{
				return this.offsetX;
			}
			set
			{
				this.offsetX = value;
			}
		}
		public double OffsetY
		{
			get
			{
				return this.offsetY;
			}
			set
			{
				this.offsetY = value;
			}
		}
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}
		/// <summary>
		/// This is separate from PlacementOptions.Scale, which is an int starting at 1. This one is
		/// a double starting at 1.0.
		/// </summary>
		public double Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
		public double Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}
	}
}
