/*
 * Models a point marker that lives in Revit as an instance of the VALRELIO generic-model family,
 * and moves its data between that element and this object. CreateLocationPointFromBlk reads the
 * element's location (mapped through a link transform when the element sits in a linked document),
 * its level and phase, and its PointNumber, PointDescription, PointRole and PointType parameters,
 * and it records the element id in BlockId_. UpdatePointNumber, UpdatePointRole and
 * UpdatePointStringFromElement later use that id to write values back or read them again. Point
 * numbers are a text prefix plus a numeric part, split by ParsePointString and joined by
 * PointString. Other members convert coordinates between feet, survey feet, meters and inches,
 * build hanger records by parsing the type and description text, and order points through
 * CompareTo under the class-wide SortingBy setting; LocPtFilter limits interactive selection to
 * the same family.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using JalreTec;
using Support;
using static Support.RevitConstants;


using System.Text.RegularExpressions;


namespace DRADATOR.ModelRev
{
    public partial class LocationPointRev : IHangerPoint, System.IComparable<LocationPointRev>
    {
        /// <summary>
        /// Family name that GetBlocks matches and that BlkFilter and GetBlkFilter return;
        /// LocPtFilter compares against its own "VALRELIO" literal, so renaming the family means
        /// changing both places.
        /// </summary>
        const string kBlockName_ = "VALRELIO";

        /// <summary>
        /// Stored as a double and formatted with G15 in PointString, so values such as 12.5 keep
        /// their fraction when written back to the element.
        /// </summary>
        internal double pointNumber_;
        /// <summary>
        /// Stays null under the parameterless constructor until Location is assigned; Easting,
        /// Northing, Elevation and every derived coordinate property dereference it.
        /// </summary>
        internal Autodesk.Revit.DB.XYZ location_;
        private string type_;
        /// <summary>
        /// Backs MepSys and SystemDesc; set from the element name in CreateLocationPointFromBlk and
        /// from exact keywords in SetTypeFromAttribute.
        /// </summary>
        public MepSystem mepSys_;
        /// <summary>
        /// Every constructor resets this to Round.
        /// </summary>
        public Support.Phase Shape;
        public Rank Pattern = Rank.Feet;
        public XYZ direction;
        public double Width;
        public double Height;
        public double Diameter;
        public int btype;
        public double cElev;
        private string pointPrefix_;
        private string pointDesc_;
        private string familyType_;
        private string layer_;
        /// <summary>
        /// Left at 0 by the parameterless constructor, 1.0 or the given factor by the others, and
        /// forced to 1 by CreateLocationPointFromBlk.
        /// </summary>
        private double scale_;
        private double textHeight_;
        /// <summary>
        /// Empty until a PointRole parameter is read, and written back to the element by
        /// UpdatePointRole.
        /// </summary>
        private string role = "";
        private string elements = "";
        
        
        
        /// <summary>
        /// Set only by CreateLocationPointFromBlk; the instance methods that write to or read from
        /// the element look it up through this id, so they have nothing to act on before it is set.
        /// </summary>
        public ElementId BlockId_; // Stores the elementId of the instantiated block
        
        
        /// <summary>
        /// Unlike the other constructors, this one leaves Level, Phase and Type null and scale_ at
        /// 0, so callers must fill them before reading them.
        /// </summary>
        public LocationPointRev() //default constructor
        {
            pointPrefix_ = "";
            layer_ = "0";
            pointNumber_ = 1;
            textHeight_ = 1;
            Shape = Support.Phase.Round;
            pointDesc_ = "";
            familyType_ = "";
        }


        /// <summary>
        /// Level and Phase start as empty strings here, so string checks on them are safe without a
        /// null test; Type is still null.
        /// </summary>
        public LocationPointRev(XYZ pt) //constructor
        {
            pointPrefix_ = "";
            layer_ = "0";
            location_ = pt;
            pointNumber_ = 1;
            scale_ = 1.0;
            textHeight_ = 1.0;
            Shape = Support.Phase.Round;
            Phase = "";
            Level = "";
            pointDesc_ = "";
            familyType_ = "";
        }

        /// <summary>
        /// pType becomes Type, which GetDuctHangerItem and CompareTo under Level2.Type rely on.
        /// </summary>
        public LocationPointRev(XYZ ptLocation, string pType, double scaleFactor) //constructor
        {
            pointPrefix_ = "";
            layer_ = "0";
            location_ = ptLocation;
            pointNumber_ = 1;
            type_ = pType;
            scale_ = scaleFactor;
            textHeight_ = 1.0;
            Shape = Support.Phase.Round;
            Phase = "";
            Level = "";
            pointDesc_ = "";
            familyType_ = "";
        }

        /// <summary>
        /// Same as the three-argument constructor, except that Desc seeds the description that
        /// GetDuctHangerItem parses.
        /// </summary>
        public LocationPointRev(XYZ ptLocation, string pType, double scaleFactor, string Desc) //constructor
        {
            pointPrefix_ = "";
            layer_ = "0";
            location_ = ptLocation;
            pointNumber_ = 1;
            type_ = pType;
            scale_ = scaleFactor;
            textHeight_ = 1.0;
            Shape = Support.Phase.Round;
            pointDesc_ = Desc;
            Phase = "";
            Level = "";
            familyType_ = "";
        }

        public string Level { get; set; }
        public string Phase { get; set; }
        /// <summary>
        /// Recomputed from mepSys_ on every read, so it follows any later change to MepSys.
        /// </summary>
        public string SystemDesc { get { return GetDescriptionMEPSystemType(mepSys_); } }
        /// <summary>
        /// Joins prefix and number using the current culture, so prefix "HP" with number 12 gives
        /// "HP12", and 12.5 under a comma-decimal culture gives "12,5"; ParsePointString parses
        /// with the same culture and can split it back.
        /// </summary>
        public string PointString
        {
            get
            {
                // An empty prefix yields just the number, for example "7".
                if (pointPrefix_.IsNotEmpty())
                {
                    return pointPrefix_ + pointNumber_.ToString("G15", CultureInfo.CurrentCulture);
                }
                else
                {
                    return pointNumber_.ToString("G15", CultureInfo.CurrentCulture);
                }
            }
        }

        public string PointPrefix
        {
            get { return pointPrefix_; }
            set { pointPrefix_ = value; }
        }
        public string PointDesc
        {
            get { return pointDesc_; }
            set { pointDesc_ = value; }
        }
        public string FamilyType
        {
            get { return familyType_; }
            set { familyType_ = value; }
        }
        public string Layer
        {
            get { return layer_; }
            set { layer_ = value; }
        }
        public double Scale
        {
            get { return scale_; }
            set { scale_ = value; }
        }
        public double TextHeight
        {
            get { return textHeight_; }
            set { textHeight_ = value; }
        }
        public string BlkFilter
        {
            get { return kBlockName_; }
        }

        //a series of helper, conversion routines
        public static double ConvertFeetToMeters(double value)
        {
            // Each helper works in decimal so the base-10 factor is applied without binary
            // rounding before the result is cast back; 10 ft becomes exactly 3.048 m before the
            // cast.
            return (double)((decimal)value * 0.3048m);
        }
        public static double ConvertFeetToInches(double value)
        {
            return (double)((decimal)value * 12.0m);
        }
        public static double ConvertInchesToFeet(double value)
        {
            return (double)((decimal)value / 12.0m);
        }
        public static double ConvertInchesToMeters(double value)
        {
            return (double)((decimal)value * 0.0254m);
        }
        public static double ConvertMetersToFeet(double value)
        {
            // This factor is 1 / 0.3048, so a round trip through ConvertFeetToMeters and back
            // returns the original value to within double precision.
            return (double)((decimal)value * 3.2808398950131235m);
        }
        public static double ConvertMetersToInches(double value)
        {
            return (double)((decimal)value / 0.0254m);
        }
        public static double ConvertSurveyFeetToFeet(double value)
        {
            // Ratio between the US survey foot and the international foot; ConvertFeetToSurveyFeet
            // uses its reciprocal.
            return (double)((decimal)value * 1.000002m);
        }
        public static double ConvertFeetToSurveyFeet(double value)
        {
            return (double)((decimal)value * 0.999998000004m);
        }

        /// <summary>
        /// Static, so one setting governs CompareTo for every instance, and changing it affects all
        /// later sorts program-wide.
        /// </summary>
        private static Level2 sortingBy = Level2.PointNumber;

        /// <summary>
        /// FromUOM and ToUOM are UnitsOfMeasurement values cast to int. Conversion goes through
        /// UnitMath rather than this class's own helpers. A pair with no case, such as Inches to
        /// Meters or an unknown code, reaches the final return and gives back the input point
        /// unchanged, so the result alone does not show whether a conversion happened. Example:
        /// Feet to Meters turns (10, 20, 0) into (3.048, 6.096, 0).
        /// </summary>
        public static XYZ ConvertPointUOM(XYZ point, int FromUOM, int ToUOM)
        {
            switch (FromUOM)
            {
                case (int)UnitsOfMeasurement.Feet:
                    switch (ToUOM)
                    {
                        case (int)UnitsOfMeasurement.Feet:
                            return point;
                        case (int)UnitsOfMeasurement.USSurveyFeet:
                            return new XYZ(UnitMath.ConvertFeetToSurveyFeet(point.X), UnitMath.ConvertFeetToSurveyFeet(point.Y), UnitMath.ConvertFeetToSurveyFeet(point.Z));
                        case (int)UnitsOfMeasurement.Meters:
                            return new XYZ(UnitMath.ConvertFeetToMeters(point.X), UnitMath.ConvertFeetToMeters(point.Y), UnitMath.ConvertFeetToMeters(point.Z));
                        case (int)UnitsOfMeasurement.Inches:
                            return new XYZ(UnitMath.ConvertFeetToInches(point.X), UnitMath.ConvertFeetToInches(point.Y), UnitMath.ConvertFeetToInches(point.Z));
                    }
                    break;
                case (int)UnitsOfMeasurement.USSurveyFeet:
                    switch (ToUOM)
                    {
                        case (int)UnitsOfMeasurement.Feet:
                            return new XYZ(UnitMath.ConvertSurveyFeetToFeet(point.X), UnitMath.ConvertSurveyFeetToFeet(point.Y), UnitMath.ConvertSurveyFeetToFeet(point.Z));
                        case (int)UnitsOfMeasurement.USSurveyFeet:
                            return point;
                        case (int)UnitsOfMeasurement.Meters:
                            return new XYZ(UnitMath.ConvertSurveyFeetToMeters(point.X), UnitMath.ConvertSurveyFeetToMeters(point.Y), UnitMath.ConvertSurveyFeetToMeters(point.Z));
                    }
                    break;
                case (int)UnitsOfMeasurement.Meters:
                    switch (ToUOM)
                    {
                        case (int)UnitsOfMeasurement.Feet:
                            return new XYZ(UnitMath.ConvertMetersToFeet(point.X), UnitMath.ConvertMetersToFeet(point.Y), UnitMath.ConvertMetersToFeet(point.Z));
                        case (int)UnitsOfMeasurement.USSurveyFeet:
                            return new XYZ(UnitMath.ConvertMetersToSurveyFeet(point.X), UnitMath.ConvertMetersToSurveyFeet(point.Y), UnitMath.ConvertMetersToSurveyFeet(point.Z));
                        case (int)UnitsOfMeasurement.Meters:
                            return point;
                    }
                    break;
                case (int)UnitsOfMeasurement.Inches:
                    switch (ToUOM)
                    {
                        case (int)UnitsOfMeasurement.Feet:
                            return new XYZ(UnitMath.ConvertInchesToFeet(point.X), UnitMath.ConvertInchesToFeet(point.Y), UnitMath.ConvertInchesToFeet(point.Z));
                    }
                    break;
            }
            return point;
        }
        /// <summary>
        /// Fills this point from a placed family instance. It returns false for "control pt"
        /// instances when LpOnly is set. Otherwise it returns true only when the element has a
        /// location.
        /// </summary>
        public bool CreateLocationPointFromBlk(Autodesk.Revit.DB.Element e, Autodesk.Revit.DB.Document doc, bool LpOnly)
        {
            // The name test is case-insensitive, so "Control Pt" is skipped as well.
            if (LpOnly)
                if (e.Name.ToLower() == "control pt")
                    return false;
            PointDesc = e.Name;
            Autodesk.Revit.DB.XYZ elelocation = GetRevitElementLocation(e.Location);
            // An element from a linked model reports coordinates in that model's space; the first
            // link transform whose name starts with the linked document title plus " : " maps the
            // point into the host document. If no name matches, the point stays in link
            // coordinates.
            if (!e.Document.Equals(doc))
            {
                foreach (RevitConstants.PlacedTransform link in GetLinkedTransforms(doc))
                    if (link.Name.StartsWith(e.Document.Title + " : "))
                    {
                        elelocation = link.Transform.OfPoint(elelocation);
                        break;
                    }
            }

            // An element without a location gets elevation -999999, the "not found" sentinel
            // checked on return.
            this.Location = elelocation ?? new XYZ(0, 0, -999999);
            // Prefix and scale are reset before the parameter loop, so a PointNumber parameter
            // read below can supply the prefix.
            PointPrefix = "";
            this.scale_ = 1.0;
            BlockId_ = e.Id;
            // Type and MepSys start from the element name; a non-empty PointType parameter later
            // overrides Type but not MepSys.
            Type = e.Name;
            MepSys = MepSystemFromString(e.Name);
            // An id that prints as "-1" is Revit's invalid id, so Level and Phase keep their
            // earlier values when the element has no level or created phase.
            if (e.LevelId != null)
            {
                if (e.LevelId.ToString() != "-1")
                    Level = e.Document.GetElement(e.LevelId).Name;
            }
            if (e.CreatedPhaseId != null)
            {
                if (e.CreatedPhaseId.ToString() != "-1")
                    Phase = e.Document.GetElement(e.CreatedPhaseId).Name;
            }
            // Parameter names are matched case-insensitively. When a name appears more than once,
            // the last match read wins.
            foreach (Parameter p in e.Parameters)
            {
                string ps = p.Definition.Name;
                if (ps.ToLower() == "pointnumber")
                {
                    // For "HP12" this yields prefix "HP" and number 12. If the numeric part fails
                    // to parse, pointNumber_ keeps its previous value.
                    List<string> ptlist = ParsePointString(GetParameterString(p));
                    this.PointPrefix = ptlist[0];
                    double db = 0;
                    if (Double.TryParse(ptlist[1], out db))
                        pointNumber_ = db;
                    this.Scale = 1;
                }
                else if (ps.ToLower() == "pointdescription")
                {
                    this.PointDesc = GetParameterString(p);
                    // The backing field is passed by ref, so GetPointDescription works on the
                    // description just read rather than on the element name.
                    GetPointDescription(e, ref pointDesc_);
                }
                else if (ps.ToLower() == "pointrole")
                {
                    role = GetParameterString(p);

                }
                else if (ps.ToLower() == "pointtype")
                {
                    string temp_type = GetParameterString(p);
                    // An empty PointType keeps the Type taken from the element name.
                    if (temp_type.IsNotEmpty())
                        type_ = temp_type;
                }
            }
            // The result is false both for an element with no location and for one that really
            // sits at elevation -999999.
            return (Elevation != -999999);
        }
        public static string GetBlkFilter()
        {
            return kBlockName_;
        }
        /// <summary>
        /// The attribute is matched by length, then first letter, then exact case-sensitive text.
        /// Null, lower-case or unknown strings leave Type and MepSys as they were. TRAPEZE is the
        /// one keyword whose MepSys differs from its own name: it maps to DUCT.
        /// </summary>
        public void SetTypeFromAttribute(string attRef)
        {

            if (attRef is not null)
                switch (attRef.Length)
                {
                    case 4:
                        switch (attRef[0])
                        {
                            case 'D':
                                if (attRef == "DUCT")
                                {
                                    Type = PenetrationKind.DUCT.ToString();
                                    MepSys = MepSystem.DUCT;
                                }
                                break;
                            case 'P':
                                if (attRef == "PIPE")
                                {
                                    Type = PenetrationKind.PIPE.ToString();
                                    MepSys = MepSystem.PIPE;
                                }
                                break;
                            case 'E':
                                if (attRef == "ELEC")
                                {
                                    Type = PenetrationKind.ELEC.ToString();
                                    MepSys = MepSystem.ELEC;
                                }
                                break;
                            case 'W':
                                if (attRef == "WALL")
                                {
                                    Type = PenetrationKind.WALL.ToString();
                                    MepSys = MepSystem.WALL;
                                }
                                break;
                        }
                        break;
                    case 7:
                        switch (attRef[0])
                        {
                            case 'E':
                                if (attRef == "ESLEEVE")
                                {
                                    Type = PenetrationKind.ESLEEVE.ToString();
                                    MepSys = MepSystem.ESLEEVE;
                                }
                                break;
                            case 'T':
                                if (attRef == "TRAPEZE")
                                {
                                    Type = PenetrationKind.TRAPEZE.ToString();
                                    MepSys = MepSystem.DUCT;
                                }
                                break;
                        }
                        break;
                    case 6:
                        if (attRef == "SLEEVE")
                        {
                            Type = PenetrationKind.SLEEVE.ToString();
                            MepSys = MepSystem.SLEEVE;
                        }
                        break;
                    case 5:
                        if (attRef == "CHASE")
                        {
                            Type = PenetrationKind.CHASE.ToString();
                            MepSys = MepSystem.CHASE;
                        }
                        break;
                }
        }

        /// <summary>
        /// Writes PointString to the element stored in BlockId_. Any exception, including one from
        /// a missing element or id, is swallowed, so the caller gets no sign that the write failed.
        /// </summary>
        public void UpdatePointNumber(Document doc)
        {
            try
            {
                UpdatePointNumber(doc.GetElement(BlockId_), PointString);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Inverse of UpdatePointNumber: it re-reads PointNumber from the element. If the element
        /// or parameter is missing, the prefix is cleared to "" and the number is left unchanged,
        /// because "" fails the numeric parse.
        /// </summary>
        public void UpdatePointStringFromElement(Document doc)
        {
            if (BlockId_ != null)
            {
                var ptlist = GetPointStringFromElement(doc.GetElement(BlockId_));
                this.PointPrefix = ptlist[0];
                double db = 0;
                if (Double.TryParse(ptlist[1], out db))
                    pointNumber_ = db;
            }
        }
        /// <summary>
        /// Always returns at least two entries, [prefix, number text], which default to empty
        /// strings when the element or its PointNumber parameter is absent.
        /// </summary>
        public static List<string> GetPointStringFromElement(Element e)
        {
            List<string> ptlist = new List<string> { "", "" };
            if (e != null)
            {
                Autodesk.Revit.DB.Parameter p = GetParameter("PointNumber", e);
                if (p != null)
                    ptlist = ParsePointString(GetParameterString(p));
            }
            return ptlist;
        }

        /// <summary>
        /// Splits a point string into [prefix, number]. Callers read only indexes 0 and 1, and
        /// because Insert is used the list can grow past two entries. A wholly numeric string such
        /// as "12" gives ["", "12"], and "" gives ["", ""]. pn must not be null, because the loop
        /// reads pn.Length.
        /// </summary>
        public static List<string> ParsePointString(string pn)
        {
            List<string> ptlist = new List<string> { "", "" };
            double db = 0;
            if (Double.TryParse(pn, out db))
                ptlist.Insert(1, db.ToString());
            else
                for (int i = (pn.Length - 1); i >= 0; i--)
                {
                    if (!Double.TryParse(pn.Substring(i, pn.Length - i), out db))
                    {
                        ptlist.Insert(0, pn.Substring(0, (i + 1)));
                        if (i >= pn.Length)
                            break;
                        else
                        {
                            bool bl = Double.TryParse(pn.Substring((i + 1), (pn.Length - i - 1)), out db);
                            ptlist.Insert(1, db.ToString());
                            break;
                        }
                    }
                }

            return ptlist;
        }

        /// <summary>
        /// Writes the point string to the element's PointNumber parameter. When the element is
        /// nested in another family and carries a LinkedParam value, the write goes to the
        /// parameter of that name on the outermost host instance instead. If the host lacks that
        /// parameter, the nested element's own PointNumber is written. Elements without PointNumber
        /// are left untouched.
        /// </summary>
        public static void UpdatePointNumber(Element e, string PointString)
        {
            Parameter p = GetParameter("PointNumber", e);
            if (p != null)
            {
                var x = GetParameterString(p);

                if (e is FamilyInstance fi)
                {
                    Element parent = fi.SuperComponent;
                    if (parent != null)
                    {
                        string strLink = GetParameterString(GetParameter("LinkedParam", e));

                        if (strLink.IsNotEmpty())
                        {
                            // if the instance is embedded we need to send the linkedparam back to original host family
                            while (parent is FamilyInstance other && (((FamilyInstance)parent).SuperComponent != null))
                            {
                                parent = ((FamilyInstance)parent).SuperComponent;
                            }

                            Parameter higherP = GetParameter(strLink, parent);
                            if (higherP != null)
                            {
                                p = higherP;
                            }

                        }
                    }
                }
                bool b = SetParameter(p, PointString);
            }
        }
        /// <summary>
        /// Same swallow-all pattern as UpdatePointNumber(Document), applied to Role.
        /// </summary>
        public void UpdatePointRole(Document doc)
        {
            try
            {
                UpdatePointRole(doc.GetElement(BlockId_), Role);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirrors UpdatePointNumber's host redirection. LinkedParam names the host's number
        /// parameter, so its "PointNumber" text is replaced with "PointRole" to find the matching
        /// role parameter; for example, "PointNumber2" becomes "PointRole2".
        /// </summary>
        public static void UpdatePointRole(Element e, string PointRole)
        {
            Parameter p = GetParameter("PointRole", e);
            if (p != null)
            {
                var x = GetParameterString(p);
                if (e is FamilyInstance fi)
                {
                    Element parent = fi.SuperComponent;
                    if (parent != null)
                    {
                        string strLink = GetParameterString(GetParameter("LinkedParam", e));

                        if (strLink.IsNotEmpty())
                        {
                            strLink = strLink.Replace("PointNumber", "PointRole");

                            // if the instance is embedded we need to send the linkedparam back to original host family
                            while (parent is FamilyInstance other && (((FamilyInstance)parent).SuperComponent != null))
                            {
                                parent = ((FamilyInstance)parent).SuperComponent;
                            }

                            Parameter higherP = GetParameter(strLink, parent);
                            if (higherP != null)
                            {
                                p = higherP;
                            }
                        }
                    }
                }
                SetParameter(p, PointRole);
            }
        }

        /// <summary>
        /// Collects generic-model instances of the VALRELIO family. When NoCP is set, instances named
        /// "control pt" (any case) are left out. By default only the current view is searched.
        /// </summary>
        public static List<Element> GetBlocks(Document doc, bool NoCP, bool CurViewOnly = true)
        {
            // Return a list of all block instances that have a family name of "VALRELIO"
            List<Element> elements = new List<Element>();
            // With no family found, the result is an empty list rather than null.
            Family f = GetRevitFamily(doc);
            if (f is not null)
            {
                foreach (Element e in GetElementsByFamily(doc, BuiltInCategory.OST_GenericModel, f.Id, CurViewOnly))
                {
                    // The family name is checked again on each result, after the family-id search;
                    // without NoCP, "control pt" instances are included.
                    if ((e.Document.GetElement(e.GetTypeId()) as FamilySymbol).Family.Name == kBlockName_)
                        if (NoCP ? e.Name.ToLower() != "control pt" : true)
                            elements.Add(e);
                }
            }
            return elements;
        }
        /// <summary>
        /// Picks a hanger kind from the first test that matches, in order. Trapeze, Rod and Wire
        /// are tested against Type, but Strap is tested against the description, so a Type
        /// containing "Trapeze" wins even when the description mentions a strap. Text fields that
        /// are not found stay "0" and yield 0.
        /// </summary>
        public DuctHangerItem GetDuctHangerItem()
        {
            DuctHangerItem item = new DuctHangerItem();

            string hangerType = "Hanger";
            string length = "0";
            string distanceNeeded = "0";
            string gaugeNeeded = "0";
            int posHangerValue = -1;

            if (Regex.IsMatch(Type, "Trapeze", RegexOptions.IgnoreCase))
            {
                hangerType = "Trapeze Hanger";
                // Only a description that is wholly one digit, '-' or '/', and one digit, such as
                // "1-2", matches here; a later "Hanger " match overwrites it.
                Match matchVal = Regex.Match(pointDesc_, @"^(\d)[-/](\d)$");
                if (matchVal.Success)
                    length = matchVal.Value;

                //match "Hanger " followed by any number and a "
                posHangerValue = pointDesc_.IndexOf("Hanger ");
                if (posHangerValue != -1)
                {
                    // The text between "Hanger " and the last double quote is the size: for
                    // "Hanger 24\"" lengthStart is the index after the space, and "24" is what
                    // reaches ToInt.
                    int endMarker = pointDesc_.LastIndexOf(@"""");
                    if (endMarker > posHangerValue)
                    {
                        int lengthStart = posHangerValue + ("Hanger ".Length);
                        int lengthLength = endMarker - lengthStart;
                        length = pointDesc_.Substring(lengthStart, lengthLength);
                    }
                }               
            }
            else if (Regex.IsMatch(pointDesc_, "Strap", RegexOptions.IgnoreCase))
            {                
                hangerType = "Strap Hanger";
                posHangerValue = pointDesc_.IndexOf("Hanger ");
                int endMarker = -1;

                if (posHangerValue != -1)
                {
                    //match "Hanger " followed by any number and a "
                    endMarker = pointDesc_.LastIndexOf(@"""");
                    if (endMarker > posHangerValue)
                    {
                        int lengthStart = posHangerValue + ("Hanger ".Length);
                        int lengthLength = endMarker - lengthStart;
                        distanceNeeded = pointDesc_.Substring(lengthStart, lengthLength);
                    }
                }

                //now match a gauge
                int gaMarker = pointDesc_.IndexOf("Ga");
                if (gaMarker >= 3)
                {
                    gaugeNeeded = pointDesc_.Substring(gaMarker - 3, 2);
                }


            }
            else if (Regex.IsMatch(Type, "Rod", RegexOptions.IgnoreCase))
            {
                hangerType = "Rod Hanger";

                posHangerValue = pointDesc_.IndexOf("Hanger ");
                if (posHangerValue != -1)
                {
                    //match "Hanger " followed by any number and a "
                    int endMarker = pointDesc_.LastIndexOf(@"""");
                    if (endMarker > posHangerValue)
                    {
                        int lengthStart = posHangerValue + ("Hanger ".Length);
                        int lengthLength = endMarker - lengthStart;
                        length = pointDesc_.Substring(lengthStart, lengthLength);
                    }
                }
            }
            else if (Regex.IsMatch(Type, "Wire", RegexOptions.IgnoreCase))
            {
                hangerType = "Wire Hanger";

                // Here "Hanger " is only a presence test; no length is read for wire hangers, only
                // the gauge.
                posHangerValue = pointDesc_.LastIndexOf("Hanger ");
                if (posHangerValue != -1)
                {                    
                    //match a gauge
                    int gaMarker = pointDesc_.IndexOf("Ga");
                    if (gaMarker >= 3)
                    {
                        gaugeNeeded = pointDesc_.Substring(gaMarker - 3, 2);
                    }
                }
            }


            // ProgQuantity and CeilingHeight get fixed defaults of 0 and 1 for every kind.
            item.DistanceNeeded = distanceNeeded.ToInt();
            item.LengthNeeded = length.ToInt();
            int new_gn = 0;
            if (!Int32.TryParse(gaugeNeeded, out new_gn))
                new_gn = 0;
            item.GaugeNeeded = new_gn;
            item.ProgQuantity = 0;
            item.CeilingHeight = 1;
            item.HangerDescription = Type;

            item.ItemType = hangerType;
            return item;
        }
        /// <summary>
        /// Placeholder record for non-hanger points: every quantity is zero and the kind comes from
        /// the MepSys name, for example "PIPE".
        /// </summary>
        public DuctHangerItem GetGeneralHangerItem()
        {
            DuctHangerItem dh = new DuctHangerItem();
            dh.DistanceNeeded = 0;
            dh.LengthNeeded = 0;
            dh.GaugeNeeded = 0;
            dh.ProgQuantity = 0;
            dh.CeilingHeight = 1;
            dh.HangerDescription = Type;

            dh.ItemType = MepSys.ToString();
            return dh;
        }


        // properties and backing fields
        public XYZ Location //point XYZ location
        {
            get { return this.location_; }
            set { this.location_ = value; }
        }
        public double PointNumber //numerical value assigned to point
        {
            get { return this.pointNumber_; }
            set { this.pointNumber_ = value; }
        }
        public string Type //type of point element
        {
            get { return this.type_; }
            set { this.type_ = value; }
        }
        /// <summary>
        /// XYZ in the Revit API is immutable, so each setter builds a new point that keeps the
        /// other two coordinates.
        /// </summary>
        public double Easting //Easting coordinate value
        {
            get { return this.location_.X; }
            set { this.location_ = new XYZ(value, (this.location_.Y), (this.location_.Z)); }
        }
        public double Northing //Northing coordinate value
        {
            get { return this.location_.Y; }
            set { this.location_ = new XYZ((this.location_.X), value, (this.location_.Z)); }
        }
        public double Elevation //Elevation coordinate value
        {
            get { return this.location_.Z; }
            set { this.location_ = new XYZ((this.location_.X), (this.location_.Y), value); }
        }

        public MepSystem MepSys
        {
            get { return mepSys_; }
            set { mepSys_ = value; }
        }
        /// <summary>
        /// Returns the stored coordinate unchanged. It is in feet only when Location holds Revit
        /// internal units, as set by CreateLocationPointFromBlk. The inch, survey-foot and meter
        /// properties below all build on these three.
        /// </summary>
        public double EastingToDecimalFeet
        {
            get
            {
                return this.Easting;
            }
        }
        public double NorthingToDecimalFeet
        {
            get
            {
                return this.Northing;
            }
        }
        public double ElevationToDecimalFeet
        {
            get
            {
                return this.Elevation;
            }
        }
        public double EastingToDecimalInch
        {
            get
            {
                return this.EastingToDecimalFeet * 12;
            }
        }
        public double NorthingToDecimalInch
        {
            get
            {
                return this.NorthingToDecimalFeet * 12;
            }
        }
        public double ElevationToDecimalInch
        {
            get
            {
                return this.ElevationToDecimalFeet * 12;
            }
        }
        /// <summary>
        /// Uses double arithmetic rather than the decimal path of ConvertFeetToSurveyFeet, so 1000
        /// ft gives about 999.998000004 with ordinary floating-point rounding.
        /// </summary>
        public double EastingToSurveyFeet
        {
            get { return this.EastingToDecimalFeet * 0.999998000004; }
        }
        public double NorthingToSurveyFeet
        {
            get { return this.NorthingToDecimalFeet * 0.999998000004; }
        }
        public double ElevationToSurveyFeet
        {
            get { return this.ElevationToDecimalFeet * 0.999998000004; }
        }
        public double EastingToDecimalMeters
        {
            get
            {
                return UnitMath.ConvertFeetToMeters(this.EastingToDecimalFeet);
            }
        }
        public double NorthingToDecimalMeters
        {
            get
            {
                return UnitMath.ConvertFeetToMeters(this.NorthingToDecimalFeet);
            }
        }
        public double ElevationToMeters
        {
            get
            {
                return UnitMath.ConvertFeetToMeters(this.ElevationToDecimalFeet);
            }
        }

        public static Level2 SortingBy // which property, PointNumber, Type, otherwise Easting then Northing; default is PointNumber
        {
            get { return sortingBy; }
            set { sortingBy = value; }
        }
        public string Role { get { return role; } set { role = value; } }
        public string Elements { get { return elements; } set { elements = value; } }
        
        /// <summary>
        /// Every branch compares other against this, so sorting is descending: point numbers 1, 2,
        /// 3 sort as 3, 2, 1, and types run in reverse order.
        /// </summary>
        public int CompareTo(LocationPointRev other)
        {
            if (other == null)
                throw new ArgumentException("Not a valid LocationPoint object.");

            switch (SortingBy)
            {
                case Level2.PointNumber:
                    // Null Type values are not guarded in the Type branch; other.type_ must be
                    // non-null when sorting by Type.
                    return other.pointNumber_.CompareTo(pointNumber_);
                case Level2.Type:
                    return other.type_.CompareTo(type_);
                default:
                    // Any other setting sorts by Easting descending and breaks ties by Northing
                    // descending. Equal Easting and Northing give 0, and a smaller other Easting
                    // falls through to -1.
                    if (other.Easting > this.EastingToDecimalFeet)
                        return 1;
                    else if (other.Easting == this.EastingToDecimalFeet)
                    {
                        double db = other.Northing;
                        return db.CompareTo(this.NorthingToDecimalFeet);
                    }
                    break;
            }
            return -1;
        }
    }

    /// <summary>
    /// Selection accepts only VALRELIO generic-model instances not named "control pt". References are
    /// not restricted.
    /// </summary>
    internal sealed class LocPtFilter : ISelectionFilter
    {
        public LocPtFilter()
        {
        }
        /// <summary>
        /// The lookup of the element's type may not give a FamilySymbol, for example for elements
        /// without a family type; the as-cast then yields null and the element is rejected.
        /// </summary>
        public bool AllowElement(Element e)
        {
            FamilySymbol feSymbol = e.Document.GetElement(e.GetTypeId()) as FamilySymbol;

            if (e.Category != null)
            {
                // The category is compared by its numeric id value against the generic-model
                // built-in category, so elements with no category are refused by the enclosing
                // null check.
                if (e.Category.Id.Value == (long)BuiltInCategory.OST_GenericModel)
                {
                    if (feSymbol != null && feSymbol.Family.Name == "VALRELIO")
                    {
                        // Lower-casing makes the exclusion match GetBlocks with NoCP, so "Control
                        // Pt" is refused as well.
                        return e.Name.ToLower() != "control pt";
                    }
                }
            }
            return false;
        }
        public bool AllowReference(Reference r, XYZ p) { return true; }
    }
}
