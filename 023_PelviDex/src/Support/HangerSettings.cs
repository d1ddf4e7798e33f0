/*
 * Holds the options for numbering and labelling hanger points as one mutable settings object: a
 * few public fields plus property wrappers over private fields that carry the defaults. Apart from
 * ProjectPrefix, every property just stores and returns its field with no checks, so zero,
 * negative or null values are kept as given. ProjectPrefix is the one member that reshapes data,
 * normalising the prefix on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    public sealed class HangerSettings
    {
        /// <summary>
        /// IncludeHangers and IncludeSleeves start false; numbering is allowed and overwriting is
        /// off by default.
        /// </summary>
        public bool IncludeHangers;
        public bool IncludeSleeves;
        public bool AllowNumbering = true;
        public bool OverwriteExisting = false;

        /// <summary>
        /// Null until a caller assigns the model document.
        /// </summary>
        public Autodesk.Revit.DB.Document ModelDocument;

        /// <summary>
        /// Starts as an empty list, not null, so callers can add systems without creating it.
        /// </summary>
        public List<MepSystem> MepSystems = new List<MepSystem>();

        /// <summary>
        /// Both offsets start at zero.
        /// </summary>
        private double eastingOffset;
        private double northingOffset;
        private string ductPointsLabel = "Duct Hanger Points";
        private string pipePointsLabel = "Pipe Hanger Points";
        private string sleevePointsLabel = "Sleeve Points";
        private string wallPointsLabel = "Wall Points";
        private string hangerPointsLabel = "Hanger Points";
        private string hangerPointsTitle = "Hanger Points";
        private string ductPointLabel = "Duct Hanger Point";
        private string pipePointLabel = "Pipe Hanger Point";
        private string sleevePointPrefix = "Sleeve Pt";
        private string wallPointPrefix = "Wall Pt";
        private int numberingOffset = -1;
        private MepSystem defaultMepSystem = MepSystem.DUCT;
        private string hangerPointSingular = "Hanger Point";
        private string hangerPointName = "Hanger Point";
        private int numberStep = 1;
        /// <summary>
        /// Of these flags, only includeBlocks and sortByPosition start on; useExtents,
        /// reverseOrder, excludeNested and zeroBased start off.
        /// </summary>
        private bool useExtents = false;
        private bool includeBlocks = true;
        private bool reverseOrder = false;
        private bool sortByPosition = true;
        private bool excludeNested = false;
        private bool zeroBased = false;
        /// <summary>
        /// Label offsets, elevation offset and text height start at zero, while rotationAngle
        /// starts at -1.
        /// </summary>
        private double labelXOffset = 0.0;
        private double labelYOffset = 0.0;
        private double rotationAngle = -1.0;
        private double elevationOffset = 0.0;
        private int precision = 0;
        private string acadLayer = "";
        private string blockName = "";
        /// <summary>
        /// textStyle and sourceName are the only strings with no default, so their properties
        /// return null until set.
        /// </summary>
        private string textStyle;
        private bool useBlockLayer = false;
        private double textHeight = 0.0;
        private double pixelsPerInch = 96.0;
        /// <summary>
        /// The output affixes and the sheet, family, type, parameter, view and label names start
        /// empty rather than null, as do acadLayer and blockName.
        /// </summary>
        private string outputPrefix = "";
        private string outputSuffix = "";
        private string sheetName = "";
        private string familyName = "";
        private string typeName = "";
        private string parameterName = "";
        private string viewName = "";
        private string labelText = "";
        private string sourceName;
        /// <summary>
        /// pointPattern has no initialiser, so it starts at Rank's zero value.
        /// </summary>
        private Rank pointPattern;
        private double areaFactor = 144.0;
        /// <summary>
        /// The six point-kind codes default to distinct thousands: duct 1000, pipe 2000, wall 3000,
        /// sleeve 4000, control 6000, electrical 8000.
        /// </summary>
        private int sleeveCode = 4000;
        private int controlCode = 6000;
        private int wallCode = 3000;
        private int electricalCode = 8000;
        private int ductCode = 1000;
        private int pipeCode = 2000;
        private int step = 1;
        /// <summary>
        /// Read only through ProjectPrefix, which adds the underscore separator, so this default is
        /// stored without one.
        /// </summary>
        private string projectPrefix = "APL";
        /// <summary>
        /// lastSequence starts at zero and changes only when a caller sets it.
        /// </summary>
        private int lastSequence = 0;
        private double inchesPerFoot = 12.0;

        /// <summary>
        /// Plain pass-throughs: the setters accept any value, so a zero or negative NumberStep or
        /// Step is stored unchanged.
        /// </summary>
        public double EastingOffset { get => eastingOffset; set => eastingOffset = value; }
        public double NorthingOffset { get => northingOffset; set => northingOffset = value; }
        public string DuctPointsLabel { get => ductPointsLabel; set => ductPointsLabel = value; }
        public string PipePointsLabel { get => pipePointsLabel; set => pipePointsLabel = value; }
        public string SleevePointsLabel { get => sleevePointsLabel; set => sleevePointsLabel = value; }
        public string WallPointsLabel { get => wallPointsLabel; set => wallPointsLabel = value; }
        public string HangerPointsLabel { get => hangerPointsLabel; set => hangerPointsLabel = value; }
        public string HangerPointsTitle { get => hangerPointsTitle; set => hangerPointsTitle = value; }
        public string DuctPointLabel { get => ductPointLabel; set => ductPointLabel = value; }
        public string PipePointLabel { get => pipePointLabel; set => pipePointLabel = value; }
        public string SleevePointPrefix { get => sleevePointPrefix; set => sleevePointPrefix = value; }
        public string WallPointPrefix { get => wallPointPrefix; set => wallPointPrefix = value; }
        public int NumberingOffset { get => numberingOffset; set => numberingOffset = value; }
        public MepSystem DefaultMepSystem { get => defaultMepSystem; set => defaultMepSystem = value; }
        public string HangerPointSingular { get => hangerPointSingular; set => hangerPointSingular = value; }
        public string HangerPointName { get => hangerPointName; set => hangerPointName = value; }
        public int NumberStep { get => numberStep; set => numberStep = value; }
        public bool UseExtents { get => useExtents; set => useExtents = value; }
        public bool IncludeBlocks { get => includeBlocks; set => includeBlocks = value; }
        public bool ReverseOrder { get => reverseOrder; set => reverseOrder = value; }
        public bool SortByPosition { get => sortByPosition; set => sortByPosition = value; }
        public bool ExcludeNested { get => excludeNested; set => excludeNested = value; }
        public bool ZeroBased { get => zeroBased; set => zeroBased = value; }
        public double LabelXOffset { get => labelXOffset; set => labelXOffset = value; }
        public double LabelYOffset { get => labelYOffset; set => labelYOffset = value; }
        public double RotationAngle { get => rotationAngle; set => rotationAngle = value; }
        public double ElevationOffset { get => elevationOffset; set => elevationOffset = value; }
        public int Precision { get => precision; set => precision = value; }
        public string AcadLayer { get => acadLayer; set => acadLayer = value; }
        public string BlockName { get => blockName; set => blockName = value; }
        public string TextStyle { get => textStyle; set => textStyle = value; }
        public bool UseBlockLayer { get => useBlockLayer; set => useBlockLayer = value; }
        public double TextHeight { get => textHeight; set => textHeight = value; }
        public double PixelsPerInch { get => pixelsPerInch; set => pixelsPerInch = value; }
        public string OutputPrefix { get => outputPrefix; set => outputPrefix = value; }
        public string OutputSuffix { get => outputSuffix; set => outputSuffix = value; }
        public string SheetName { get => sheetName; set => sheetName = value; }
        public string FamilyName { get => familyName; set => familyName = value; }
        public string TypeName { get => typeName; set => typeName = value; }
        public string ParameterName { get => parameterName; set => parameterName = value; }
        public string ViewName { get => viewName; set => viewName = value; }
        public string LabelText { get => labelText; set => labelText = value; }
        public string SourceName { get => sourceName; set => sourceName = value; }
        public Rank PointPattern { get => pointPattern; set => pointPattern = value; }
        public double AreaFactor { get => areaFactor; set => areaFactor = value; }
        public int SleeveCode { get => sleeveCode; set => sleeveCode = value; }
        public int ControlCode { get => controlCode; set => controlCode = value; }
        public int WallCode { get => wallCode; set => wallCode = value; }
        public int ElectricalCode { get => electricalCode; set => electricalCode = value; }
        public int DuctCode { get => ductCode; set => ductCode = value; }
        public int PipeCode { get => pipeCode; set => pipeCode = value; }
        public int Step { get => step; set => step = value; }
        public string ProjectPrefix
        {
            // Normalises on read and writes the result back, so the field changes the first time
            // it is read. A non-empty value goes through StringTrimmerExt with the underscore and
            // the truncate option and then gets one underscore appended; an empty value becomes
            // APL_. Assigning null makes the next read throw, since Count is called on the field.
            get
            {
                if (projectPrefix.Count() > 0)
                    projectPrefix = projectPrefix.StringTrimmerExt("_", RevitConstants.SuffixOption.truncate) + "_";
                else
                    projectPrefix = "APL_";
                return projectPrefix;
            }
            set => projectPrefix = value;
        }
        public int LastSequence { get => lastSequence; set => lastSequence = value; }
        public double InchesPerFoot { get => inchesPerFoot; set => inchesPerFoot = value; }
    }
}
