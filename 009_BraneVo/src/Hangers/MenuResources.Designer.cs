namespace Hangers
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal sealed class MenuResources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MenuResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((MenuResources.resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GTPMenus2026.Strings.az", typeof(MenuResources).Assembly);
                    MenuResources.resourceMan = temp;
                }
                return MenuResources.resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return MenuResources.resourceCulture;
            }
            set
            {
                MenuResources.resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap AddAdaptPoint_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AddAdaptPoint_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddAdaptPoint_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AddAdaptPoint_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddCurvePoints
        {
            get
            {
                object obj = ResourceManager.GetObject("AddCurvePoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddHangerPoint
        {
            get
            {
                object obj = ResourceManager.GetObject("AddHangerPoint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddHangerPoint_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AddHangerPoint_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon AddHangerPoint_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("AddHangerPoint_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddHangerPoint_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AddHangerPoint_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddPartPoint_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AddPartPoint_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddPartPoint_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AddPartPoint_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AlignNumbers_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AlignNumbers_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon AlignNumbers_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("AlignNumbers_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap AlignNumbers_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AlignNumbers_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Analysis
        {
            get
            {
                object obj = ResourceManager.GetObject("Analysis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Analysis_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Analysis_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Analysis_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Analysis_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Analysis_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Analysis_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon APLsmall
        {
            get
            {
                object obj = ResourceManager.GetObject("APLsmall", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon APLsmall_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("APLsmall_16x16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap AsymWall
        {
            get
            {
                object obj = ResourceManager.GetObject("AsymWall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AsymWall_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AsymWall_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon AsymWall_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("AsymWall_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap AsymWall_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AsymWall_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutomatedPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("AutomatedPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon AutomatedPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("AutomatedPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutomatedPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("AutomatedPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BlockInserts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockInserts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon BlockInserts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockInserts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap BlockInserts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockInserts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BlockPt_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockPt_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon BlockPt_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockPt_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap BlockPt_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("BlockPt_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BorrowLicense
        {
            get
            {
                object obj = ResourceManager.GetObject("BorrowLicense", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BuildingControlPoint
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildingControlPoint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BuildingControlPoint_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildingControlPoint_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon BuildingControlPoint_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildingControlPoint_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap BuildingControlPoint_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("BuildingControlPoint_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Ceiling
        {
            get
            {
                object obj = ResourceManager.GetObject("Ceiling", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Ceiling_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Ceiling_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Ceiling_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Ceiling_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Ceiling_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Ceiling_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CivilCtrlPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("CivilCtrlPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CivilCtrlPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("CivilCtrlPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap CivilCtrlPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("CivilCtrlPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Cleanup
        {
            get
            {
                object obj = ResourceManager.GetObject("Cleanup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Cleanup_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Cleanup_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Cleanup_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Cleanup_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Cleanup_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Cleanup_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Compare
        {
            get
            {
                object obj = ResourceManager.GetObject("Compare", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Compare_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Compare_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Compare_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Compare_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Compare_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Compare_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConduitStub
        {
            get
            {
                object obj = ResourceManager.GetObject("ConduitStub", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConduitStub_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ConduitStub_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ConduitStub_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ConduitStub_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConduitStub_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ConduitStub_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConnectPts
        {
            get
            {
                object obj = ResourceManager.GetObject("ConnectPts", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConnectPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ConnectPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ConnectPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ConnectPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ConnectPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ConnectPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CoordSys
        {
            get
            {
                object obj = ResourceManager.GetObject("CoordSys", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CoordSys_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("CoordSys_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CoordSys_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("CoordSys_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap CoordSys_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("CoordSys_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CopyPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("CopyPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CopyPt_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("CopyPt_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon CopyPt_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("CopyPt_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap CopyPt_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("CopyPt_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteDimensions_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("DeleteDimensions_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon DeleteDimensions_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("DeleteDimensions_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteDimensions_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("DeleteDimensions_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DescS_R
        {
            get
            {
                object obj = ResourceManager.GetObject("DescS_R", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DescS_R_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("DescS_R_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon DescS_R_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("DescS_R_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap DescS_R_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("DescS_R_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dxf
        {
            get
            {
                object obj = ResourceManager.GetObject("dxf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dxf_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("dxf_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon dxf_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("dxf_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap dxf_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("dxf_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditAutoMap
        {
            get
            {
                object obj = ResourceManager.GetObject("EditAutoMap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditAutoMap_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("EditAutoMap_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon EditAutoMap_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("EditAutoMap_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditAutoMap_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("EditAutoMap_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditCodeMap_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("EditCodeMap_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon EditCodeMap_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("EditCodeMap_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditCodeMap_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("EditCodeMap_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExcelTable
        {
            get
            {
                object obj = ResourceManager.GetObject("ExcelTable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExcelTable_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ExcelTable_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ExcelTable_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ExcelTable_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExcelTable_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ExcelTable_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExportParams_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportParams_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ExportParams_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportParams_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExportParams_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportParams_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExportPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExportPoints_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportPoints_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ExportPoints_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportPoints_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ExportPoints_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ExportPoints_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Extrusion
        {
            get
            {
                object obj = ResourceManager.GetObject("Extrusion", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Extrusion_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Extrusion_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Extrusion_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Extrusion_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Extrusion_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Extrusion_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap face
        {
            get
            {
                object obj = ResourceManager.GetObject("face", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap face_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("face_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon face_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("face_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap face_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("face_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap FacestoPolys_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("FacestoPolys_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon FacestoPolys_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("FacestoPolys_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap FacestoPolys_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("FacestoPolys_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap FindBlock
        {
            get
            {
                object obj = ResourceManager.GetObject("FindBlock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Grid
        {
            get
            {
                object obj = ResourceManager.GetObject("Grid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Grid_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Grid_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Grid_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Grid_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Grid_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Grid_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string GTPmenu_Adaptive
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Adaptive", resourceCulture);
            }
        }

        internal static string GTPmenu_Add_Block_Inserts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Add_Block_Inserts", resourceCulture);
            }
        }

        internal static string GTPmenu_Add_Elev_Tags
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Add_Elev_Tags", resourceCulture);
            }
        }

        internal static string GTPmenu_Add_Points
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Add_Points", resourceCulture);
            }
        }

        internal static string GTPmenu_Add_Tags
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Add_Tags", resourceCulture);
            }
        }

        internal static string GTPmenu_Align_Pt_Numbers
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Align_Pt_Numbers", resourceCulture);
            }
        }

        internal static string GTPmenu_Alternate_Settings
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Alternate_Settings", resourceCulture);
            }
        }

        internal static string GTPmenu_Analyze
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Analyze", resourceCulture);
            }
        }

        internal static string GTPmenu_Asymmetrical_Walls
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Asymmetrical_Walls", resourceCulture);
            }
        }

        internal static string GTPmenu_Automated
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Automated", resourceCulture);
            }
        }

        internal static string GTPmenu_Browse
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Browse", resourceCulture);
            }
        }

        internal static string GTPmenu_CADmep_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_CADmep_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Ceiling
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Ceiling", resourceCulture);
            }
        }

        internal static string GTPmenu_Civil_Control_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Civil_Control_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Cleanup
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Cleanup", resourceCulture);
            }
        }

        internal static string GTPmenu_Cloud_Analysis
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Cloud_Analysis", resourceCulture);
            }
        }

        internal static string GTPmenu_Compare
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Compare", resourceCulture);
            }
        }

        internal static string GTPmenu_Conduit
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Conduit", resourceCulture);
            }
        }

        internal static string GTPmenu_Connect_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Connect_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Control_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Control_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Coordinate
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Coordinate", resourceCulture);
            }
        }

        internal static string GTPmenu_Coordinates
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Coordinates", resourceCulture);
            }
        }

        internal static string GTPmenu_Copy_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Copy_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Create_Offset_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Create_Offset_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Create_Pt_Table
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Create_Pt_Table", resourceCulture);
            }
        }

        internal static string GTPmenu_Curve_Line
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Curve_Line", resourceCulture);
            }
        }

        internal static string GTPmenu_Custom_Block_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Custom_Block_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Customize
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Customize", resourceCulture);
            }
        }

        internal static string GTPmenu_Delete_Overridden
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Delete_Overridden", resourceCulture);
            }
        }

        internal static string GTPmenu_Dimensions
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Dimensions", resourceCulture);
            }
        }

        internal static string GTPmenu_Duplicates
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Duplicates", resourceCulture);
            }
        }

        internal static string GTPmenu_DXF_DWG
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_DXF_DWG", resourceCulture);
            }
        }

        internal static string GTPmenu_Edit_AutoMap
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Edit_AutoMap", resourceCulture);
            }
        }

        internal static string GTPmenu_Edit_CodeMap
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Edit_CodeMap", resourceCulture);
            }
        }

        internal static string GTPmenu_Export
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Export", resourceCulture);
            }
        }

        internal static string GTPmenu_Export_Parameters
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Export_Parameters", resourceCulture);
            }
        }

        internal static string GTPmenu_Extrusion_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Extrusion_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Fabrication
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Fabrication", resourceCulture);
            }
        }

        internal static string GTPmenu_Fabrication_Hanger
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Fabrication_Hanger", resourceCulture);
            }
        }

        internal static string GTPmenu_Fabrication_Parts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Fabrication_Parts", resourceCulture);
            }
        }

        internal static string GTPmenu_Fabrication_Runs
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Fabrication_Runs", resourceCulture);
            }
        }

        internal static string GTPmenu_Face
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Face", resourceCulture);
            }
        }

        internal static string GTPmenu_Faces_to_Lines
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Faces_to_Lines", resourceCulture);
            }
        }

        internal static string GTPmenu_Faces_to_Polys
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Faces_to_Polys", resourceCulture);
            }
        }

        internal static string GTPmenu_Family_Tools
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Family_Tools", resourceCulture);
            }
        }

        internal static string GTPmenu_Find_Replace
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Find_Replace", resourceCulture);
            }
        }

        internal static string GTPmenu_Forum
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Forum", resourceCulture);
            }
        }

        internal static string GTPmenu_General
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_General", resourceCulture);
            }
        }

        internal static string GTPmenu_Get_License
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Get_License", resourceCulture);
            }
        }

        internal static string GTPmenu_Gird_Offset_Report
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Gird_Offset_Report", resourceCulture);
            }
        }

        internal static string GTPmenu_Grid_Offset_Report
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Grid_Offset_Report", resourceCulture);
            }
        }

        internal static string GTPmenu_Guide
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Guide", resourceCulture);
            }
        }

        internal static string GTPmenu_Hanger_Block_BOM
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Hanger_Block_BOM", resourceCulture);
            }
        }

        internal static string GTPmenu_Hanger_Pt_BOM
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Hanger_Pt_BOM", resourceCulture);
            }
        }

        internal static string GTPmenu_Help
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Help", resourceCulture);
            }
        }

        internal static string GTPmenu_Import
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Import", resourceCulture);
            }
        }

        internal static string GTPmenu_Import_Control_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Import_Control_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Import_Parameters
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Import_Parameters", resourceCulture);
            }
        }

        internal static string GTPmenu_Instance
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Instance", resourceCulture);
            }
        }

        internal static string GTPmenu_Layer_Overridden
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Layer_Overridden", resourceCulture);
            }
        }

        internal static string GTPmenu_List_Overridden
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_List_Overridden", resourceCulture);
            }
        }

        internal static string GTPmenu_Manage
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Manage", resourceCulture);
            }
        }

        internal static string GTPmenu_Manual
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Manual", resourceCulture);
            }
        }

        internal static string GTPmenu_Mark_Blocks
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Mark_Blocks", resourceCulture);
            }
        }

        internal static string GTPmenu_Mark_Point
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Mark_Point", resourceCulture);
            }
        }

        internal static string GTPmenu_Mark_Pt_Group_Center
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Mark_Pt_Group_Center", resourceCulture);
            }
        }

        internal static string GTPmenu_MEP
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_MEP", resourceCulture);
            }
        }

        internal static string GTPmenu_Model_Line
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Model_Line", resourceCulture);
            }
        }

        internal static string GTPmenu_Modify
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Modify", resourceCulture);
            }
        }

        internal static string GTPmenu_Nested_Curve_Line
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Nested_Curve_Line", resourceCulture);
            }
        }

        internal static string GTPmenu_New_UCS
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_New_UCS", resourceCulture);
            }
        }

        internal static string GTPmenu_Parts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Parts", resourceCulture);
            }
        }

        internal static string GTPmenu_Pipe
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Pipe", resourceCulture);
            }
        }

        internal static string GTPmenu_Point_Nesting
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Point_Nesting", resourceCulture);
            }
        }

        internal static string GTPmenu_Product_Info
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Product_Info", resourceCulture);
            }
        }

        internal static string GTPmenu_Renumber
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Renumber", resourceCulture);
            }
        }

        internal static string GTPmenu_Reports
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Reports", resourceCulture);
            }
        }

        internal static string GTPmenu_Return_License
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Return_License", resourceCulture);
            }
        }

        internal static string GTPmenu_Room
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Room", resourceCulture);
            }
        }

        internal static string GTPmenu_Select
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Select", resourceCulture);
            }
        }

        internal static string GTPmenu_Select_Pts
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Select_Pts", resourceCulture);
            }
        }

        internal static string GTPmenu_Selection
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Selection", resourceCulture);
            }
        }

        internal static string GTPmenu_Set_Hanger_Height
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Set_Hanger_Height", resourceCulture);
            }
        }

        internal static string GTPmenu_Settings
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Settings", resourceCulture);
            }
        }

        internal static string GTPmenu_Setup
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Setup", resourceCulture);
            }
        }

        internal static string GTPmenu_Show_Hide
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Show_Hide", resourceCulture);
            }
        }

        internal static string GTPmenu_Slab_Analysis
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Slab_Analysis", resourceCulture);
            }
        }

        internal static string GTPmenu_Slab_Footing
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Slab_Footing", resourceCulture);
            }
        }

        internal static string GTPmenu_Tools
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Tools", resourceCulture);
            }
        }

        internal static string GTPmenu_Transform_Object
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Transform_Object", resourceCulture);
            }
        }

        internal static string GTPmenu_Wall
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Wall", resourceCulture);
            }
        }

        internal static string GTPmenu_Zoom
        {
            get
            {
                return ResourceManager.GetString("GTPmenu_Zoom", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap HangerBom
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerBom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap HangerHeight_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerHeight_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon HangerHeight_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerHeight_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap HangerHeight_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerHeight_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap HangerPt_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerPt_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon HangerPt_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerPt_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap HangerPt_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("HangerPt_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Help
        {
            get
            {
                object obj = ResourceManager.GetObject("Help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Help_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Help_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Help_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Help_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Help_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Help_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportControlPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportControlPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportControlPoints_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportControlPoints_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ImportControlPoints_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportControlPoints_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportControlPoints_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportControlPoints_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportParams_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportParams_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ImportParams_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportParams_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportParams_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportParams_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportPoints_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportPoints_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ImportPoints_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportPoints_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImportPoints_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportPoints_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Instances_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Instances_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Instances_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Instances_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LayerDimensions_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("LayerDimensions_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon LayerDimensions_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("LayerDimensions_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap LayerDimensions_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("LayerDimensions_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap License
        {
            get
            {
                object obj = ResourceManager.GetObject("License", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ListDimensions_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ListDimensions_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ListDimensions_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ListDimensions_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ListDimensions_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ListDimensions_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LocateDupes
        {
            get
            {
                object obj = ResourceManager.GetObject("LocateDupes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LocateDupes_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("LocateDupes_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon LocateDupes_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("LocateDupes_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap LocateDupes_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("LocateDupes_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Manage
        {
            get
            {
                object obj = ResourceManager.GetObject("Manage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Manage_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Manage_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Manage_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Manage_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Manage_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Manage_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ManualPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ManualPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ManualPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ManualPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ManualPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ManualPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MarkBlocks_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkBlocks_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon MarkBlocks_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkBlocks_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap MarkBlocks_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkBlocks_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MarkPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon MarkPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap MarkPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("MarkPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ModelLine
        {
            get
            {
                object obj = ResourceManager.GetObject("ModelLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ModelLine_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ModelLine_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ModelLine_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ModelLine_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ModelLine_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ModelLine_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ModifyPoints_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ModifyPoints_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ModifyPoints_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ModifyPoints_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ModifyPoints_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ModifyPoints_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Nesting
        {
            get
            {
                object obj = ResourceManager.GetObject("Nesting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Nesting_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Nesting_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Nesting_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Nesting_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Nesting_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Nesting_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap NumberCustBlockPts
        {
            get
            {
                object obj = ResourceManager.GetObject("NumberCustBlockPts", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap NumberCustBlockPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("NumberCustBlockPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon NumberCustBlockPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("NumberCustBlockPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap NumberCustBlockPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("NumberCustBlockPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap NumberPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("NumberPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OffsetGrid_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("OffsetGrid_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon OffsetGrid_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("OffsetGrid_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap OffsetGrid_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("OffsetGrid_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PCAnalysis
        {
            get
            {
                object obj = ResourceManager.GetObject("PCAnalysis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PCAnalysis_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("PCAnalysis_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon PCAnalysis_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("PCAnalysis_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap PCAnalysis_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("PCAnalysis_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PipeStub
        {
            get
            {
                object obj = ResourceManager.GetObject("PipeStub", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PipeStub_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("PipeStub_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon PipeStub_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("PipeStub_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap PipeStub_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("PipeStub_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon POINT_LAYOUT_launch
        {
            get
            {
                object obj = ResourceManager.GetObject("POINT_LAYOUT_launch", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap PointGroupCenter_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("PointGroupCenter_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon PointGroupCenter_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("PointGroupCenter_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap PointGroupCenter_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("PointGroupCenter_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap POINTLAYOUT_about_580x245
        {
            get
            {
                object obj = ResourceManager.GetObject("POINTLAYOUT_about_580x245", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PointOffset_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("PointOffset_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon PointOffset_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("PointOffset_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap PointOffset_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("PointOffset_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Renumber
        {
            get
            {
                object obj = ResourceManager.GetObject("Renumber", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Renumber_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Renumber_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Renumber_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Renumber_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Renumber_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Renumber_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ReturnLicense
        {
            get
            {
                object obj = ResourceManager.GetObject("ReturnLicense", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Room
        {
            get
            {
                object obj = ResourceManager.GetObject("Room", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Room_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Room_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Room_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Room_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Room_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Room_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ScalePt_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ScalePt_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelectionPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectionPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon SelectionPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectionPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelectionPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectionPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelectPts
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectPts", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelectPts_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectPts_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon SelectPts_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectPts_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelectPts_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("SelectPts_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SetHangerPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("SetHangerPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SetShape_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("SetShape_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Settings
        {
            get
            {
                object obj = ResourceManager.GetObject("Settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Settings_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Settings_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Settings_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Settings_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Settings_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Settings_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ShowHideDesc
        {
            get
            {
                object obj = ResourceManager.GetObject("ShowHideDesc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ShowHideDesc_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ShowHideDesc_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ShowHideDesc_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ShowHideDesc_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ShowHideDesc_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ShowHideDesc_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SiteControlPoints
        {
            get
            {
                object obj = ResourceManager.GetObject("SiteControlPoints", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SlabPoints_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("SlabPoints_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon SlabPoints_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("SlabPoints_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap SlabPoints_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("SlabPoints_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Tag
        {
            get
            {
                object obj = ResourceManager.GetObject("Tag", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Tag_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Tag_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Tag_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Tag_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Tag_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Tag_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wall
        {
            get
            {
                object obj = ResourceManager.GetObject("Wall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wall_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("Wall_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Wall_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("Wall_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wall_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Wall_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ZoomToNum
        {
            get
            {
                object obj = ResourceManager.GetObject("ZoomToNum", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ZoomToNum_16x16
        {
            get
            {
                object obj = ResourceManager.GetObject("ZoomToNum_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ZoomToNum_16x161
        {
            get
            {
                object obj = ResourceManager.GetObject("ZoomToNum_16x161", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap ZoomToNum_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("ZoomToNum_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
