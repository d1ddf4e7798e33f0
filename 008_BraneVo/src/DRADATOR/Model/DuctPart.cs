/*
 * Reads one AutoCAD entity into either a straight duct segment or a hanger record, picking a
 * reading strategy from the entity's DXF class name. GetDuctPartFromEnt either decodes CADPIPE
 * xdata directly or hands off to a per-format reader object, then copies its endpoints, widths,
 * heights and round flag into the inherited PartBase fields. GetHangerPartFromEnt instead fills a
 * description and an object id. Both methods open their own transaction on the owner document's
 * database and report a rejected entity, or any thrown exception, as false. ParseSizeString turns
 * an end-size text into start and end dimensions for the MAPS_SOLID duct path.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

using Holders;

using ACCUtil2027 = JalreTec2027.ACADUtils;


namespace DRADATOR.Model
{
	/// <summary>
	/// Holds the geometry, size and descriptive text of one duct run or hanger. The reader methods
	/// fill the instance in place, so it is reused by calling a reader on a fresh object.
	/// </summary>
	public class DuctPart : PartBase, IComparable<DuctPart>
	{
		// Data
		public string ItmNum_ = "";
		/// <summary>
		/// PipePts_, Desc_, EndSize_ and Elev_ are filled from the Lisp object-info list on the
		/// MAPS_SOLID paths; Desc_ also carries the hanger description built by
		/// GetHangerPartFromEnt.
		/// </summary>
		public string PipePts_ = "";
		public string Desc_ = "";
		public string EndSize_ = "";
		public double LenAng_ = 0.0;
		public string Service_ = "";
		public string Section_ = "";
		public string Elev_ = "";
		public string Area_ = "";
		public double Weight_ = 0.0;
		public string Notes_ = "";
		public bool isHanger_;
		/// <summary>
		/// Set by the hanger reader and the MAPS_SOLID duct path; other duct branches leave it
		/// untouched.
		/// </summary>
		public ObjectId ObjId_;
		private bool roundDuct_ = false;
		/// <summary>
		/// DXF class name of the last entity read; each reader switches on it to choose a branch.
		/// </summary>
		public string dxfName_ = "";
		private double startWidth_ = 0.0;
		private double endWidth_ = 0.0;
		private double startHeight_ = 0.0;
		private double endHeight_ = 0.0;

		// Constructor
		public DuctPart(Document doc)
		{
			// Every field is reset so that an entity that fills only some fields does not leave
			// default-free values behind.
			OwnerDocument = doc;
			StartPoint = new Point3d(0, 0, 0);
			EndPoint = new Point3d(0, 0, 0);
			SizeText = "";
			SystemName = "";
			Category = "";
			Finish = "";
			startHeight_ = 0.0;
			startWidth_ = 0.0;
			endHeight_ = 0.0;
			endWidth_ = 0.0;
			roundDuct_ = false;
			ItmNum_ = "";
			PipePts_ = "";
			Desc_ = "";
			EndSize_ = "";
			LenAng_ = 0.0;
			Service_ = "";
			Section_ = "";
			Elev_ = "";
			Area_ = "";
			Weight_ = 0.0;
			Notes_ = "";
			dxfName_ = "";
			isHanger_ = false;
		}
		// Properties
		public bool RoundDuct { get { return roundDuct_; } set { roundDuct_ = value; } }
        public double StartWidth { get { return startWidth_; } set { startWidth_ = value; } }
        public double EndWidth { get { return endWidth_; } set { endWidth_ = value; } }
        public double StartHeight { get { return startHeight_; } set { startHeight_ = value; } }
        public double EndHeight { get { return endHeight_; } set { endHeight_ = value; } }

		// Methods
		public bool GetDuctPartFromEnt(ObjectId idObj, double defaultSize, double minLength)
		{
			// Early returns inside the try leave this transaction uncommitted; the finally block
			// disposes it, and in AutoCAD that aborts it, which is harmless here because objects
			// are only opened for read.
			Transaction ztr = OwnerDocument.Database.TransactionManager.StartTransaction();
			try
			{
				Double dDouble = -1.0;
				Entity ent = (Entity)ztr.GetObject(idObj, OpenMode.ForRead);
				PipeSizeData sizeData = null;
				dxfName_ = ent.GetRXClass().DxfName;
				ResultBuffer rb;
				TypedValue[] args;
				Point3d pt;
				switch (dxfName_)
				{
				case "POLYLINE":
				{
					// The CADPIPE cable-tray xdata list is read by position: index 2 is a type
					// code that must be "2000", indices 15 and 16 are width and height, and 38 and
					// 39 are the endpoints.
					rb = ent.GetXDataForApplication("CADPIPE_CTRAY_PARENT");
					if (rb != null)
					{
						args = rb.AsArray();
						List<string> desList = new List<string>(new string[] { "2000" });
						if (args[2].Value.ToString() == "" || desList.Contains(args[2].Value.ToString()) == false)
							return false;
						dDouble = -1.0;
						// Double.TryParse writes 0 on failure, so the -1 preset never survives;
						// the > 0 test is what keeps a zero or unparsable size from overwriting
						// the current width.
						Double.TryParse(args[15].Value.ToString(), out dDouble);
						if (dDouble > 0)
							StartWidth = dDouble;
						dDouble = -1.0;
						Double.TryParse(args[16].Value.ToString(), out dDouble);
						if (dDouble > 0)
							StartHeight = dDouble;
						EndWidth = StartWidth;
						EndHeight = StartHeight;
					}
					else
						return false;

					pt = (Point3d)args[38].Value;
					StartPoint = new Point3d(pt.X, pt.Y, pt.Z);
					pt = (Point3d)args[39].Value;
					EndPoint = new Point3d(pt.X, pt.Y, pt.Z);

					// Truncating to int rejects any segment whose ends share the same whole-number
					// X and Y, i.e. a vertical or near-zero run in plan. For example, (10.2, 5.9,
					// 0) to (10.8, 5.1, 120) gives 10 and 5 for both ends and is rejected.
					if ((int)StartPoint.X == (int)EndPoint.X && (int)StartPoint.Y == (int)EndPoint.Y)
						return false;
				}
				break;

				case "INSERT":
				{
					// Block references are never accepted as duct parts.
					BlockReference blockRef = ent as BlockReference;
					if (blockRef != null)
					{
						BlockTableRecord btr = (BlockTableRecord)ztr.GetObject(blockRef.BlockTableRecord, OpenMode.ForRead);
						return false;
					}
				}
				break;

				case "AECB_DUCT":
				{
					// The AEC duct reader's values are copied before its length and straightness
					// checks, so a rejected part still leaves its geometry in this object.
					AecDuct ductilePart = new AecDuct(OwnerDocument);
					ductilePart.GetAecDuctFromEnt(idObj, defaultSize, minLength);
					StartPoint = ductilePart.StartPoint;
					EndPoint = ductilePart.EndPoint;
					StartWidth = ductilePart.StartWidth;
					StartHeight = ductilePart.StartHeight;
					EndWidth = ductilePart.EndWidth;
					EndHeight = ductilePart.EndHeight;
					RoundDuct = ductilePart.RoundDuct;
					if (ductilePart.Length < minLength)
						return false;
					if (!ductilePart.IsLineSegment)
						return false;
				}
				break;

				case "AECB_CABLETRAY":
				{
					AecBaseCableTray cableTrayPart = new AecBaseCableTray(OwnerDocument);
					cableTrayPart.Get_CableTrayFromEnt(idObj, defaultSize, minLength);
					StartPoint = cableTrayPart.StartPoint;
					EndPoint = cableTrayPart.EndPoint;
					StartWidth = cableTrayPart.StartWidth;
					StartHeight = cableTrayPart.StartHeight;
					EndWidth = cableTrayPart.EndWidth;
					EndHeight = cableTrayPart.EndHeight;
					RoundDuct = cableTrayPart.RoundDuct;
					if (cableTrayPart.Length < minLength)
						return false;
					if (!cableTrayPart.IsLineSegment)
						return false;
				}
				break;

				case "QPENDDENTITYRNDSTR":
				case "QPENDDENTITYRECTDUCT":
				{
					QpenDuctPart qpenPart = new QpenDuctPart(OwnerDocument);
					// The same reader handles both QPEN duct classes; only the shape passed in
					// differs.
					qpenPart.Shape = dxfName_ == "QPENDDENTITYRECTDUCT" ? D2ShapeType.Shape_Rect : D2ShapeType.Shape_Round;
					qpenPart.GetPartFromEnt(idObj, defaultSize, minLength);
					// Geometry is copied only after the reader reports a valid, straight segment
					// of at least minLength.
					if (qpenPart.IsValid && qpenPart.Length >= minLength && qpenPart.IsLineSegment)
					{
						StartPoint = qpenPart.StartPoint;
						EndPoint = qpenPart.EndPoint;
						StartWidth = qpenPart.StartWidth;
						StartHeight = qpenPart.StartHeight;
						EndWidth = qpenPart.EndWidth;
						EndHeight = qpenPart.EndHeight;
						RoundDuct = qpenPart.RoundDuct;
					}
					else
						return false;
				}
				break;

				case "MAPS_SOLID":
				{
					LispCommandRunner.EnsureLoaded();
					SolidPipeData solidPipe = new SolidPipeData(OwnerDocument);
					ResultBuffer objInfo = new ResultBuffer();
					TypedValue[] infoVals = new TypedValue[1];
					try
					{
						// Asks a loaded Lisp routine for the object's info list; positions 1, 2, 3
						// and 7 are taken as points, description, end-size text and elevation.
						objInfo = LispCommandRunner.Invoke(new object[] { "GTPS_GetObjInfo", idObj });
						infoVals = objInfo.AsArray();
					}
					catch
					{
					}
					PipePts_ = infoVals[1].Value.ToString();
					Desc_ = infoVals[2].Value.ToString();
					EndSize_ = infoVals[3].Value.ToString();
					Elev_ = infoVals[7].Value.ToString();
					objInfo.Dispose();

					// The shape comes from keywords in the lower-cased description. Elbows are
					// rejected outright, and the order of the tests matters: "oval spiral pipe" is
					// Oval, not Round, because the oval test runs first. A description matching no
					// keyword rejects the part, while an empty one defaults to rectangular.
					if (string.IsNullOrEmpty(Desc_))
						solidPipe.Shape = D2ShapeType.Shape_Rect;
					else
					{
						string desc = Desc_.ToLower();
						if (desc.Contains("elbow"))
							return false;
						if (desc.Contains("oval") && (desc.Contains("pipe") || desc.Contains("spiral")))
							solidPipe.Shape = D2ShapeType.Shape_Oval;
						else if (desc.Contains("spiral") || desc.Contains("round pipe") || desc.Contains("le pipe") || desc.Contains("buy"))
							solidPipe.Shape = D2ShapeType.Shape_Round;
						else if (desc.Contains("straight") || desc.Contains("sj-2l") || desc.Contains("sj-4pc") || desc.Contains("duct"))
							solidPipe.Shape = D2ShapeType.Shape_Rect;
						else
							return false;
					}

					ObjId_ = idObj;
					// The layer name is the first source of size; when it gives a width, a missing
					// height falls back to that width, so round layers yield equal width and
					// height.
					sizeData = new PipeSizeData(ent.Layer);
					if (sizeData.Width > 0)
					{
						solidPipe.StartWidth = sizeData.Width;
						solidPipe.EndWidth = sizeData.Width;
						if (sizeData.Height > 0)
						{
							solidPipe.StartHeight = sizeData.Height;
							solidPipe.EndHeight = sizeData.Height;
						}
						else
						{
							solidPipe.StartHeight = sizeData.Width;
							solidPipe.EndHeight = sizeData.Width;
						}
						double sw, sh, ew, eh;
						// The parsed end-size only overrides a layer dimension that differs by
						// more than 2. For a layer size of 24x12 and EndSize "30x12", sw=30
						// replaces the width (diff 6) and sh=12 is ignored (diff 0), giving 30x12.
						if (ParseSizeString(out sw, out sh, out ew, out eh, EndSize_, solidPipe.Shape))
						{
							if (sh > 0 && sw > 0)
							{
								// When the parsed pair is the layer pair swapped, both values are
								// zeroed so the layer orientation wins. Layer 24x12 with EndSize
								// "12x24" gives |12-12|<2 and |24-24|<2, so the part stays 24x12.
								if (Math.Abs(sizeData.Height - sw) < 2 && Math.Abs(sizeData.Width - sh) < 2)
								{
									sh = 0;
									sw = 0;
								}
							}
							if (sh > 0 && Math.Abs(sizeData.Height - sh) > 2)
							{
								solidPipe.StartHeight = sh;
								solidPipe.EndHeight = sh;
							}
							if (sw > 0 && Math.Abs(sizeData.Width - sw) > 2)
							{
								solidPipe.StartWidth = sw;
								solidPipe.EndWidth = sw;
							}
						}
						// A shape decoded from the layer overrides the description-based shape.
						// The size parse above has already used the description shape.
						if (sizeData.Shape == D2ShapeType.Shape_Rect)
							solidPipe.Shape = D2ShapeType.Shape_Rect;
						else if (sizeData.Shape == D2ShapeType.Shape_Oval)
							solidPipe.Shape = D2ShapeType.Shape_Oval;
						else if (sizeData.Shape == D2ShapeType.Shape_Round)
							solidPipe.Shape = D2ShapeType.Shape_Round;
					}
					else
					{
						double sw, sh, ew, eh;
						// With no usable layer width, the parsed dimensions are used as they
						// stand. If parsing fails, the reader's own defaults remain.
						if (ParseSizeString(out sw, out sh, out ew, out eh, EndSize_, solidPipe.Shape))
						{
							solidPipe.StartWidth = sw;
							solidPipe.StartHeight = sh;
							solidPipe.EndWidth = ew;
							solidPipe.EndHeight = eh;
						}
					}

					solidPipe.GetPartFromEnt(idObj, defaultSize, minLength);
					// A 0.1 allowance below minLength is granted only on this path.
					if (solidPipe.IsValid && solidPipe.Length >= minLength - 0.1 && solidPipe.IsLineSegment)
					{
						StartPoint = solidPipe.StartPoint;
						EndPoint = solidPipe.EndPoint;
						StartWidth = solidPipe.StartWidth;
						StartHeight = solidPipe.StartHeight;
						EndWidth = solidPipe.EndWidth;
						EndHeight = solidPipe.EndHeight;
						RoundDuct = solidPipe.RoundDuct;
					}
					else
						return false;
				}
				break;

				case "SDSSOLID":
				case "SDSFITTING":
				{
					AecbSdsObj sds = new AecbSdsObj(OwnerDocument);
					sds.GetPartFromEnt(idObj, defaultSize, minLength);
					if (sds.IsValid && sds.Length >= minLength && sds.IsLineSegment)
					{
						StartPoint = sds.StartPoint;
						EndPoint = sds.EndPoint;
						StartWidth = sds.StartWidth;
						StartHeight = sds.StartHeight;
						EndWidth = sds.EndWidth;
						EndHeight = sds.EndHeight;
						RoundDuct = sds.RoundDuct;
					}
					else
						return false;
				}
				break;

				case "PRCD_FITTING":
				{
					PracticadFitting practFit = new PracticadFitting(OwnerDocument);
					practFit.GetPartFromEnt(idObj, defaultSize, minLength);
					if (practFit.IsValid && practFit.Length >= minLength && practFit.IsLineSegment)
					{
						StartPoint = practFit.StartPoint;
						EndPoint = practFit.EndPoint;
						StartWidth = practFit.StartWidth;
						StartHeight = practFit.StartHeight;
						EndWidth = practFit.EndWidth;
						EndHeight = practFit.EndHeight;
						RoundDuct = practFit.RoundDuct;
					}
					else
						return false;
				}
				break;

				case "ENGCENTITY":
				{
					EngcDuctPart engcPart = new EngcDuctPart(OwnerDocument);
					engcPart.GetPartFromEnt(idObj, defaultSize, minLength);
					if (engcPart.IsValid && engcPart.Length >= minLength && engcPart.IsLineSegment)
					{
						StartPoint = engcPart.StartPoint;
						EndPoint = engcPart.EndPoint;
						StartWidth = engcPart.StartWidth;
						StartHeight = engcPart.StartHeight;
						EndWidth = engcPart.EndWidth;
						EndHeight = engcPart.EndHeight;
						RoundDuct = engcPart.RoundDuct;
					}
					else
						return false;
				}
				break;

				// Ducts can be represented as 3DSOLIDs
				case "3DSOLID":
				{
					// Rectangular HVAC solids accept type codes 54 and 59, and round ones accept
					// 54, 59, 60 and 77. Both use the same positional layout as the cable-tray
					// xdata.
					rb = ent.GetXDataForApplication("CADPIPE_HVAC_RCT_PARENT");
					if (rb != null)
					{
						args = rb.AsArray();
						List<string> desList = new List<string>(new string[] { "54", "59" });
						if (args[2].Value.ToString() == "" || desList.Contains(args[2].Value.ToString()) == false)
							return false;
						dDouble = -1.0;
						Double.TryParse(args[15].Value.ToString(), out dDouble);
						if (dDouble > 0)
							StartWidth = dDouble;
						dDouble = -1.0;
						Double.TryParse(args[16].Value.ToString(), out dDouble);
						if (dDouble > 0)
							StartHeight = dDouble;
						EndWidth = StartWidth;
						EndHeight = StartHeight;
					}
					else
					{
						rb = ent.GetXDataForApplication("CADPIPE_HVAC_RND_PARENT");
						if (rb != null)
						{
							RoundDuct = true;
							args = rb.AsArray();
							List<string> desList = new List<string>(new string[] { "54", "59", "60", "77" });
							if (args[2].Value.ToString() == "" || desList.Contains(args[2].Value.ToString()) == false)
								return false;
							dDouble = -1.0;
							Double.TryParse(args[15].Value.ToString(), out dDouble);
							// Any value other than -1 is assigned, including the 0 that TryParse
							// leaves on failure. That single value then serves as diameter for
							// width and height at both ends.
							if (dDouble != -1.0)
								StartWidth = dDouble;
							StartHeight = StartWidth;
							EndWidth = StartWidth;
							EndHeight = StartHeight;
						}
						else
							return false;
					}

					pt = (Point3d)args[38].Value;
					StartPoint = new Point3d(pt.X, pt.Y, pt.Z);
					pt = (Point3d)args[39].Value;
					EndPoint = new Point3d(pt.X, pt.Y, pt.Z);

					if ((int)StartPoint.X == (int)EndPoint.X && (int)StartPoint.Y == (int)EndPoint.Y)
						return false;
				}
				break;

				default:
				{
					return false;
				}
				}
				// Reaching here means some branch accepted the entity; every rejection returned
				// earlier.
				ztr.Commit();
				return true;
			}
			catch (System.Exception)
			{
				// Any exception, such as a short xdata list, a failed cast or a Lisp call failure,
				// is reported as a rejected part.
				ztr.Abort();
				return false;
			}
			finally
			{
				if (ztr != null)
					ztr.Dispose();
			}
		}
		// Parses string such as "24x24" to doubles
		private bool ParseSizeString(out double SW, // Start Width
			out double SH, // Start Height
			out double EW, // End Width
			out double EH, // End Height
			string sizestr,
			D2ShapeType shape)
		{
			// Outputs are zeroed first so every return, including false, leaves defined values.
			SW = 0.0; SH = 0.0; EW = 0.0; EH = 0.0;
			if (string.IsNullOrEmpty(sizestr))
				return false;
			List<string> items = new List<string>();
			// Only the first two comma-separated groups are read. Within each group,
			// space-separated tokens are scanned right to left. Because the split pattern has a
			// capture group, the numbers themselves appear in the split output and become items.
			// For example, "24x12" splits into "", "24", "x", "12", "", which yields items 24 and
			// 12.
			string[] words = Regex.Split(sizestr, ",");
			for (int i = 0; i <= 1 && i < words.Length; i++)
			{
				string[] tok = Regex.Split(words[i].Trim(), " ");
				if (tok.Length > 0)
				{
					// The right-to-left scan reverses spaced input: "10 x 8" gives items 8 then
					// 10, so SW=8 and SH=10.
					for (int j = tok.Length - 1; j >= 0; j--)
					{
						string[] val = Regex.Split(tok[j], @"(\d+\.?\d*|\.\d+)");
						foreach (string s in val)
						{
							if (Double.TryParse(s, out double number))
								items.Add(s);
						}
					}
				}
			}
			// Two numbers are width and height for both ends; "24x12" gives SW=EW=24 and SH=EH=12.
			if (items.Count == 2)
			{
				Double.TryParse(items[0], out SW);
				Double.TryParse(items[1], out SH);
				EW = SW; EH = SH;
			}
			else
			if (items.Count == 4)
			{
				bool flagsw, flagsh;
				if (shape == D2ShapeType.Shape_Rect ||
					shape == D2ShapeType.Shape_Oval)
				{
					flagsw = Double.TryParse(items[0], out SW);
					flagsh = Double.TryParse(items[1], out SH);
					EW = SW; EH = SH;
				}
				else
				if (shape == D2ShapeType.Shape_Round)
				{
					Double.TryParse(items[0], out SW);
					SH = SW;
					EW = SW; EH = SH;
				}
			}
			else
				if (items.Count == 8)
			{
				if (shape == D2ShapeType.Shape_Rect)
				{
					bool flagsw = Double.TryParse(items[2], out SW);
					bool flagsh = Double.TryParse(items[3], out SH);
					bool flagew = Double.TryParse(items[6], out EW);
					bool flageh = Double.TryParse(items[7], out EH);
				}
				else if (shape == D2ShapeType.Shape_Oval)
				{
					Double.TryParse(items[3], out SW);
					bool flagsh = Double.TryParse(items[2], out SH);
					bool flagew = Double.TryParse(items[7], out EW);
					bool flageh = Double.TryParse(items[6], out EH);
				}
				else if (shape == D2ShapeType.Shape_Round)
				{
					bool flagsw = Double.TryParse(items[0], out SW);
					SH = SW;
					EW = SW; EH = SH;
				}
			}
			else
			if (items.Count > 4)
			{
				if (shape == D2ShapeType.Shape_Rect || shape == D2ShapeType.Shape_Oval)
				{
					bool flagsw = Double.TryParse(items[0], out SW);
					Double.TryParse(items[1], out SH);
					EW = SW; EH = SH;
				}
				else if (shape == D2ShapeType.Shape_Round)
				{
					bool flagsw = Double.TryParse(items[0], out SW);
					SH = SW;
					EW = SW; EH = SH;
				}
				else
					return false;
			}
			else
				return false;
			return true;
		}
		/// <summary>
		/// Succeeds only when the entity is recognised as a hanger, filling Desc_ and ObjId_ and,
		/// for some classes, endpoints and sizes. Recognised but unsuitable entities return false.
		/// </summary>
		public bool GetHangerPartFromEnt(ObjectId idObj)
		{
			// Tolerance used below to decide whether a pipe's two ends coincide in plan.
			Tolerance tol = new Tolerance(0.00001, 0.00001);
			double dDouble = 0.0;
			Transaction ztr = OwnerDocument.Database.TransactionManager.StartTransaction();
			try
			{
				Point3dCollection pnts = new Point3dCollection();
				Entity ent = (Entity)ztr.GetObject(idObj, OpenMode.ForRead);
				dxfName_ = ent.GetRXClass().DxfName;
				GTP_Entity.EntFiler entF = new GTP_Entity.EntFiler();
				ResultBuffer rb;
				switch (dxfName_)
				{
				case "AEC_ENT_REF":
				{
					Desc_ = "MEP Hanger";
					ObjId_ = idObj;
					return true;
				}

				case "QPEN_PD_ENTITY":
				case "QPENPDCDENTITY":
				{
					ACCUtil2027.GetEntData(ent, entF);
					// The QPEN entity data is tried in three layouts, through string slots 0, 5
					// and 4. The first match decides how the description is built.
					if (entF.entStrings[0].ToUpper().Contains("ROD") || entF.entStrings[0].ToUpper().Contains("DECK-INSERT") || entF.entStrings[0].ToUpper().Contains("SLV"))
					{
						Desc_ = entF.entStrings[1];
						ObjId_ = idObj;
						return true;
					}
					else
					if (entF.entStrings[5].ToUpper() == "ROD_HANGER" || entF.entStrings[5].ToUpper().Contains("DECK-INSERT") || entF.entStrings[5].ToUpper().Contains("SLV"))
					{
						double dwgLength = entF.entDoubles[44];
						// The drawing length is rounded to three decimals for the text, so
						// 12.34567 is shown as "12.346in".
						dwgLength = Math.Round(dwgLength, 3);
						Desc_ = entF.entStrings[29] + " " + entF.entStrings[6] + " " + dwgLength.ToString() + "in";
						ObjId_ = idObj;
						return true;
					}
					else
					if (entF.entStrings[4].ToUpper() == "ROD_HANGER" || entF.entStrings[4].ToUpper().Contains("DECK-INSERT") || entF.entStrings[4].ToUpper().Contains("SLV"))
					{
						double pipeSize = entF.entDoubles[1];
						pipeSize = Math.Round(pipeSize, 3);
						Desc_ = entF.entStrings[4] + " " + pipeSize.ToString() + "in";
						ObjId_ = idObj;
						return true;
					}
					else
						return false;
				}

				case "AECB_MVPART":
				case "AECB_PIPEFITTING":
				case "AECS_MEMBER":
				case "ABST_DB_HANGER":
				{
					Desc_ = "MEP Hanger";
					Autodesk.Aec.DatabaseServices.Geo geom = ent as Autodesk.Aec.DatabaseServices.Geo;
					if (geom != null)
					{
						Autodesk.Aec.DatabaseServices.DictionaryRecord hangerParams = null;
						try
						{
							// A failure reading the style is swallowed, so Desc_ keeps "MEP
							// Hanger" as a fallback.
							hangerParams = (Autodesk.Aec.DatabaseServices.DictionaryRecord)ztr.GetObject(geom.StyleId, OpenMode.ForWrite);
							if (hangerParams != null)
							{
								if (dxfName_ == "AECB_MVPART" || dxfName_ == "AECB_PIPEFITTING")
									Desc_ = hangerParams.Name;
								else
									Desc_ = hangerParams.Description;
								hangerParams.Dispose();
							}
						}
						catch
						{
						}
						geom.Dispose();
					}
					// Multi-view parts count as hangers only when their style name contains
					// "strap". The untouched fallback text also rejects them.
					if (dxfName_ == "AECB_MVPART")
					{
						if (Desc_ == "MEP Hanger" || !Desc_.ToLower().Contains("strap"))
						{
							return false;
						}
					}

					ObjId_ = idObj;
					return true;
				}

				case "AECB_PIPE":
				{
					ObjId_ = idObj;
					FittingData pipeData = new FittingData(OwnerDocument);
					pipeData.ReadFromEntity(ent);
					Desc_ = pipeData.Description;
					ent.GetStretchPoints(pnts);
					Point3d ptS = Point3d.Origin;
					Point3d ptE = Point3d.Origin;
					// Uses the first and last stretch point; any count other than 2 or 3 rejects
					// the pipe.
					if (pnts.Count == 2)
					{
						ptS = pnts[0];
						ptE = pnts[1];
					}
					else if (pnts.Count == 3)
					{
						ptS = pnts[0];
						ptE = pnts[2];
					}
					else
						return false;
					StartPoint = ptS;
					EndPoint = ptE;
					Double.TryParse(pipeData.Size, out dDouble);
					StartWidth = dDouble;
					EndWidth = dDouble;
					RoundDuct = true;
					// A pipe whose ends differ in plan is not a hanger. The break falls through to
					// the commit and returns false, so only vertical pipe runs are accepted.
					if (!new Point2d(StartPoint.X, StartPoint.Y).IsEqualTo(new Point2d(EndPoint.X, EndPoint.Y), tol))
						break;
					return true;
				}

				case "INSERT":
				{
					BlockReference blockRef = ent as BlockReference;
					if (blockRef == null)
						break;
					AttributeCollection attrs = blockRef.AttributeCollection;
					foreach (ObjectId idAr in attrs)
					{
						AttributeReference blkAttr = (AttributeReference)ztr.GetObject(idAr, OpenMode.ForRead);
						// A block counts as a hanger only if its CATEGORY attribute reads HANGER.
						// Its SIZE and DESCRIPTION attributes are then joined, e.g. "1/2" and
						// "Clevis" give "1/2 Clevis".
						if (string.Compare(blkAttr.Tag.ToUpper(), "CATEGORY") == 0)
						{
							if (blkAttr.TextString.ToUpper() == "HANGER")
							{
								ObjId_ = idObj;
								Desc_ = "FireSprink Hanger";
								Category = "FireSprink Hanger";
								string str = "";
								string str2 = "";
								foreach (ObjectId id in attrs)
								{
									AttributeReference reference = (AttributeReference)ztr.GetObject(id, OpenMode.ForRead);
									if (string.Compare(reference.Tag.ToUpper(), "DESCRIPTION") == 0)
									{
										str = reference.TextString;
									}
									if (string.Compare(reference.Tag.ToUpper(), "SIZE") == 0)
									{
										str2 = reference.TextString;
									}
								}
								if (str != "" || str2 != "")
								{
									Desc_ = str2 + " " + str;
								}
								return true;
							}
						}
					}
				}
				break;

				case "CIRCLE":
				case "LWPOLYLINE":
				case "AEC_MASS_ELEM":
				case "POINT":
				{
					// Simple entities already tagged as CADPIPE hanger or fitting children are
					// rejected, since they belong to another object.
					rb = ent.GetXDataForApplication("CADPIPE_HANGER_CHILD");
					if (rb == null)
					{
						rb = ent.GetXDataForApplication("CADPIPE_PIPE_FIT_CHILD");
					}
					if (rb != null)
						return false;
					Desc_ = "Location Point";
					if (dxfName_ == "AEC_MASS_ELEM")
					{
						Autodesk.Aec.DatabaseServices.Entity aecEnt = ent as Autodesk.Aec.DatabaseServices.Entity;
						if (aecEnt != null)
							Desc_ = aecEnt.Description;
					}
					ObjId_ = idObj;
					ent.GetStretchPoints(pnts);
					StartPoint = pnts[0];
					// The end point is the middle stretch point: index 2 of 4 points, index 1 of
					// 3, and index 0 for a single point, which makes start and end equal.
					EndPoint = pnts[pnts.Count > 1 ? (int)Math.Floor(pnts.Count / 2.0) : 0];
					StartWidth = 0.0;
					StartHeight = 0.0;
					EndWidth = 0.0;
					EndHeight = 0.0;
					RoundDuct = false;
					return true;
				}

				case "3DSOLID":
				{
					rb = ent.GetXDataForApplication("CADPIPE_HANGER_CHILD");
					if (rb == null)
					{
						rb = ent.GetXDataForApplication("CADPIPE_HANGER_PARENT");
					}
					if (rb != null)
					{
						Desc_ = "CadPipe Hanger";
					}
					else
					{
						Desc_ = "3D Solid Hanger";
					}
					ObjId_ = idObj;
					SolidPipeData solidPipe = new SolidPipeData(OwnerDocument);
					StartPoint = solidPipe.StartPoint;
					EndPoint = solidPipe.EndPoint;
					StartWidth = solidPipe.StartWidth;
					StartHeight = solidPipe.StartHeight;
					EndWidth = solidPipe.EndWidth;
					EndHeight = solidPipe.EndHeight;
					RoundDuct = solidPipe.RoundDuct;
					return true;
				}

				case "MAPS_SOLID":
				{
					LispCommandRunner.EnsureLoaded();
					try
					{
						ResultBuffer objInfo = LispCommandRunner.Invoke(new object[] { "GTPS_GetObjInfo", idObj });
						TypedValue[] infoVals = objInfo.AsArray();
						ItmNum_ = infoVals[0].Value.ToString();
						PipePts_ = infoVals[1].Value.ToString();
						Desc_ = infoVals[2].Value.ToString();
						EndSize_ = infoVals[3].Value.ToString();
						Service_ = infoVals[5].Value.ToString();
						Elev_ = infoVals[7].Value.ToString();
						objInfo.Dispose();
					}
					catch
					{
					}
					ObjId_ = idObj;
					// Any MAPS_SOLID with a description other than exactly "Straight"
					// (case-sensitive) is taken as a hanger. If the Lisp call failed, Desc_ keeps
					// its earlier value.
					if (!string.IsNullOrEmpty(Desc_) && Desc_ != "Straight")
					{
						SolidPipeData solidPipe = new SolidPipeData(OwnerDocument);
						StartPoint = solidPipe.StartPoint;
						EndPoint = solidPipe.EndPoint;
						StartWidth = solidPipe.StartWidth;
						StartHeight = solidPipe.StartHeight;
						EndWidth = solidPipe.EndWidth;
						EndHeight = solidPipe.EndHeight;
						RoundDuct = solidPipe.RoundDuct;
						// Optional suffixes come from the current hanger settings, so the same
						// entity can produce different descriptions.
						if (HangerSettings.Current.AppendItemNumber)
						{
							Desc_ = Desc_ + " " + ItmNum_;
						}
						if (HangerSettings.Current.AppendService)
						{
							Desc_ = Desc_ + " " + Service_;
						}
						return true;
					}
					return false;
				}

				case "PRCD_HANGER":
				{
					Desc_ = "Practicad Hanger";
					ObjId_ = idObj;
					return true;
				}

				case "ENGCENTITY":
				{
					ACCUtil2027.GetEntData(ent, entF);
					Desc_ = "Benchmark Hanger";
					ObjId_ = idObj;
					return true;
				}

				// These classes are recognised but never accepted as hangers here.
				case "SDSSOLID":
				case "SDSFITTING":
				case "PRCD_FITTING":
					break;
				}
				// Unmatched classes and rejected branches that break end here with false after
				// committing.
				ztr.Commit();
				return false;
			}
			catch (System.Exception)
			{
				ztr.Abort();
				return false;
			}
			finally
			{
				if (ztr != null)
					ztr.Dispose();
			}
		}
		/// <summary>
		/// Swaps the two ends so that segments read in opposite directions can be aligned.
		/// </summary>
		public void ReverseEndPoints()
		{
			Point3d pT = EndPoint;
			EndPoint = StartPoint;
			StartPoint = pT;
		}
		/// <summary>
		/// Returns 0 only when both endpoints match exactly in the same order and -1 in every other
		/// case, so it never reports "greater" and treats a reversed copy as different.
		/// </summary>
		public int CompareTo(DuctPart other)
		{
			int pos = -1;
			if (other.StartPoint == this.StartPoint)
			{
				if (other.EndPoint == this.EndPoint)
					pos = 0;
			}
			return pos;
		}
	}
}
