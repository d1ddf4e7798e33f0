using System;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace BraneVo
{
	public partial class GTPSCommands
	{
		/// <summary>Queues a command in the active drawing, as the menu's own handlers do.</summary>
		private static void SendCommand(string name) =>
			Application.DocumentManager.MdiActiveDocument.SendStringToExecute("." + name + " ", true, false, false);

		// The menu and ribbon handlers: each runs its command.
		public static void OnVALRELIO(object o, EventArgs e) => SendCommand("GTPS_GetPts");
		public static void OnADD(object o, EventArgs e) => SendCommand("GTPS_AddPt");
		public static void OnEXP(object o, EventArgs e) => SendCommand("GTPS_Export");
		public static void OnIMP(object o, EventArgs e) => SendCommand("GTPS_ImportPts");
		public static void OnBOM(object o, EventArgs e) => SendCommand("GTPS_HangerBom");
		public static void OnADDCURVEPTS(object o, EventArgs e) => SendCommand("GTPS_CurvePts");
		public static void OnEditAutoMap(object o, EventArgs e) => SendCommand("GTPS_AutoMap");
		public static void OnEditCodeMap(object o, EventArgs e) => SendCommand("GTPS_CodeMap");
		public static void OnCenterOfPts(object o, EventArgs e) => SendCommand("GTPS_CenterOfPts");
		public static void OnAddPointPts(object o, EventArgs e) => SendCommand("GTPS_PointPts");
		public static void OnAltSettings(object o, EventArgs e) => SendCommand("GTPS_AltSettingsFrm");
		public static void OnADDNESTEDCURVEPTS(object o, EventArgs e) => SendCommand("GTPS_NestedCurvePts");
		public static void OnNUMB(object o, EventArgs e) => SendCommand("GTPS_NumberPts");
		public static void OnBLDG(object o, EventArgs e) => SendCommand("GTPS_BldgPts");
		public static void OnFIND(object o, EventArgs e) => SendCommand("GTPS_FindBlock");
		public static void OnHELP(object o, EventArgs e) => SendCommand("_HELP");
		public static void OnBomBlk(object o, EventArgs e) => SendCommand("GTPS_HangerBlockBom");
		public static void OnSelPts(object o, EventArgs e) => SendCommand("GTPS_SelLocPts");
		public static void OnSHDesc(object o, EventArgs e) => SendCommand("GTPS_ShowHideDesc");
		public static void OnGridOffRep(object o, EventArgs e) => SendCommand("GTPS_GridOffsetReport");
		public static void OnNumCustPts(object o, EventArgs e) => SendCommand("GTPS_NumCust");
		public static void OnImportBCPT(object o, EventArgs e) => SendCommand("GTPS_ImportCtrlPts");
		public static void OnConnectPts(object o, EventArgs e) => SendCommand("GTPS_ConnectPts");
		public static void OnComparePts(object o, EventArgs e) => SendCommand("GTPS_ComparePts");
		public static void OnZoom(object o, EventArgs e) => SendCommand("GTPS_ZoomO");
		public static void OnCopyPts(object o, EventArgs e) => SendCommand("GTPS_CopyPts");
		public static void OnLocDupes(object o, EventArgs e) => SendCommand("GTPS_LocDupes");
		public static void OnSettings(object o, EventArgs e) => SendCommand("GTPS_Settings");
		public static void OnAbout(object o, EventArgs e) => SendCommand("GTPS_About");
		public static void OnExcelList(object o, EventArgs e) => SendCommand("LORLENEX_ExcelList");
		public static void OnAlignAnno(object o, EventArgs e) => SendCommand("GTPS_AlignAnnotations");
		public static void OnManagePts(object o, EventArgs e) => SendCommand("GTPS_ManagePoints");
		public static void OnSetValrelioBlkHeight(object o, EventArgs e) => SendCommand("GTPS_SetValrelioHangerBlockHeights");
		public static void OnConvFace2Poly(object o, EventArgs e) => SendCommand("GTPS_ConvFace2Poly");
		public static void OnConvFace2Line(object o, EventArgs e) => SendCommand("APL_ConvertFacesToLines");
		public static void OnAddBlkInsert(object o, EventArgs e) => SendCommand("GTPS_AddBlkInsert");
		public static void OnSelectionPts(object o, EventArgs e) => SendCommand("GTPS_AddSelectionPts");

		/// <summary>The code names no forum address, so there is nothing to open.</summary>
		public static void OnForum(object o, EventArgs e) =>
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNo forum address is set.\n");
	}
}
