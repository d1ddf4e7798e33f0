/*
 * Models a numbered point of an MEP system that is read from, and written back to, the attributes
 * of an AutoCAD block reference. CreateLocationPointFromBlk fills the object from a block's
 * position, layer, scale and tagged attributes. It splits the point-number text into prefix and
 * number with ParsePointString and remembers the block id in BlockId_. UpdatePointNumber later
 * uses that id to write PointString back into the same block. GetDuctHangerItem and
 * GetGeneralHangerItem turn the point's Type and description into hanger items. Sorting and
 * equality both depend on the static SortingBy setting, which all instances share.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System.Text.RegularExpressions;
using Hangers;

namespace DRADATOR.Model
    {
    public partial class LocationPoint : IMepPoint, IComparable<LocationPoint>, IEquatable<LocationPoint>
        {
        #region Fields
        /// <summary>
        /// Kept as a double so numbers like 12.5 survive; PointString prints it with G15 invariant
        /// formatting.
        /// </summary>
        private double pointNumber_;
        private Point3d location_;
        private string type_;

        private MEPsystem mepSys_;

        public FittingKind Shape;
        public Vector3d direction;

        public double Width;
        public double Height;
        public double Diameter;
        public int btype;
        public double cElev;

        public string RodDesc;
        public string HangerDesc;
      

        private string pointPrefix_;
        private string pointDesc_;
        private string layer_;
        private Scale3d scale_;
        private double textHeight_;

        /// <summary>
        /// Id of the block reference this point was read from. It stays Null until
        /// CreateLocationPointFromBlk sets it, and UpdatePointNumber writes to whatever block it
        /// names.
        /// </summary>
        public ObjectId BlockId_ = ObjectId.Null; 
        #endregion

        #region Constructors
        /// <summary>
        /// Defaults are layer "0", number 1, type PIPE, square shape, and no prefix or role. Unlike
        /// the other constructors, this one leaves location_ and scale_ at their default struct
        /// values.
        /// </summary>
        public LocationPoint()
            {
            SisterpointNumber = -1.0;
            this.Pattern = PipeStatusKind.ReplaceXYZ; 
            this.role = "";
            pointPrefix_ = "";
            layer_ = "0";
            pointNumber_ = 1;
            type_ = MepSystemType.PIPE.ToString(); 
            textHeight_ = BlockInserter.ScaleValue(1.0); 
            Shape = FittingKind.Square; 

            }

        /// <summary>
        /// Every constructor sets this to -1.0.
        /// </summary>
        public double SisterpointNumber;
        public PipeStatusKind Pattern;
        private string role;

        public LocationPoint(Point3d pt)
            {
            SisterpointNumber = -1.0;
            this.Pattern = PipeStatusKind.ReplaceXYZ;
            this.role = "";
            pointPrefix_ = "";
            layer_ = "0";
            location_ = pt;
            pointNumber_ = 1;
            type_ = MepSystemType.PIPE.ToString();
            scale_ = new Scale3d(BlockInserter.ScaleValue(1.0));
            textHeight_ = BlockInserter.ScaleValue(1.0);
            Shape = FittingKind.Square; 
            }

        /// <summary>
        /// Same defaults as above, but with a caller-given type string and a uniform scale;
        /// scaleFactor 2 gives Scale3d(2, 2, 2).
        /// </summary>
        public LocationPoint(Point3d ptLocation, string pType, double scaleFactor)
            { 
            SisterpointNumber = -1.0;
            this.Pattern = PipeStatusKind.ReplaceXYZ;
            this.role = "";
            pointPrefix_ = "";
            layer_ = "0";
            location_ = ptLocation;
            pointNumber_ = 1;
            type_ = pType;
            scale_ = new Scale3d(scaleFactor);
            textHeight_ = BlockInserter.ScaleValue(1.0);
            Shape = FittingKind.Square;

            }
        #endregion

        #region Properties

        /// <summary>
        /// Static, so one setting controls CompareTo and Equals for every LocationPoint at once. It
        /// starts at pn, which orders and matches points by PointString.
        /// </summary>
        private static InsulationKind sortingBy = InsulationKind.pn; 

        public String PointString
            {
            get
                {
                // Prefix "P" with number 12.5 gives "P12.5", and with no prefix the same number
                // gives "12.5". The invariant culture keeps the decimal separator a period
                // whatever the machine locale.
                if (!string.IsNullOrEmpty(pointPrefix_))
                    {
                    return pointPrefix_ + pointNumber_.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
                    }
                else
                    {
                    return pointNumber_.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        public String SystemDesc
            {
            get
                {
                return GetSystemTypeDescFromMEPsystem(this.MepSys);
                }
            }
        public String PointPrefix
            {
            get { return pointPrefix_; }
            set { pointPrefix_ = value; }
            }
        public String PointDesc
            {
            get { return pointDesc_; }
            set { pointDesc_ = value; }
            }
        public String Layer
            {
            get { return layer_; }
            set { layer_ = value; }
            }
        public Scale3d Scale
            {
            get { return scale_; }
            set { scale_ = value; }
            }
        public double TextHeight
            {
            get { return textHeight_; }
            set { textHeight_ = value; }
            }

        public TypedValue[] BlkFilter
            {
            // DXF group codes: 0 selects INSERT entities, 67 = 1 paper space, 8 the LOCATIONPOINT
            // layer, and 66 = 1 blocks with attributes following. A new array is built on each
            // read.
            get => new TypedValue[] { 
                    new TypedValue(0, "INSERT"), 
                    new TypedValue(67, 1), 
                    new TypedValue(8, "LOCATIONPOINT"), 
                    new TypedValue(66, 1) 
                    };

            }

        public static InsulationKind SortingBy
            {
            get => sortingBy;
            set => sortingBy = value;
            }


        public String Role
            {
            get
                {
                return role;
                }
            set
                {
                role = value;
                }
            }
        #endregion
        #region Public Methods
        public double DecimalFeetToInchUnit(double value)
            {
            // Rounds feet × 12 to whole inches in decimal arithmetic, and decimal Math.Round sends
            // halves to even: 0.125 ft (1.5 in) gives 2, and 0.375 ft (4.5 in) gives 4. NaN,
            // infinity or values beyond the decimal range throw OverflowException in the cast.
            return (double)Math.Round((decimal)value * 12.0m);
            }
        public double DecimalMeterToInchUnit(double value)
            {
            // Divides by 0.0254 metres per inch and rounds the same way, so 1 m (39.37 in) gives
            // 39.
            return (double)Math.Round((decimal)value / 0.0254m);
            }

        /// <summary>
        /// Fills this object from the block reference idBlk and returns whether a non-zero point
        /// number was obtained. BuildingControlPoint blocks become control points, with type and
        /// system NONE, unless LPOnly rejects them.
        /// </summary>
        public bool CreateLocationPointFromBlk(ObjectId idBlk, Document doc, bool LPOnly)
            {
            using (Transaction trx = doc.Database.TransactionManager.StartTransaction())
                {
                try
                    {
                    // The cast throws if the id is not a block reference, and the catch below
                    // turns that into a false result.
                    BlockReference ent = (BlockReference)trx.GetObject(idBlk, OpenMode.ForRead);
                    // Exact, case-sensitive name match. With LPOnly the early return leaves the
                    // using block without Commit, so the transaction is disposed uncommitted.
                    if (string.Compare(ent.Name, @"BuildingControlPoint") == 0)
                        {
                        if (LPOnly)
                            {
                            return false;
                            }
                        this.Type = MepSystemType.NONE.ToString(); 
                        this.MepSys = MEPsystem.NONE; 
                        }
                    this.Location = ent.Position; 
                    // Starts at 0, so a block with neither a POINTNUMBER nor a GTP_POINTNUM
                    // attribute ends as a failed read in the final check.
                    this.PointNumber = 0.0; 
                    this.Layer = ent.Layer; 
                    this.Scale = ent.ScaleFactors; 
                    BlockId_ = idBlk; 

                    // Attributes are handled in collection order, and later ones overwrite earlier
                    // values; a GTP_LAYER attribute replaces the entity layer set above.
                    foreach (ObjectId VARIABLE in ent.AttributeCollection)
                        {
                        AttributeReference attRef = 
                            (AttributeReference)trx.GetObject(
                                VARIABLE, 
                                OpenMode.ForRead);
                        if (attRef.Tag.ToString() == "POINTNUMBER")
                            {
                            // Text like "P12" splits into "P" and "12". If the number part fails
                            // to parse, pointNumber_ keeps its 0 and the method returns false.
                            List<String> pointNumberList = ParsePointString(attRef.TextString);
                            this.PointPrefix = pointNumberList[0];

                            if (double.TryParse(pointNumberList[1], out double pn))
                                {
                                pointNumber_ = pn;
                                }

                            // Only the POINTNUMBER attribute's height is kept as TextHeight.
                            this.TextHeight = attRef.Height; 
                            }
                        else if (string.Compare(attRef.Tag, "SYSTEM") == 0 || string.Compare(attRef.Tag, "GTP_SYSTEM") == 0)
                            {
                            // SYSTEM and GTP_SYSTEM feed the same mapping. For a
                            // BuildingControlPoint this can replace the NONE type set above.
                            this.SetTypeFromAttribute(attRef); 
                            }
                        else if (string.Compare(attRef.Tag, "DESC") == 0 ||
                                 string.Compare(attRef.Tag, "DESCRIPTION") == 0 ||
                                 string.Compare(attRef.Tag, "GTP_DESCRIPTION") == 0)
                            {
                            this.PointDesc = attRef.TextString; 
                            }
                        else if (string.Compare(attRef.Tag, "GTP_LAYER") == 0)
                            {
                            this.Layer = attRef.TextString; 
                            }
                        else if (string.Compare(attRef.Tag, "GTP_POINTNUM") == 0)
                            {
                            // A GTP_POINTNUM attribute forces the number to -1, which the final
                            // check counts as success. If a POINTNUMBER attribute comes later in
                            // the collection, its value wins instead.
                            this.PointNumber = -1;
                            }
                        else if (string.Compare(attRef.Tag, "POINTROLE") == 0)
                            {
                            this.role = attRef.TextString; 
                            }
                        }
                    }
                catch (System.Exception)
                    {
                    // Any exception while reading aborts the transaction and reports false.
                    trx.Abort();
                    return false;
                    }
                trx.Commit();
                }

            // Only a zero number fails: "0", "P0", an unparseable number, or no number attribute
            // at all return false, while -1 returns true.
            return this.PointNumber == 0.0 ? false : true;
            }

        public static TypedValue[] GetBlkFilter()
            {
            // Accepts every block reference, without the layer, space and attribute conditions of
            // BlkFilter.
            return new TypedValue[] { new TypedValue(0, "INSERT") };
            }
        public static String GetSystemTypeDescFromMEPsystem(MEPsystem pt)
            {
            String pointTypeDesc = string.Empty;
            // ESLEEVE and CHASE, which SetTypeFromAttribute can assign, have no case here and fall
            // to "Generic Pt".
            switch (pt)
                {
                case MEPsystem.DUCT:
                    pointTypeDesc = "Duct Pt";
                    break;
                case MEPsystem.ELEC:
                    pointTypeDesc = "Electrical Pt";
                    break;
                case MEPsystem.PIPE:
                    pointTypeDesc = "Pipe Pt";
                    break;
                case MEPsystem.SLEEVE:
                    pointTypeDesc = "Sleeve Pt";
                    break;
                case MEPsystem.WALL:
                    pointTypeDesc = "Wall Pt";
                    break;
                case MEPsystem.HANGER:
                    pointTypeDesc = "Hanger Pt";
                    break;
                case MEPsystem.NONE:
                    pointTypeDesc = "Control Pt";
                    break;
                default:
                    pointTypeDesc = "Generic Pt";
                    break;
                }
            return pointTypeDesc;
            }
        public void SetTypeFromAttribute(AttributeReference attRef)
            {
            // Type always takes the raw attribute text, while MepSys changes only for the listed
            // values.
            this.Type = attRef.TextString; 
            String str = attRef.TextString;

            // Matching is exact and case-sensitive, so text such as "duct" or "HANGER" leaves
            // MepSys unchanged. TRAPEZE maps to DUCT.
            switch (str)
                {
                case "DUCT":
                    this.MepSys = MEPsystem.DUCT; 
                    break;
                case "PIPE":
                    this.MepSys = MEPsystem.PIPE; 
                    break;
                case "ELEC":
                    this.MepSys = MEPsystem.ELEC; 
                    break;
                case "WALL":
                    this.MepSys = MEPsystem.WALL; 
                    break;
                case "ESLEEVE":
                    this.MepSys = MEPsystem.ESLEEVE; 
                    break;
                case "TRAPEZE":
                    this.MepSys = MEPsystem.DUCT; 
                    break;
                case "SLEEVE":
                    this.MepSys = MEPsystem.SLEEVE; 
                    break;
                case "CHASE":
                    this.MepSys = MEPsystem.CHASE; 
                    break;
                }
            }
        public static List<String> ParsePointString(String pn)
            {
            // Index 0 holds the prefix and index 1 the number text. Both start empty, so ""
            // returns {"", ""}.
            List<String> retList = new List<String> { "", "" };
            double pn1 = 0.0;
            // Text that parses whole, such as "15.5", has no prefix. The number is rewritten in
            // the current culture, matching the current-culture TryParse in
            // CreateLocationPointFromBlk.
            if (double.TryParse(pn, out pn1))
                {
                retList[1] = pn1.ToString();
                }
            else
                {
                // Otherwise a suffix grows from the end until it stops parsing, and everything up
                // to that position is the prefix. For "P12", "2" and "12" parse but "P12" fails at
                // i = 0, giving prefix "P" and number "12".
                for (int i = pn.Length - 1; i >= 0; i--)
                    {
                    if (!(double.TryParse(pn.Substring(i, pn.Length - i), out pn1)))
                        {
                        retList[0] = pn.Substring(0, i + 1);
                        if (i < pn.Length)
                            {
                            // If nothing after the prefix parses, as with "AB", the empty suffix
                            // fails and pn1 is 0, so the number part is "0".
                            double.TryParse(pn.Substring(i + 1, pn.Length - i - 1), out pn1);
                            retList[1] = pn1.ToString();
                            }
                        break;
                        }
                    }
                }
            return retList;
            }
        /// <summary>
        /// Writes PointString into the number attributes of the block this point came from, inside
        /// its own transaction.
        /// </summary>
        public void UpdatePointNumber(Document doc)
            {
            using (Transaction trx = doc.Database.TransactionManager.StartTransaction())
                {
                try
                    {
                    // Relies on BlockId_ having been set by CreateLocationPointFromBlk.
                    BlockReference ent = 
                        (BlockReference)trx.GetObject(
                            BlockId_, 
                            OpenMode.ForRead); 
                    foreach (ObjectId VARIABLE in ent.AttributeCollection)
                        {
                            AttributeReference attRef = 
                            (AttributeReference)trx.GetObject(
                                VARIABLE, 
                                OpenMode.ForRead);
                        // Both number tags receive the same PointString, for example "P12".
                        if (attRef.Tag.ToString() == "POINTNUMBER" || attRef.Tag.ToString() == "GTP_POINTNUM")
                            {
                            ent.UpgradeOpen(); 
                            attRef.UpgradeOpen(); 
                            attRef.TextString = PointString; 
                            }
                        }
                    }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                    // Only AutoCAD runtime exceptions are caught here, and they discard all
                    // attribute edits. Other exception types propagate out of the using block.
                    trx.Abort();
                    return;
                    }
                trx.Commit();
                }
            }

        /// <summary>
        /// Collects ids of block definitions accepted by BlockRecordFilter. These are
        /// BlockTableRecord ids, not ids of inserted references.
        /// </summary>
        public ObjectIdCollection GetLocationPointBlocks(Document doc)
            {
            ObjectIdCollection idList = new ObjectIdCollection();
            using (Transaction trx = doc.Database.TransactionManager.StartTransaction())
                {
                try
                    {
                    //  open the block table in ForRead mode
                    BlockTable myBlkTbl = 
                        (BlockTable)trx.GetObject(
                            doc.Database.BlockTableId, 
                            OpenMode.ForRead);
                    foreach (ObjectId entId in myBlkTbl)
                        {
                        BlockTableRecord ent =
                        (BlockTableRecord)trx.GetObject(
                            entId,
                            OpenMode.ForRead);
                        if (BlockRecordFilter.IsMatch(ent))
                            {
                            idList.Add(entId);
                            }
                        }
                    }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                    // On an AutoCAD error it prints ErrorLP:1012 and returns the ids collected
                    // before the failure.
                    trx.Abort();
                    doc.Editor.WriteMessage("\nError locating LocationPoint block in current drawing\n" + "ErrorLP:1012");

                    return idList;
                    }
                }
            return idList;
            }


        public static SelectionSet GetBlocks(Document doc)
            {
            SelectionFilter filter = new SelectionFilter(GetBlkFilter());
            // Returns the Value of the selection result, filtered to block references only.
            return EntitySelector.Select(doc.Editor, filter).Value; 
            }


        /// <summary>
        /// Builds a duct hanger item by pulling size and gauge text out of the point description,
        /// according to the hanger kind.
        /// </summary>
        public JalreTec.DuctHangerItem GetDuctHangerItem()
            {
            JalreTec.DuctHangerItem item = new JalreTec.DuctHangerItem();
            // A point read from a block without a description attribute has none.
            string pointDesc_ = this.pointDesc_ ?? string.Empty;
            String DuctHangSize = "Hanger"; 
            String rodSize = "0";
            String straphSizeList = "0";
            String straphGaugeList = "0";
            int hangerIdx = -1;
            // Branches are tried in order. Trapeze, Rod and Wire test Type but Strap tests the
            // description, so a Rod type whose description mentions "Strap" becomes a Strap
            // Hanger.
            if (Regex.IsMatch(Type, @"Trapeze", RegexOptions.IgnoreCase))
                { 
                DuctHangSize = "Trapeze Hanger";
                // Sets rodSize only when the whole description is digit, dash or slash, digit,
                // such as "3/8" or "1-2".
                Match m = new Regex(@"^(\d)[-/](\d)$").Match(pointDesc_);
                if (m.Success)
                    {
                    rodSize = m.ToString();
                    }
                // A "Hanger " size overrides that. For `Trapeze Hanger 3/8"`, hangerIdx 8 gives a
                // start of 15, the last quote is at 18, and the 3 characters between are "3/8".
                hangerIdx = pointDesc_.IndexOf("Hanger ");
                if (hangerIdx != -1)
                    {
                    var endIdx = pointDesc_.LastIndexOf("\"");
                    if (endIdx == -1)
                        {
                        endIdx = pointDesc_.LastIndexOf("in");
                        }
                    if (endIdx > hangerIdx)
                        {
                        int lengthStartIdx = hangerIdx + "Hanger ".Length;
                        // This is the substring length: end index minus start index.
                        int lengthEndIdx = endIdx - lengthStartIdx;
                        rodSize = pointDesc_.Substring(lengthStartIdx, lengthEndIdx);
                        }
                    }
                }
            else if (Regex.IsMatch(pointDesc_, @"Strap", RegexOptions.IgnoreCase))
                {
                DuctHangSize = "Strap Hanger";
                hangerIdx = pointDesc_.IndexOf("Hanger ");
                int endIdx = -1;
                if (hangerIdx != -1)
                    {
                    endIdx = pointDesc_.LastIndexOf("\"");
                    if (endIdx == -1)
                        {
                        endIdx = pointDesc_.LastIndexOf("in");
                        }
                    if (endIdx > hangerIdx)
                        {
                        int lengthStartIdx = hangerIdx + "Hanger ".Length;
                        int lengthEndIdx = endIdx - lengthStartIdx;
                        straphSizeList = pointDesc_.Substring(lengthStartIdx, lengthEndIdx);
                        }
                    }
                // The gauge is the two characters starting three before "Ga". In `Strap Hanger 2"
                // 18 Ga`, "Ga" is at 19, so the gauge is "18", while the size is "2".
                int gaIdx = pointDesc_.IndexOf("Ga");
                if (gaIdx >= 3)
                    {
                    straphGaugeList = pointDesc_.Substring(gaIdx - 3, 2);
                    }
                }
            else if (Regex.IsMatch(Type, @"Rod", RegexOptions.IgnoreCase))
                {
                DuctHangSize = "Rod Hanger";
                hangerIdx = pointDesc_.IndexOf("Hanger ");
                if (hangerIdx != -1)
                    {
                    var endIdx = pointDesc_.LastIndexOf("\"");
                    if (endIdx == -1)
                        {
                        // Without a double quote the last "in" ends the size, so "Rod Hanger
                        // 1/2in" gives start 11, end 14 and "1/2".
                        endIdx = pointDesc_.LastIndexOf("in");
                        }
                    if (endIdx > hangerIdx)
                        {
                        int lengthStartIdx = hangerIdx + "Hanger ".Length;
                        int lengthEndIdx = endIdx - lengthStartIdx;
                        rodSize = pointDesc_.Substring(lengthStartIdx, lengthEndIdx);
                        }
                    }
                }
            else if (Regex.IsMatch(Type, @"Wire", RegexOptions.IgnoreCase))
                {
                DuctHangSize = "Wire Hanger";
                // Only the presence of "Hanger " matters here. Wire hangers take a gauge but keep
                // rod and strap sizes at "0".
                hangerIdx = pointDesc_.LastIndexOf("Hanger ");
                if (hangerIdx != -1)
                    {
                    int gaIdx = pointDesc_.IndexOf("Ga");
                    if (gaIdx >= 3)
                        {
                        straphGaugeList = pointDesc_.Substring(gaIdx - 3, 2);
                        }
                    }
                }

            // Size strings are parsed as architectural distances by AutoCAD's Converter, with "0"
            // when no size was found.
            item.RodSize = Converter.StringToDistance(rodSize, DistanceUnitFormat.Architectural); 

            item.StrapsSpaceList = Converter.StringToDistance(straphSizeList, DistanceUnitFormat.Architectural); 
            int gaugeList = 0;
            // Gauge text that is not an integer becomes 0.
            if (!int.TryParse(straphGaugeList, out gaugeList)) 
                {
                gaugeList = 0;
                }

            item.StrapsGaugeList = gaugeList; 
            item.I = 0.0;
            item.NoOfHanger = 1;
            item.Type = Type;
            // Description holds the hanger kind found above, not the point description.
            item.Description = DuctHangSize; 
            return item;
            }
        public JalreTec.DuctHangerItem GetGeneralHangerItem()
            {
            JalreTec.DuctHangerItem item = new JalreTec.DuctHangerItem();

            item.RodSize = 0.0;
            item.StrapsSpaceList = 0.0; 
            item.StrapsGaugeList = 0;
            item.I = 0.0;
            item.NoOfHanger = 1;
            item.Type = Type;
            // All sizes are zero, and Description is the MepSys enum name, such as "PIPE".
            item.Description = this.MepSys.ToString(); 
            return item;
            }
        #endregion

        #region Property Helpers
        public Point3d Location { get => location_; set => location_ = value; }
        public double PointNumber { get => pointNumber_; set => pointNumber_ = value; }
        public string Type { get => type_; set => type_ = value; }

        public double Easting
            {
            get => location_.X;
            // Point3d is immutable, so each coordinate setter builds a new point that keeps the
            // other two coordinates.
            set => location_ = new Point3d(value, location_.Y, location_.Z);
            }

        public double Northing
            {
            get => location_.Y;
            set => location_ = new Point3d(location_.X, value, location_.Z);
            }

        public double Elevation
            {
            get => location_.Z;
            set => location_ = new Point3d(location_.X, location_.Y, value);
            }

        /// <summary>
        /// Drawing units are treated as inches here, so an easting of 30 gives 2.5 feet.
        /// </summary>
        public double EastingToDecimalFeet => this.Easting / 12.0;
        public double NorthingToDecimalFeet => this.Northing / 12.0;
        public double ElevationToDecimalFeet => this.Elevation / 12.0;

        public double EastingToDecimalInch => this.Easting;
        public double NorthingToDecimalInch => this.Northing;
        public double ElevationToDecimalInch => this.Elevation;

        /// <summary>
        /// X, Y and elevation are all scaled by 0.001.
        /// </summary>
        public double EastingToDecimalMeters => this.Easting * 0.001;
        public double NorthingToDecimalMeters => this.Northing * 0.001;
        public double ElevationToMeters => this.Elevation * 0.001;
        #endregion

        #region Equality & Comparison
        /// <summary>
        /// Signs are reversed, so List.Sort puts larger values first; a null other makes this sort
        /// first.
        /// </summary>
        public int CompareTo(LocationPoint other)
            {
            if (other == null) { return -1; }
            switch (SortingBy)
                {
                case InsulationKind.elev:
                default:
                    // elev, and any unlisted value, order by Easting and then Northing, both
                    // descending. This at E 5 against other at E 10 returns 1, placing this after
                    // other, and a smaller other easting returns -1.
                    if (other.Easting > this.Easting) { return 1; }
                    else if (other.Easting == this.Easting)
                        {
                        var othery = other.Northing;
                        var thisy = this.Northing;
                        return othery.CompareTo(thisy);
                        }
                    break;
                case InsulationKind.pn:
                    // Numbers compare numerically only when neither point has a prefix, so 10
                    // sorts before 9. Otherwise PointString is compared as culture-sensitive text,
                    // descending, so "P9" sorts before "P10".
                    if (string.IsNullOrEmpty(this.PointPrefix))
                        {
                        if (string.IsNullOrEmpty(other.PointPrefix))
                            {
                            var thisy = this.PointNumber;
                            var othery = other.PointNumber;
                            return othery.CompareTo(thisy);
                            }
                        }

                    return string.Compare(other.PointString, this.PointString);
                case InsulationKind.layer:
                    // This option compares the Type string, not Layer, again descending.
                    return string.Compare(other.type_, type_);
                }
            return -1;
            }


        public bool Equals(LocationPoint other)
            { 
            if (other == null) { return false; }
            // Equality follows the same static SortingBy as CompareTo, so two points can be equal
            // under one setting and unequal under another.
            switch (SortingBy)
                {
                case InsulationKind.elev:
                    // Under elev, points are equal only when Easting and Northing both match
                    // exactly; Elevation is ignored.
                    if (other.Easting > this.Easting) { return false; }
                    else if (other.Easting == this.Easting) { return other.Northing == this.Northing; }
                    break;
                case InsulationKind.pn:
                default:
                    // pn and any unlisted value compare PointString text, so two points read from
                    // different blocks that both show "P12" are equal.
                    return other.PointString == this.PointString;
                case InsulationKind.layer:
                    return other.type_ == type_;
                }

            return false;
            }

        public MEPsystem MepSys { get => mepSys_; set => mepSys_ = value; }
        #endregion
        }
    }
