using System.Drawing;

namespace BraneVo
{
	/// <summary>
	/// A menu resource of the ribbon and context menus: its caption (the resource name without the
	/// "rOn" prefix and size suffix) and a blank placeholder image of the named size (_large 32x32,
	/// else 16x16). No art ships with the add-in.
	/// </summary>
	public sealed class MenuArt
	{
		public readonly string Name;
		public readonly int Size;

		public MenuArt(string name)
		{
			Name = name;
			Size = name.EndsWith("_large") ? 32 : 16;
		}

		public string Caption
		{
			get
			{
				string s = Name.StartsWith("rOn") ? Name.Substring(3) : Name;
				int i = s.IndexOf('_');
				return i > 0 ? s.Substring(0, i) : s;
			}
		}

		public static implicit operator string(MenuArt art) => art?.Caption;

		public static implicit operator Bitmap(MenuArt art) => art == null ? null : new Bitmap(art.Size, art.Size);

		public static implicit operator Icon(MenuArt art) => art == null ? null : Icon.FromHandle(((Bitmap)art).GetHicon());
	}

	/// <summary>The ribbon and menu resources of the commands.</summary>
	public static class Resources
	{
		public static MenuArt rOnABOUT => new MenuArt(nameof(rOnABOUT));
		public static MenuArt rOnACTIVATE => new MenuArt(nameof(rOnACTIVATE));
		public static MenuArt rOnADD => new MenuArt(nameof(rOnADD));
		public static MenuArt rOnADDBLKINSERT => new MenuArt(nameof(rOnADDBLKINSERT));
		public static MenuArt rOnADDBLKINSERT_large => new MenuArt(nameof(rOnADDBLKINSERT_large));
		public static MenuArt rOnADDBLKINSERT_scale => new MenuArt(nameof(rOnADDBLKINSERT_scale));
		public static MenuArt rOnADDCURVEPTS => new MenuArt(nameof(rOnADDCURVEPTS));
		public static MenuArt rOnADDCURVEPTS_large => new MenuArt(nameof(rOnADDCURVEPTS_large));
		public static MenuArt rOnADDCURVEPTS_scale => new MenuArt(nameof(rOnADDCURVEPTS_scale));
		public static MenuArt rOnADDNESTEDCURVEPTS => new MenuArt(nameof(rOnADDNESTEDCURVEPTS));
		public static MenuArt rOnADDNESTEDCURVEPTS_large => new MenuArt(nameof(rOnADDNESTEDCURVEPTS_large));
		public static MenuArt rOnADDNESTEDCURVEPTS_scale => new MenuArt(nameof(rOnADDNESTEDCURVEPTS_scale));
		public static MenuArt rOnADDPOINTPTS => new MenuArt(nameof(rOnADDPOINTPTS));
		public static MenuArt rOnADDPOINTPTS_large => new MenuArt(nameof(rOnADDPOINTPTS_large));
		public static MenuArt rOnADDPOINTPTS_scale => new MenuArt(nameof(rOnADDPOINTPTS_scale));
		public static MenuArt rOnADD_large => new MenuArt(nameof(rOnADD_large));
		public static MenuArt rOnADD_scale => new MenuArt(nameof(rOnADD_scale));
		public static MenuArt rOnALIGNANNO => new MenuArt(nameof(rOnALIGNANNO));
		public static MenuArt rOnALIGNANNO_large => new MenuArt(nameof(rOnALIGNANNO_large));
		public static MenuArt rOnALIGNANNO_scale => new MenuArt(nameof(rOnALIGNANNO_scale));
		public static MenuArt rOnALTSETTINGS => new MenuArt(nameof(rOnALTSETTINGS));
		public static MenuArt rOnBLDG => new MenuArt(nameof(rOnBLDG));
		public static MenuArt rOnBLDG_large => new MenuArt(nameof(rOnBLDG_large));
		public static MenuArt rOnBLDG_scale => new MenuArt(nameof(rOnBLDG_scale));
		public static MenuArt rOnBOM => new MenuArt(nameof(rOnBOM));
		public static MenuArt rOnBOMCOMPARE => new MenuArt(nameof(rOnBOMCOMPARE));
		public static MenuArt rOnBOMCOMPARE_large => new MenuArt(nameof(rOnBOMCOMPARE_large));
		public static MenuArt rOnBOMCOMPARE_scale => new MenuArt(nameof(rOnBOMCOMPARE_scale));
		public static MenuArt rOnBOM_large => new MenuArt(nameof(rOnBOM_large));
		public static MenuArt rOnBOM_scale => new MenuArt(nameof(rOnBOM_scale));
		public static MenuArt rOnCENTEROFPTS => new MenuArt(nameof(rOnCENTEROFPTS));
		public static MenuArt rOnCENTEROFPTS_large => new MenuArt(nameof(rOnCENTEROFPTS_large));
		public static MenuArt rOnCENTEROFPTS_scale => new MenuArt(nameof(rOnCENTEROFPTS_scale));
		public static MenuArt rOnCONNECTPTS => new MenuArt(nameof(rOnCONNECTPTS));
		public static MenuArt rOnCONNECTPTS_large => new MenuArt(nameof(rOnCONNECTPTS_large));
		public static MenuArt rOnCONNECTPTS_scale => new MenuArt(nameof(rOnCONNECTPTS_scale));
		public static MenuArt rOnCONV3DFACE2LINE => new MenuArt(nameof(rOnCONV3DFACE2LINE));
		public static MenuArt rOnCONV3DFACE2LINE_large => new MenuArt(nameof(rOnCONV3DFACE2LINE_large));
		public static MenuArt rOnCONV3DFACE2LINE_scale => new MenuArt(nameof(rOnCONV3DFACE2LINE_scale));
		public static MenuArt rOnCONV3DFACE2POLY => new MenuArt(nameof(rOnCONV3DFACE2POLY));
		public static MenuArt rOnCONV3DFACE2POLY_large => new MenuArt(nameof(rOnCONV3DFACE2POLY_large));
		public static MenuArt rOnCONV3DFACE2POLY_scale => new MenuArt(nameof(rOnCONV3DFACE2POLY_scale));
		public static MenuArt rOnCONVERTTOCADMEP_large => new MenuArt(nameof(rOnCONVERTTOCADMEP_large));
		public static MenuArt rOnCONVERTTOCADMEP_scale => new MenuArt(nameof(rOnCONVERTTOCADMEP_scale));
		public static MenuArt rOnCONVERTTOCADMEP_small => new MenuArt(nameof(rOnCONVERTTOCADMEP_small));
		public static MenuArt rOnCONVERTTOCIVIL_large => new MenuArt(nameof(rOnCONVERTTOCIVIL_large));
		public static MenuArt rOnCONVERTTOCIVIL_scale => new MenuArt(nameof(rOnCONVERTTOCIVIL_scale));
		public static MenuArt rOnCONVERTTOCIVIL_small => new MenuArt(nameof(rOnCONVERTTOCIVIL_small));
		public static MenuArt rOnCOPYPTS => new MenuArt(nameof(rOnCOPYPTS));
		public static MenuArt rOnCOPYPTS_large => new MenuArt(nameof(rOnCOPYPTS_large));
		public static MenuArt rOnCOPYPTS_scale => new MenuArt(nameof(rOnCOPYPTS_scale));
		public static MenuArt rOnCREATEDXF => new MenuArt(nameof(rOnCREATEDXF));
		public static MenuArt rOnCREATEDXF_large => new MenuArt(nameof(rOnCREATEDXF_large));
		public static MenuArt rOnCREATEDXF_scale => new MenuArt(nameof(rOnCREATEDXF_scale));
		public static MenuArt rOnCREATENEWUCS_large => new MenuArt(nameof(rOnCREATENEWUCS_large));
		public static MenuArt rOnCREATENEWUCS_scale => new MenuArt(nameof(rOnCREATENEWUCS_scale));
		public static MenuArt rOnCREATENEWUCS_small => new MenuArt(nameof(rOnCREATENEWUCS_small));
		public static MenuArt rOnDEACTIVATE => new MenuArt(nameof(rOnDEACTIVATE));
		public static MenuArt rOnDESCFINDREPLACE_small => new MenuArt(nameof(rOnDESCFINDREPLACE_small));
		public static MenuArt rOnEDITAUTOMAP => new MenuArt(nameof(rOnEDITAUTOMAP));
		public static MenuArt rOnEDITAUTOMAP_large => new MenuArt(nameof(rOnEDITAUTOMAP_large));
		public static MenuArt rOnEDITAUTOMAP_scale => new MenuArt(nameof(rOnEDITAUTOMAP_scale));
		public static MenuArt rOnEDITCODEMAP => new MenuArt(nameof(rOnEDITCODEMAP));
		public static MenuArt rOnEDITCODEMAP_large => new MenuArt(nameof(rOnEDITCODEMAP_large));
		public static MenuArt rOnEDITCODEMAP_scale => new MenuArt(nameof(rOnEDITCODEMAP_scale));
		public static MenuArt rOnEXCELLIST => new MenuArt(nameof(rOnEXCELLIST));
		public static MenuArt rOnEXCELLIST_large => new MenuArt(nameof(rOnEXCELLIST_large));
		public static MenuArt rOnEXCELLIST_scale => new MenuArt(nameof(rOnEXCELLIST_scale));
		public static MenuArt rOnEXP => new MenuArt(nameof(rOnEXP));
		public static MenuArt rOnEXP_large => new MenuArt(nameof(rOnEXP_large));
		public static MenuArt rOnEXP_scale => new MenuArt(nameof(rOnEXP_scale));
		public static MenuArt rOnFIND => new MenuArt(nameof(rOnFIND));
		public static MenuArt rOnFIND_large => new MenuArt(nameof(rOnFIND_large));
		public static MenuArt rOnFIND_scale => new MenuArt(nameof(rOnFIND_scale));
		public static MenuArt rOnFORUM => new MenuArt(nameof(rOnFORUM));
		public static MenuArt rOnGRIDOFFREP => new MenuArt(nameof(rOnGRIDOFFREP));
		public static MenuArt rOnGRIDOFFREP_large => new MenuArt(nameof(rOnGRIDOFFREP_large));
		public static MenuArt rOnGRIDOFFREP_scale => new MenuArt(nameof(rOnGRIDOFFREP_scale));
		public static MenuArt rOnHELP => new MenuArt(nameof(rOnHELP));
		public static MenuArt rOnIMP => new MenuArt(nameof(rOnIMP));
		public static MenuArt rOnIMPORTBCPT => new MenuArt(nameof(rOnIMPORTBCPT));
		public static MenuArt rOnIMPORTBCPT_large => new MenuArt(nameof(rOnIMPORTBCPT_large));
		public static MenuArt rOnIMPORTBCPT_scale => new MenuArt(nameof(rOnIMPORTBCPT_scale));
		public static MenuArt rOnIMP_large => new MenuArt(nameof(rOnIMP_large));
		public static MenuArt rOnIMP_scale => new MenuArt(nameof(rOnIMP_scale));
		public static MenuArt rOnLISTDIMMING_large => new MenuArt(nameof(rOnLISTDIMMING_large));
		public static MenuArt rOnLISTDIMMING_scale => new MenuArt(nameof(rOnLISTDIMMING_scale));
		public static MenuArt rOnLOCDUPES => new MenuArt(nameof(rOnLOCDUPES));
		public static MenuArt rOnLOCDUPES_large => new MenuArt(nameof(rOnLOCDUPES_large));
		public static MenuArt rOnLOCDUPES_scale => new MenuArt(nameof(rOnLOCDUPES_scale));
		public static MenuArt rOnMANAGEPTS => new MenuArt(nameof(rOnMANAGEPTS));
		public static MenuArt rOnMANAGEPTS_large => new MenuArt(nameof(rOnMANAGEPTS_large));
		public static MenuArt rOnMANAGEPTS_scale => new MenuArt(nameof(rOnMANAGEPTS_scale));
		public static MenuArt rOnNUMB => new MenuArt(nameof(rOnNUMB));
		public static MenuArt rOnNUMB_large => new MenuArt(nameof(rOnNUMB_large));
		public static MenuArt rOnNUMB_scale => new MenuArt(nameof(rOnNUMB_scale));
		public static MenuArt rOnNUMCUSTPTS => new MenuArt(nameof(rOnNUMCUSTPTS));
		public static MenuArt rOnNUMCUSTPTS_large => new MenuArt(nameof(rOnNUMCUSTPTS_large));
		public static MenuArt rOnNUMCUSTPTS_scale => new MenuArt(nameof(rOnNUMCUSTPTS_scale));
		public static MenuArt rOnPOINTOFFSET_large => new MenuArt(nameof(rOnPOINTOFFSET_large));
		public static MenuArt rOnPOINTOFFSET_scale => new MenuArt(nameof(rOnPOINTOFFSET_scale));
		public static MenuArt rOnPOINTOFFSET_small => new MenuArt(nameof(rOnPOINTOFFSET_small));
		public static MenuArt rOnREMOVEDIMOVRD_large => new MenuArt(nameof(rOnREMOVEDIMOVRD_large));
		public static MenuArt rOnREMOVEDIMOVRD_scale => new MenuArt(nameof(rOnREMOVEDIMOVRD_scale));
		public static MenuArt rOnSELECTIONPTS => new MenuArt(nameof(rOnSELECTIONPTS));
		public static MenuArt rOnSELECTIONPTS_large => new MenuArt(nameof(rOnSELECTIONPTS_large));
		public static MenuArt rOnSELECTIONPTS_scale => new MenuArt(nameof(rOnSELECTIONPTS_scale));
		public static MenuArt rOnSELPTS => new MenuArt(nameof(rOnSELPTS));
		public static MenuArt rOnSELPTS_large => new MenuArt(nameof(rOnSELPTS_large));
		public static MenuArt rOnSELPTS_scale => new MenuArt(nameof(rOnSELPTS_scale));
		public static MenuArt rOnSETBLKHEIGHT => new MenuArt(nameof(rOnSETBLKHEIGHT));
		public static MenuArt rOnSETBLKHEIGHT_large => new MenuArt(nameof(rOnSETBLKHEIGHT_large));
		public static MenuArt rOnSETBLKHEIGHT_scale => new MenuArt(nameof(rOnSETBLKHEIGHT_scale));
		public static MenuArt rOnSETDIMMING_large => new MenuArt(nameof(rOnSETDIMMING_large));
		public static MenuArt rOnSETDIMMING_scale => new MenuArt(nameof(rOnSETDIMMING_scale));
		public static MenuArt rOnSETTINGS => new MenuArt(nameof(rOnSETTINGS));
		public static MenuArt rOnSETTINGS_large => new MenuArt(nameof(rOnSETTINGS_large));
		public static MenuArt rOnSETTINGS_scale => new MenuArt(nameof(rOnSETTINGS_scale));
		public static MenuArt rOnSHDESC => new MenuArt(nameof(rOnSHDESC));
		public static MenuArt rOnSHDESC_large => new MenuArt(nameof(rOnSHDESC_large));
		public static MenuArt rOnSHDESC_scale => new MenuArt(nameof(rOnSHDESC_scale));
		public static MenuArt rOnTAGELEVS => new MenuArt(nameof(rOnTAGELEVS));
		public static MenuArt rOnTAGELEVS_large => new MenuArt(nameof(rOnTAGELEVS_large));
		public static MenuArt rOnTAGELEVS_scale => new MenuArt(nameof(rOnTAGELEVS_scale));
		public static MenuArt rOnVALRELIO => new MenuArt(nameof(rOnVALRELIO));
		public static MenuArt rOnVALRELIO_large => new MenuArt(nameof(rOnVALRELIO_large));
		public static MenuArt rOnVALRELIO_scale => new MenuArt(nameof(rOnVALRELIO_scale));
		public static MenuArt rOnZOOMOBJ => new MenuArt(nameof(rOnZOOMOBJ));
		public static MenuArt rOnZOOMOBJ_large => new MenuArt(nameof(rOnZOOMOBJ_large));
		public static MenuArt rOnZOOMOBJ_scale => new MenuArt(nameof(rOnZOOMOBJ_scale));
	}
}
