//------------------------------------------------------------------------------
// The add-in's user settings as the commands read them (Properties.Settings.Default in namespace
// PelviDex): the dialogs' last choices, kept per user by ApplicationSettingsBase (Save writes user.config).
//------------------------------------------------------------------------------

namespace PelviDex.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int addWallDirection {
            get {
                return ((int)(this["addWallDirection"]));
            }
            set {
                this["addWallDirection"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int addWallPointCBNumberPoints {
            get {
                return ((int)(this["addWallPointCBNumberPoints"]));
            }
            set {
                this["addWallPointCBNumberPoints"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool addWallPointCBWallTypes {
            get {
                return ((bool)(this["addWallPointCBWallTypes"]));
            }
            set {
                this["addWallPointCBWallTypes"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double addWallPointDistanceFromCenter {
            get {
                return ((double)(this["addWallPointDistanceFromCenter"]));
            }
            set {
                this["addWallPointDistanceFromCenter"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int addWallPointRBPointHostType {
            get {
                return ((int)(this["addWallPointRBPointHostType"]));
            }
            set {
                this["addWallPointRBPointHostType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int addWallPointRBPos {
            get {
                return ((int)(this["addWallPointRBPos"]));
            }
            set {
                this["addWallPointRBPos"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int addWallPointRBPos2 {
            get {
                return ((int)(this["addWallPointRBPos2"]));
            }
            set {
                this["addWallPointRBPos2"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AngFormat {
            get {
                return ((int)(this["AngFormat"]));
            }
            set {
                this["AngFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ClickMark {
            get {
                return ((bool)(this["ClickMark"]));
            }
            set {
                this["ClickMark"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultExportPath {
            get {
                return ((string)(this["DefaultExportPath"]));
            }
            set {
                this["DefaultExportPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultPointMarking {
            get {
                return ((string)(this["DefaultPointMarking"]));
            }
            set {
                this["DefaultPointMarking"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultPointRole {
            get {
                return ((string)(this["DefaultPointRole"]));
            }
            set {
                this["DefaultPointRole"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("csv")]
        public string ExportExtension {
            get {
                return ((string)(this["ExportExtension"]));
            }
            set {
                this["ExportExtension"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long ExportFormat {
            get {
                return ((long)(this["ExportFormat"]));
            }
            set {
                this["ExportFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ExportType {
            get {
                return ((int)(this["ExportType"]));
            }
            set {
                this["ExportType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabPtDescriptionType {
            get {
                return ((int)(this["FabPtDescriptionType"]));
            }
            set {
                this["FabPtDescriptionType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabPtMarkingStyle {
            get {
                return ((int)(this["FabPtMarkingStyle"]));
            }
            set {
                this["FabPtMarkingStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabPtPlacementPoint {
            get {
                return ((int)(this["FabPtPlacementPoint"]));
            }
            set {
                this["FabPtPlacementPoint"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabRunCountChoice {
            get {
                return ((int)(this["FabRunCountChoice"]));
            }
            set {
                this["FabRunCountChoice"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabRunDirection {
            get {
                return ((int)(this["FabRunDirection"]));
            }
            set {
                this["FabRunDirection"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FabRunItemNumberAsPoint {
            get {
                return ((bool)(this["FabRunItemNumberAsPoint"]));
            }
            set {
                this["FabRunItemNumberAsPoint"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabRunMarkingStyle {
            get {
                return ((int)(this["FabRunMarkingStyle"]));
            }
            set {
                this["FabRunMarkingStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FabRunMarkLength {
            get {
                return ((int)(this["FabRunMarkLength"]));
            }
            set {
                this["FabRunMarkLength"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int FabRunPickMode {
            get {
                return ((int)(this["FabRunPickMode"]));
            }
            set {
                this["FabRunPickMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FabRunUseTypes {
            get {
                return ((bool)(this["FabRunUseTypes"]));
            }
            set {
                this["FabRunUseTypes"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FlagDir {
            get {
                return ((int)(this["FlagDir"]));
            }
            set {
                this["FlagDir"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double fLayerDistanceFromCenter {
            get {
                return ((double)(this["fLayerDistanceFromCenter"]));
            }
            set {
                this["fLayerDistanceFromCenter"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FootAndInch {
            get {
                return ((bool)(this["FootAndInch"]));
            }
            set {
                this["FootAndInch"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HangerPtIDParam {
            get {
                return ((int)(this["HangerPtIDParam"]));
            }
            set {
                this["HangerPtIDParam"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HangerPtInsertMissing {
            get {
                return ((bool)(this["HangerPtInsertMissing"]));
            }
            set {
                this["HangerPtInsertMissing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HangerPtLevelDefinition {
            get {
                return ((int)(this["HangerPtLevelDefinition"]));
            }
            set {
                this["HangerPtLevelDefinition"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HangerPtSelectByType {
            get {
                return ((bool)(this["HangerPtSelectByType"]));
            }
            set {
                this["HangerPtSelectByType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int HangerPtSelectionScope {
            get {
                return ((int)(this["HangerPtSelectionScope"]));
            }
            set {
                this["HangerPtSelectionScope"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HangerPtUpdateOption {
            get {
                return ((int)(this["HangerPtUpdateOption"]));
            }
            set {
                this["HangerPtUpdateOption"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LengthUnit {
            get {
                return ((string)(this["LengthUnit"]));
            }
            set {
                this["LengthUnit"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool markerPlatePos {
            get {
                return ((bool)(this["markerPlatePos"]));
            }
            set {
                this["markerPlatePos"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int markerPlatePosition {
            get {
                return ((int)(this["markerPlatePosition"]));
            }
            set {
                this["markerPlatePosition"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MarkRef {
            get {
                return ((bool)(this["MarkRef"]));
            }
            set {
                this["MarkRef"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MarkSide {
            get {
                return ((int)(this["MarkSide"]));
            }
            set {
                this["MarkSide"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MarkTop {
            get {
                return ((int)(this["MarkTop"]));
            }
            set {
                this["MarkTop"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MaximumDecimal {
            get {
                return ((int)(this["MaximumDecimal"]));
            }
            set {
                this["MaximumDecimal"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NumbersAfterDecimalTrim {
            get {
                return ((int)(this["NumbersAfterDecimalTrim"]));
            }
            set {
                this["NumbersAfterDecimalTrim"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NumbersAfterDecPt {
            get {
                return ((int)(this["NumbersAfterDecPt"]));
            }
            set {
                this["NumbersAfterDecPt"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NumberType {
            get {
                return ((int)(this["NumberType"]));
            }
            set {
                this["NumberType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Overlap {
            get {
                return ((double)(this["Overlap"]));
            }
            set {
                this["Overlap"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double OverlapTiny {
            get {
                return ((double)(this["OverlapTiny"]));
            }
            set {
                this["OverlapTiny"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Overpour {
            get {
                return ((double)(this["Overpour"]));
            }
            set {
                this["Overpour"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool pipeMarkerPlateNoAnnotations {
            get {
                return ((bool)(this["pipeMarkerPlateNoAnnotations"]));
            }
            set {
                this["pipeMarkerPlateNoAnnotations"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlugSymbol {
            get {
                return ((string)(this["PlugSymbol"]));
            }
            set {
                this["PlugSymbol"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PointInterval {
            get {
                return ((double)(this["PointInterval"]));
            }
            set {
                this["PointInterval"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PointLevelParam {
            get {
                return ((string)(this["PointLevelParam"]));
            }
            set {
                this["PointLevelParam"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PointRole {
            get {
                return ((string)(this["PointRole"]));
            }
            set {
                this["PointRole"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PrecisionLarge {
            get {
                return ((double)(this["PrecisionLarge"]));
            }
            set {
                this["PrecisionLarge"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PrecisionSmall {
            get {
                return ((double)(this["PrecisionSmall"]));
            }
            set {
                this["PrecisionSmall"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptAlong {
            get {
                return ((string)(this["ptAlong"]));
            }
            set {
                this["ptAlong"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptAvgTS {
            get {
                return ((string)(this["ptAvgTS"]));
            }
            set {
                this["ptAvgTS"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptBott {
            get {
                return ((string)(this["ptBott"]));
            }
            set {
                this["ptBott"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptCent {
            get {
                return ((string)(this["ptCent"]));
            }
            set {
                this["ptCent"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptCorn {
            get {
                return ((string)(this["ptCorn"]));
            }
            set {
                this["ptCorn"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptSing {
            get {
                return ((string)(this["ptSing"]));
            }
            set {
                this["ptSing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PtsOnTop {
            get {
                return ((bool)(this["PtsOnTop"]));
            }
            set {
                this["PtsOnTop"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ptTop {
            get {
                return ((string)(this["ptTop"]));
            }
            set {
                this["ptTop"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string savesheetnumber {
            get {
                return ((string)(this["savesheetnumber"]));
            }
            set {
                this["savesheetnumber"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SelectByType {
            get {
                return ((bool)(this["SelectByType"]));
            }
            set {
                this["SelectByType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int SelectionMode {
            get {
                return ((int)(this["SelectionMode"]));
            }
            set {
                this["SelectionMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string swLevelToPlace {
            get {
                return ((string)(this["swLevelToPlace"]));
            }
            set {
                this["swLevelToPlace"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int swMarkOption {
            get {
                return ((int)(this["swMarkOption"]));
            }
            set {
                this["swMarkOption"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double swMarkPointDiameter {
            get {
                return ((double)(this["swMarkPointDiameter"]));
            }
            set {
                this["swMarkPointDiameter"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double swMarkPointLength {
            get {
                return ((double)(this["swMarkPointLength"]));
            }
            set {
                this["swMarkPointLength"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool swMarkPointPerp {
            get {
                return ((bool)(this["swMarkPointPerp"]));
            }
            set {
                this["swMarkPointPerp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int swMarkPointPlacement {
            get {
                return ((int)(this["swMarkPointPlacement"]));
            }
            set {
                this["swMarkPointPlacement"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int swMarkPointStyle {
            get {
                return ((int)(this["swMarkPointStyle"]));
            }
            set {
                this["swMarkPointStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int swPointLabelMode {
            get {
                return ((int)(this["swPointLabelMode"]));
            }
            set {
                this["swPointLabelMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string swPointRole {
            get {
                return ((string)(this["swPointRole"]));
            }
            set {
                this["swPointRole"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool swSelectByType {
            get {
                return ((bool)(this["swSelectByType"]));
            }
            set {
                this["swSelectByType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int swSelectionScope {
            get {
                return ((int)(this["swSelectionScope"]));
            }
            set {
                this["swSelectionScope"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseFoundationHost {
            get {
                return ((bool)(this["UseFoundationHost"]));
            }
            set {
                this["UseFoundationHost"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseMarginAngle {
            get {
                return ((bool)(this["UseMarginAngle"]));
            }
            set {
                this["UseMarginAngle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseMarginCut {
            get {
                return ((bool)(this["UseMarginCut"]));
            }
            set {
                this["UseMarginCut"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseMarginEdge {
            get {
                return ((bool)(this["UseMarginEdge"]));
            }
            set {
                this["UseMarginEdge"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double WallMarginDist {
            get {
                return ((double)(this["WallMarginDist"]));
            }
            set {
                this["WallMarginDist"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WorksetName {
            get {
                return ((string)(this["WorksetName"]));
            }
            set {
                this["WorksetName"] = value;
            }
        }
    }
}
