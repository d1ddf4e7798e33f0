using Autodesk.AutoCAD.ApplicationServices;

using System.Collections.Generic;
using System.Linq;

namespace PipeSupportLayout
{
    /// <summary>
    /// Holds the per-drawing caches; every collection starts empty, so readers must handle a
    /// missing key or an empty list.
    /// </summary>
    public sealed class DrawingSettings
    {
        //these define the dictionary keys
        public static string PipeNumberKey = "PipeNumber";
        public static string SleeveNumberKey = "SleeveNumber";
        public static string DuctNumberKey = "DuctNumber";
        public static string ChaseNumberKey = "ChaseNumber";
        public static string ElecNumberKey = "ElecNumber";
        public static string ElecSleeveNumberKey = "ElecSleeveNumber";
        public static string WallNumberKey = "WallNumber";
        public static string HangerNumberKey = "HangerNumber";

        //Dictionaries for Standard Layers
        public static string SiteControlPointKey = "SiteControlPoint";
        public static string SitePointLayerKey = "SitePointLayer";

        public static string BldgControlPointKey = "BldgControlPoint";
        public static string BldgPointLayerKey = "BldgPointLayer";

        public static string LastDuctLayerKey = "LastDuctLayer";
        public static string LastPipeLayerKey = "LastPipeLayer";
        public static string LastSleeveLayerKey = "LastSleeveLayer";
        public static string LastWallLayerKey = "LastWallLayer";
        public static string LastHangerLayerKey = "LastHangerLayer";
        public static string LastCableTrayLayerKey = "LastCableTrayLayer";

        public static string DuctLayerKey = "DuctLayer";
        public static string PipeLayerKey = "PipeLayer";
        public static string SleeveLayerKey = "SleeveLayer";
        public static string WallLayerKey = "WallLayer";
        public static string HangerLayerKey = "HangerLayer";
        public static string CableTrayLayerKey = "CableTrayLayer";

        public static string DuctDescKey = "DuctDesc";
        public static string PipeDescKey = "PipeDesc";
        public static string SleeveDescKey = "SleeveDesc";
        public static string WallDescKey = "WallDesc";
        public static string CableTrayDescKey = "CableTrayDesc";

        public static string BldgPointDescKey = "BldgPointDesc";

        public static string LastDuctDescKey = "LastDuctDesc";
        public static string LastPipeDescKey = "LastPipeDesc";
        public static string LastSleeveDescKey = "LastSleeveDesc";
        public static string LastWallDescKey = "LastWallDesc";
        public static string LastHangerDescKey = "LastHangerDesc";
        public static string LastCableTrayDescKey = "LastCableTrayDesc";

        public static string LastBldgPointDescKey = "LastBldgPointDesc";

        public static string BlockScaleKey = "BlockScale";
        public static string TextHeightKey = "TextHeight";
        public static string InsulationOffsetKey = "InsulationOffset";
        public static string FittingOffsetKey = "FittingOffset";
        public static string PipeFittingOffsetKey = "PipeFittingOffset";
        public static string TrapezeOffsetKey = "TrapezeOffset";
        public static string DuctStrutOffsetKey = "DuctStrutOffset";
        public static string WallOffsetKey = "WallOffset";
        public static string HangerLayFilterKey = "HangerLayFilter";
        public static string CableTraySpacingKey = "CableTraySpacing";

        //persist things for a better user experience
        public static string UserLastTabKey = "UserLastTab";
        public static string LastPipeMatlIdxKey = "LastPipeMatlIdx";
        public static string LastPipeSpecIdxKey = "LastPipeSpecIdx";
        public static string UserLastCoordSysKey = "UserLastCoordSys";
        public static string UserLastStartElevationKey = "UserLastStartElevation";
        public static string UserLastEndElevationKey = "UserLastEndElevation";

        /// <summary>
        /// The document name is handed to XmlUtils as its path, so a drawing that has not been
        /// saved gets whatever path its default name gives.
        /// </summary>
        public DrawingSettings(Document document)
        {
            // HostDrawing is static, so building settings for a second document replaces the host
            // for every instance.
            HostDrawing = document;
            MySequenceDict = new Dictionary<string, int>();
            MyLayerDict = new Dictionary<string, List<string>>();
            DefaultLayerDict = new Dictionary<string, string>();
            MyLayerTypeDict = new Dictionary<string, List<string>>();
            LastLayerDict = new Dictionary<string, string>();
            DoubleSettingsDict = new Dictionary<string, double>();

            LayerColors = new List<string>();
            LayerModels = new List<string>();
            LayerBlockModels = new List<string>();
            TextLayerList = new List<string>();
            LayerElevations = new List<string>();
            TrayBlocks = new List<string>();
            ThreadSizes = new List<string>();
            FittingModels = new List<string>();
            GenericBlockModels = new List<string>();
            GenericBlockLayers = new List<string>();
            PipeFittingLayerColors = new List<string>();
            PipeFittingLayerModels = new List<string>();
            PipeMaterials = new List<string>();
            PipeSpecs = new List<string>();

            var xmlPath = document.Name;

            XMLUtils = new XmlUtils(xmlPath);
        }

        /// <summary>
        /// Private names for the stored settings dictionary, list and point layers; renaming them
        /// stops earlier stored data from being found under the old name.
        /// </summary>
        private static string _MySettingsDictKey = "QDAT";
        private static string _MySettingsListName = "LORLENEX";
        private static string _MyPipePointsLayerKey = "ADSKPNTLAY";
        private static string _MyPointLayerKey = "PNTLAY";

        private XmlUtils XMLUtils;

        /// <summary>
        /// These backing fields start as null until set, so a Last layer read before any assignment
        /// returns null.
        /// </summary>
        string _LastDuctLayer;
        string _LastPipeLayer;
        string _LastSleeveLayer;
        string _LastWallLayer;
        string _LastHangerLayer;
        string _LastCableTrayLayer;

        /// <summary>
        /// Parallel to the layer lists below only by convention; nothing here keeps the lists the
        /// same length.
        /// </summary>
        public List<string> LayerColors;

        //these would be the .Name entries - the full block names, we just have this
        //so we can search the list avail and see which are actually in the drawing - we need it
        //to present to the user prior to import
        public List<string> LayerModels;

        //these would be the .EffectiveName entries - generally we use the same block codes
        //per pipe and EEs so once we import one we don't need to check all seven items
        //in the LayerModels list
        public List<string> LayerBlockModels;

        public List<string> TextLayerList;

        //list of paired layers from user selected points
        public List<string> LayerElevations;

        //describes if we're tray or standard blocks
        public List<string> TrayBlocks;

        //sizes - Duct and Pipes as is
        public List<string> ThreadSizes;

        //a flat list of fittings models - we need the dupe
        //and this won't expand in size much over time if at all
        public List<string> FittingModels;

        //these would be Valves, Instruments, etc. - fewer models than Pipes but more
        //than in 'FittingModels' so we get a hit on them as we go - all layers for these
        //blocks are stored here without duplication and tested at the beginning of each
        //tag handling loop
        public List<string> GenericBlockModels;
        public List<string> GenericBlockLayers;

        //these two are for the incoming layers from the Pipe model import that would include
        //bends and are added to the list in lieu of prompting the user for each new item
        //unless they opt out
        public List<string> PipeFittingLayerColors;
        public List<string> PipeFittingLayerModels;

        public List<string> PipeMaterials;
        public List<string> PipeSpecs;

        //dictionary storing function name and last layer used
        public Dictionary<string, int> MySequenceDict;

        //dictionary holding current layer uids keyed by function call names
        //this will contain keys for tray and standard layer states
        //(ductTrayLayer, ductStandardLayer, etc.)
        public Dictionary<string, List<string>> MyLayerDict;

        //dictionary for caching incoming layer description names that we'll use
        //to determine if these layers need work done on the import side
        public Dictionary<string, string> DefaultLayerDict;

        //dictionary to hold the layers populated by the most current import
        //per system type
        //this will contain keys for tray and standard layer list states
        //(ductTrayLayerList, ductStandardLayerList, etc.)
        public Dictionary<string, List<string>> MyLayerTypeDict;

        //dict to cache last used layers for easy retrieval in something like
        //the join command
        public Dictionary<string, string> LastLayerDict;

        //dict to cache double settings that don't deal with layer names and such
        //we're holding on to the road runner used in the cable tray (to be revised per
        //standard based on feeders or branch circuits) and users default offsets for cust col lab etc
        public Dictionary<string, double> DoubleSettingsDict;

        /// <summary>
        /// Shared by all instances and set by the constructor, so the value reflects the most
        /// recently built settings.
        /// </summary>
        static Document HostDrawing;

        /// <summary>
        /// Plain pass-through properties with no checks; null and empty strings are stored as
        /// given.
        /// </summary>
        public string LastDuctLayer
        {
            get { return _LastDuctLayer; }
            set { _LastDuctLayer = value; }
        }

        public string LastPipeLayer
        {
            get { return _LastPipeLayer; }
            set { _LastPipeLayer = value; }
        }

        public string LastSleeveLayer
        {
            get { return _LastSleeveLayer; }
            set { _LastSleeveLayer = value; }
        }

        public string LastWallLayer
        {
            get { return _LastWallLayer; }
            set { _LastWallLayer = value; }
        }

        public string LastHangerLayer
        {
            get { return _LastHangerLayer; }
            set { _LastHangerLayer = value; }
        }

        public string LastCableTrayLayer
        {
            get { return _LastCableTrayLayer; }
            set { _LastCableTrayLayer = value; }
        }
    }
}
