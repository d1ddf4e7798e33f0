/*
 * Builds a control-point record from a Revit family instance and writes edited values back onto
 * that element. CreateBuildingControlPointFromBlk fills the object from the element's type name,
 * placement point, level, created phase and its PointNumber, PointDescription, PointRole and
 * PointType parameters. The Update methods later find the same element again through BlockId_ and
 * push PointString, PointDesc, Role and Type back into its parameters. Coordinates live in a
 * single XYZ: Northing, Easting and Elevation read its Y, X and Z, and the unit properties scale
 * those reads. Sorting follows a static SortingBy shared by every instance, and GetBlocks and
 * BldgCPFilter decide which elements count as control points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using DRADATOR.ModelRev;
using Support;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// CompareTo reads the static SortingBy at call time, so a List.Sort orders by whichever mode
    /// was set last, for every instance at once.
    /// </summary>
    public class BuildingControlPoint : IPointInfo, IComparable<BuildingControlPoint>
    {
        private const string kBlockName_ = "BuildingControlPoint";
        private string pointDesc_;
        private double pointNumber_;
        private string type_;
        private XYZ location_;
        private string pointPrefix_;
        private string pointCategory_;
        private string familyType_;
        private string layer_;
        private double scale_;
        private double textHeight_;
        /// <summary>
        /// Id of the Revit element this point was read from. The instance Update methods look the
        /// element up with it, so it has to be set, normally by CreateBuildingControlPointFromBlk,
        /// before they can write anything.
        /// </summary>
        public ElementId BlockId_;
        /// <summary>
        /// The Northing, Easting and Elevation setters store into these three fields, but the
        /// getters read location_, so location_ is what every coordinate read sees.
        /// </summary>
        private double northing_;
        private double easting_;
        private double elevation_;
        private string level;
        private string role = "";
        private string phase;
        private string elements = "";
        public MepSystem system;

        /// <summary>
        /// Starts at number 0 with an empty prefix, layer "0", scale and text height 1, and the
        /// origin as location; type_ and familyType_ stay null until something assigns them.
        /// </summary>
        public BuildingControlPoint()
        {
            this.pointNumber_ = 0;
            this.layer_ = "0";
            this.pointPrefix_ = "";
            this.textHeight_ = 1;
            this.scale_ = 1;
            this.location_ = XYZ.Zero;
            this.pointDesc_ = "BldgControlPt";
            this.Level = "";
            this.Phase = "";
            this.pointCategory_ = "";
        }
        /// <summary>
        /// Static, so one ordering mode is shared by every BuildingControlPoint; it defaults to
        /// ordering by point number.
        /// </summary>
        static Level2 sortingBy = Level2.PointNumber;
        #region Properties
        public string PointDesc
        {
            get { return this.pointDesc_; }
            set { this.pointDesc_ = value; }
        }
        public double PointNumber
        {
            get { return this.pointNumber_; }
            set { this.pointNumber_ = value; }
        }
        public string Type
        {
            get { return this.type_; }
            set { this.type_ = value; }
        }
        public XYZ Location
        {
            get { return this.location_; }
            set { this.location_ = value; }
        }     
        public string SystemDesc
        {
            get
            {
                return RevitConstants.ConvertToString(this.System);
            }
        }
        /// <summary>
        /// Joins the prefix to the number written with G15 under the current culture. For example,
        /// prefix "CP" and number 12 give "CP12", and 12.5 under a comma-decimal culture gives
        /// "12,5". A null or empty prefix yields the number alone.
        /// </summary>
        public string PointString
        {
            get
            {
                if (!String.IsNullOrEmpty(this.pointPrefix_))
                {
                    return this.pointPrefix_ + this.pointNumber_.ToString("G15", CultureInfo.CurrentCulture);
                }
                return this.pointNumber_.ToString("G15", CultureInfo.CurrentCulture);
            }
        }        
        public string PointPrefix
        {
            set { this.pointPrefix_ = value; }
            get { return this.pointPrefix_; }
        }
        public string PointCategory
        {
            set { this.pointCategory_ = value; }
            get { return this.pointCategory_; }
        }
        public string FamilyType
        {
            set { this.familyType_ = value; }
            get { return this.familyType_; }
        }
        public string Layer
        {
            set { this.layer_ = value; }
            get { return this.layer_; }
        }
        public double Scale
        {
            set { this.scale_ = value; }
            get { return this.scale_; }
        }
        public double TextHeight
        {
            set { this.textHeight_ = value; }
            get { return this.textHeight_; }
        }
        public string BlkFilter
        {
            get
            {
                return "Control Point";
            }
        }

        #region unit_conversion
        /// <summary>
        /// Each setter builds a new XYZ that changes only its own axis, because XYZ components are
        /// read-only. For example, setting Northing to 50 on (10,20,30) gives (10,50,30).
        /// </summary>
        public double Northing
        {
            get { return this.location_.Y; }
            set
            {
                this.northing_ = value;
                this.location_ = new XYZ(this.location_.X, value, this.location_.Z);
            }
        }
        public double Easting
        {
            get { return this.location_.X; }
            set
            {
                this.easting_ = value;
                this.location_ = new XYZ(value, this.location_.Y, this.location_.Z);
            }
        }
        public double Elevation
        {
            get { return this.location_.Z; }
            set
            {
                this.elevation_ = value;
                this.location_ = new XYZ(this.location_.X, this.location_.Y, value);
            }
        }
         #region unit_conversions
        public double EastingToDecimalFeet
        {
            get { return this.Easting; }
        }
        public double NorthingToDecimalFeet
        {
            get { return this.Northing; }
        }
        public double ElevationToDecimalFeet
        {
            get { return this.Elevation; }
        }
        /// <summary>
        /// Scales the feet value by 0.999998000004 in double arithmetic, so an Easting of 1000
        /// reads 999.998000004; DecimalFeetToSurveyFeet applies the same factor through decimal.
        /// </summary>
        public double EastingToSurveyFeet
        {
                get
                {
                    return this.Easting * 0.999998000004;
                }
        }
        public double NorthingToSurveyFeet
        {
                get
                {
                    return this.Northing * 0.999998000004;
                }
        }
        public double ElevationToSurveyFeet
        {
                get
                {
                    return this.Elevation * 0.999998000004;
                }
        }
        /// <summary>
        /// Multiplies by 12, so an Easting of 2.5 reads 30.
        /// </summary>
        public double EastingToDecimalInch
        {
            get { return this.Easting * 12.0; }
        }
        public double NorthingToDecimalInch
        {
            get { return this.Northing * 12.0; }
        }
        public double ElevationToDecimalInch
        {
            get { return this.Elevation * 12.0; }
        }
        /// <summary>
        /// Passes the value through ConvertFromMeters, which multiplies by 3.2808398950131235; an
        /// Easting of 10 therefore reads about 32.8084. The M properties below use the same path.
        /// </summary>
        public double EastingToDecimalMeters
        {
            get { return this.ConvertFromMeters(Easting); }
        }
        public double NorthingToDecimalMeters
        {
            get { return this.ConvertFromMeters(Northing); }
        }
        public double ElevationToMeters
        {
            get { return this.ConvertFromMeters(Elevation); }
        }
        public double EastingM
        {   
            get { return this.ConvertFromMeters(Easting); }
        }
        public double NorthingM
        {   
            get { return this.ConvertFromMeters(Northing); }
        }
        public double ElevationM
        {   
            get { return this.ConvertFromMeters(Elevation); }
        }
        #endregion
        /// <summary>
        /// Setting this changes the ordering used by every instance in every later sort.
        /// </summary>
        public static Level2 SortingBy
        {
            get { return sortingBy; }
            set { sortingBy = value; }
        }
        #endregion
        public string Level
        {
            get { return this.level; }
            set { this.level = value; }
        }
        public string Phase
        {
            get { return this.phase; }
            set { this.phase = value; }
        }
        public MepSystem System
        {
            get { return this.system; }
            set { this.system = value; }
        }
        public string Role
        {
            get { return this.role; }
            set { this.role = value; }
        }
        public string Elements
        {
            get { return this.elements; }
            set { this.elements = value; }
        }
        #endregion
        #region CompareTo
        /// <summary>
        /// Throws for a null other, whichever mode SortingBy is set to.
        /// </summary>
        public int CompareTo(BuildingControlPoint other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("Not a valid BuildingControlPoint object.");
            }
            switch (SortingBy)
            {
                case Level2.PointNumber:
                    // sort by point # 
                    double @in = other.PointNumber;
                    // Compares other against this rather than the reverse, so larger numbers sort
                    // first. With this = 5 and other = 10, it returns 1 and this goes after other.
                    return @in.CompareTo(this.pointNumber_);
                // Any mode other than PointNumber orders by easting descending and breaks ties by
                // northing, also descending. With this E = 100 and other E = 200, it returns 1.
                default:
                    // default - sort by easting then northing 
                    if (other.Easting > this.Easting)
                    {
                        return 1;
                    }
                    // Uses exact double equality, so eastings that differ only by rounding go to
                    // the 1 or -1 result without looking at northing.
                    if (other.Easting == this.Easting)
                    {   // if eastings are the same - sort by northing
                        @in = other.Northing;
                        return @in.CompareTo(this.Northing);
                    }
                    return -1;
            }
        }
        #endregion
        #region Unit Conversion
        /// <summary>
        /// Divides by 12, so 30 gives 2.5.
        /// </summary>
        public double ConvertFromInches(double value)
        {
            return value /12; // revit default unit are US decimal feet
        }

        public double ConvertToInches(double value)
        {
            return value*12;
        }

        /// <summary>
        /// The multiplication runs in decimal before converting back. The cast to decimal throws
        /// OverflowException for NaN, infinity, or values beyond decimal's range.
        /// </summary>
        public double ConvertFromMeters(double value)
        {
            return (double)((decimal)value * 3.2808398950131235m);
        }

        /// <summary>
        /// 1000 gives 1000.002; within rounding, this undoes the 0.999998000004 factor.
        /// </summary>
        public double ConvertFromSurveyFeet(double value)
        {
            return (double)((decimal)value * 1.000002m);
        }

        /// <summary>
        /// 10 gives 3.048.
        /// </summary>
        public double DecimalFeetToMeterUnit(double value)
        {
            return (double)((decimal)value * 0.3048m);
        }        

        public double DecimalFeetToInchUnit(double value)
        {
            return (double)((decimal)value * 12.0m);
        }

        public double DecimalFeetToSurveyFeet(double value)
        {
            return (double)((decimal)value * 0.999998000004m);
        }

        public double DecimalMeterToInchUnit(double value)
        {
            // Divides by 0.0254, so 1 gives about 39.37.
            return (double)((decimal)value / 0.0254m);
            
        }
        #endregion
        #region Update Revit Element Methods    
        /// <summary>
        /// Resolves BlockId_ in doc and writes PointString. Every exception is swallowed, so a
        /// missing element or a failed write gives the caller no sign.
        /// </summary>
        public void UpdatePointNumber(Document doc)
        {
            try
            {
                UpdatePointNumber(RevitConstants.GetElement(BlockId_, doc), this.PointString);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes nothing unless the element has a PointNumber parameter. For a nested instance
        /// whose LinkedParam text is non-empty, the value goes to the parameter of that name on the
        /// outermost parent; if the parent lacks one, it goes to the element's own PointNumber.
        /// </summary>
        public static void UpdatePointNumber(Element e, string PointString)
        {
            Parameter fiPN = RevitConstants.GetParameter("PointNumber", e);
            if (fiPN != null)
            {
                string str = RevitConstants.GetParameterString(fiPN);
                if (e is FamilyInstance)
                {
                    Element parent = ((FamilyInstance)e).SuperComponent;
                    if (parent != null)
                    {
                        string linkedParam = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", e));
                        if (!string.IsNullOrEmpty(linkedParam))
                        {
                            // Climbs while the current parent is itself a nested FamilyInstance.
                            // For A inside B inside C, the walk ends at C.
                            while ((parent is FamilyInstance) && ((FamilyInstance)parent).SuperComponent != null)
                            {
                                parent = ((FamilyInstance)parent).SuperComponent;
                            }
                            Parameter fi = RevitConstants.GetParameter(linkedParam, parent);
                            if (fi != null)
                            {
                                fiPN = fi;
                            }
                        }
                    }
                }
                // Writes the full string, prefix included, into whichever parameter was chosen
                // above.
                bool bool_0 = fiPN.Set(PointString);
            }
        }
        public void UpdatePointDescription(Document doc)
        {
            try
            {
                // Same lookup and exception swallowing as UpdatePointNumber(Document), here
                // writing PointDesc.
                UpdatePointDescription(RevitConstants.GetElement(BlockId_, doc), this.PointDesc);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only top-level instances are written; any instance with a SuperComponent returns
        /// unchanged. Unlike Role and Type, there is no equality check, so an equal value is
        /// written again.
        /// </summary>
        public static void UpdatePointDescription(Element e, string PointString)
        {
            Parameter fiPD = RevitConstants.GetParameter("PointDescription", e);
            if (fiPD != null)
            {
                string str = RevitConstants.GetParameterString(fiPD);
                if (e is FamilyInstance)
                {
                    Element parent = ((FamilyInstance)e).SuperComponent;
                    if (parent != null)
                    {
                        return;
                    }
                }
                bool bool_0 = fiPD.Set(PointString);
            }
        }
        public void UpdatePointRole(Document doc)
        {
            try
            {
                // Same lookup and exception swallowing as the other instance Update methods, here
                // writing Role.
                UpdatePointRole(RevitConstants.GetElement(BlockId_, doc), this.Role);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns early when the stored text already equals PointRole. For nested instances, the
        /// LinkedParam name has "PointNumber" replaced by "PointRole", so "Pt_PointNumber" targets
        /// "Pt_PointRole" on the outermost parent.
        /// </summary>
        public static void UpdatePointRole(Element e, string PointRole)
        {
            Parameter fiPR = RevitConstants.GetParameter("PointRole", e);
            if (fiPR != null)
            {
                if (RevitConstants.GetParameterString(fiPR) == PointRole)
                {
                    // unchanged - don't touch the Revit element param and don't waste anytime with linked elements...
                    return;
                }
                if (e is FamilyInstance)
                {
                    Element parent = ((FamilyInstance)e).SuperComponent;
                    if (parent != null)
                    {
                        string str = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", e));
                        if (!string.IsNullOrEmpty(str))
                        {
                            str = str.Replace("PointNumber", "PointRole");
                            while ((parent is FamilyInstance) && ((FamilyInstance)parent).SuperComponent != null)
                            {
                                parent = ((FamilyInstance)parent).SuperComponent;
                            }
                            Parameter fi = RevitConstants.GetParameter(str, parent as Element);
                            if (fi != null)
                            {
                                fiPR = fi;
                            }
                        }
                    }
                }
                bool oK = fiPR.Set(PointRole);
            }
        }
        public void UpdatePointType(Document doc)
        {
            try
            {
                // Same lookup and exception swallowing as the other instance Update methods, here
                // writing Type.
                UpdatePointType(RevitConstants.GetElement(BlockId_, doc), this.Type);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Skips the write when the value is unchanged, and also for any nested instance, so only
        /// top-level elements get a new PointType.
        /// </summary>
        public static void UpdatePointType(Element e, string PointType)
        {
            Parameter fiPT = RevitConstants.GetParameter("PointType", e);
            if (fiPT != null)
            {
                if (RevitConstants.GetParameterString(fiPT) == PointType)
                {
                    // unchanged - don't touch the Revit element param and don't waste anytime with linked elements...
                    return;
                }
                if (e is FamilyInstance)
                {
                    Element parent = ((FamilyInstance)e).SuperComponent;
                    if (parent != null)
                    {
                        // nested points carry no linked data
                        return;
                    }
                }
                bool oK = fiPT.Set(PointType);
            }
        }
        #endregion
        #region Get Blocks methods
        /// <summary>
        /// Keeps only instances whose family is "VALRELIO" and whose type name is "control pt" in
        /// any case; returns an empty list when the family is not found.
        /// </summary>
        public static List<Element> GetBlocks(Document doc, bool CurViewOnly = true)
        {
            List<Element> list = new List<Element>();
            Family family = RevitConstants.GetRevitFamily(doc);
            if (family != null)
            {
                // Gathers generic-model instances of the family; CurViewOnly, true by default, is
                // passed straight to the helper.
                List<Element> list2 = RevitConstants.GetElementsByFamily(doc, BuiltInCategory.OST_GenericModel, family.Id, CurViewOnly);
                foreach (Element element in list2)
                {
                    if ((RevitConstants.GetElement(element.GetTypeId(), element.Document) as FamilySymbol).Family.Name == "VALRELIO")
                    {
                        // The type name is lowercased before comparing, so "Control Pt" and
                        // "CONTROL PT" both match.
                        if (element.Name.ToLower() == "control pt")
                        {
                            list.Add(element);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the same text as the BlkFilter property but needs no instance.
        /// </summary>
        public static string GetBlkFilter()
        {
            return "Control Point";
        }
        #endregion

        /// <summary>
        /// A pure translation carrying this point onto controlPt, with no rotation. With this at
        /// (0,0,0) and controlPt at (10,5,0), (2,3,0) maps to (12,8,0).
        /// </summary>
        public Transform GetDrawingToSiteTransform(BuildingControlPoint controlPt)
        {
            XYZ NewOrigin = this.Location;
            return Transform.CreateTranslation(controlPt.Location - NewOrigin);
        }
        /// <summary>
        /// The inverse of the translation above, so (12,8,0) maps back to (2,3,0).
        /// </summary>
        public Transform GetSiteToDrawingTransform(BuildingControlPoint controlPt)
        {
            return this.GetDrawingToSiteTransform(controlPt).Inverse;
        }

        /// <summary>
        /// Returns true only when a point number was read. It returns false when CPOnly is set and
        /// the name is not "control pt" in any case, or when no pointnumber parameter gave a value.
        /// Fields assigned before the parameter loop stay assigned even when the result is false.
        /// </summary>
        public bool CreateBuildingControlPointFromBlk(Element e, Document doc, bool CPOnly)
        {
            if (CPOnly)
            {   // only process control pts, skip others that are followed
                if (e.Name.ToLower() != "control pt")
                {
                    return false;
                }
            }
            this.Type = e.Name;
            this.Layer = e.Name;
            this.FamilyType = e.Name;
            this.PointCategory = RevitConstants.GetCategoryName(e.Category);
            // The position is the element's placement point; Northing, Easting and Elevation keep
            // their copies of it.
            this.Location = RevitConstants.GetRevitElementLocation(e.Location) ?? this.Location;
            this.Northing = this.Location.Y;
            this.Easting = this.Location.X;
            this.Elevation = this.Location.Z;
            // -999999 marks "no number read yet"; the final return tests for it.
            this.PointNumber = -999999;
            this.BlockId_ = e.Id;
            this.Elements = "";
            this.Scale = 1.0;
            // Text height is first parsed from the type name and then reset to 1.0 once a
            // pointnumber parameter is met.
            this.TextHeight = RevitConstants.ConvertToDouble(e.Name);
            Element levelElement = RevitConstants.GetElement(e.LevelId, doc);
            // Level becomes null when the level id does not resolve to an element.
            this.Level = levelElement == null ? null : levelElement.Name;
            if (e.CreatedPhaseId != null)
            {
                // An id whose text is "-1" is skipped; otherwise the phase element's name is
                // taken.
                if (e.CreatedPhaseId.ToString() != "-1")
                {
                    this.Phase = RevitConstants.GetElement(e.CreatedPhaseId, doc).Name;
                }
            }            
            // Names are lowercased before matching, so "PointNumber" and "pointnumber" both hit.
            // If several parameters share a name, the last one read wins.
            foreach (Parameter parameter in e.Parameters)
            {
                if (parameter.Definition.Name.ToLower() == "pointnumber")
                {
                    string text = RevitConstants.GetParameterString(parameter);
                    double num = 0;
                    // Text that parses whole, such as "105", is used as is and the prefix is left
                    // alone. Otherwise the loop scans from the end for the longest numeric tail.
                    // Empty text skips the loop, leaving -999999.
                    if (double.TryParse(text, out num))
                    {
                        this.PointNumber = num;
                    }
                    else
                    {
                        // format so we are breaking the string param into prefix and numeric part
                        for (int i = (text.Length - 1); i >= 0; i--)
                        {
                            //This single character is not a number so skip it.
                            if (!double.TryParse(text.Substring(i, text.Length - i), out num))
                            {
                                //Character is not a number, quit!
                                this.PointPrefix = text.Substring(0, i + 1);

                                // too fix a bug where a pt with all the numbers as characters was being put in with string being caught as 1 less than supposed to be
                                if (i >= text.Length)
                                {
                                    break;
                                }

                                //Insted we are done looking for numbers. Jump out of for loop!
                                double.TryParse(text.Substring(i + 1, text.Length - i - 1), out num);
                                // Trace for "CP-5": the tails "5" and "-5" parse, "P-5" fails at i
                                // = 1, so the prefix is "CP" and the number is -5. For "ABC", the
                                // first tail "C" fails, the prefix becomes "ABC", and the empty
                                // remainder fails to parse, so the number is 0.
                                this.PointNumber = num;
                                break;
                            }
                        }
                    }
                    this.TextHeight = 1.0;
                }
                else if (parameter.Definition.Name.ToLower() == "pointdescription")
                {
                    this.PointDesc = RevitConstants.GetParameterString(parameter);
                    // The backing field is passed by ref so the helper can replace the description
                    // just read.
                    RevitConstants.GetPointDescription(e, ref this.pointDesc_);
                }
                else if (parameter.Definition.Name.ToLower() == "pointrole")
                {
                    this.Role = RevitConstants.GetParameterString(parameter);
                }
                else if (parameter.Definition.Name.ToLower() == "pointtype")
                {
                    // A pointtype parameter overrides the FamilyType taken earlier from the
                    // element name.
                    this.FamilyType = RevitConstants.GetParameterString(parameter);
                }
            }
            // last check
            return this.PointNumber == -999999 ? false : true;
        }
    }
    #region BldgCPFilter Class
    /// <summary>
    /// Selection filter that accepts an element only when its category id, family name "VALRELIO"
    /// and type name "control pt" (any case) all match; AllowReference accepts every reference.
    /// </summary>
    sealed class BldgCPFilter : ISelectionFilter
    {
        public BldgCPFilter()
        {
        }

        public bool AllowElement(Element e)
        {
            // The symbol is fetched before the category is checked and is dereferenced only inside
            // that check.
            FamilySymbol f_Symbol = RevitConstants.GetElement(e.GetTypeId(), e.Document) as FamilySymbol;
            //CATEGORY IS CURRENTLY GenericModel = "Generic Models ,-2000151"
            if (e.Category != null && e.Category.Id.Value == -2000151)
            {
                    if (f_Symbol.Family.Name == "VALRELIO")
                    {
                        if (e.Name.ToLower() == "control pt")
                        {
                            return true;
                        }
                    }
            }
            return false;
        }
        public bool AllowReference(Reference r, XYZ p)
        {
            return true;
        }
    }
    #endregion
}
