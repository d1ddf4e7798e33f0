/*
 * Models a building control point that lives in an AutoCAD drawing as an insert of the
 * BuildingControlPoint block, whose attributes carry its number, coordinates, description and
 * role. InsertBlockMS writes a point out: it imports the block definition from
 * BuildingControlPoint.dwg, inserts a reference in model space and fills attribute references from
 * the properties. CreateBuildingControlPointFromBlk reads a point back from an existing reference.
 * Coordinates live in one Point3d, and Northing, Easting and Elevation read and rewrite its Y, X
 * and Z. A static sort key shared by every instance sets the order CompareTo gives, and two points
 * together define a 2D transform between the drawing frame and their easting and northing frame.
 */
using System;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Hangers;

namespace DRADATOR.Model
{
    public partial class BuildingControlPoint : ISurveyPoint, IComparable<BuildingControlPoint>
    {
        /// <summary>
        /// InsertBlockMS imports the block definition under this name.
        /// CreateBuildingControlPointFromBlk requires it when cpOnly is set, using a case-sensitive
        /// comparison, while the selection filters use the upper-case form.
        /// </summary>
        private const String kBlockName_ = "BuildingControlPoint";
        private String pointDesc_;
        /// <summary>
        /// Held as a double, so numbers such as 12.5 survive. CreateBuildingControlPointFromBlk
        /// uses -1 as a marker that no number has been read yet.
        /// </summary>
        private double pointNumber_;
        private String type_;
        private Point3d location_;
        private String pointPrefix_;
        private String layer_;
        private Scale3d scale_;
        private double textHeight_;
        /// <summary>
        /// CreateBuildingControlPointFromBlk sets this to the reference the point was read from;
        /// InsertBlockMS leaves it as it was.
        /// </summary>
        public ObjectId BlockId_;
        /// <summary>
        /// The Northing, Easting and Elevation setters write these three fields, but the getters
        /// read location_ instead.
        /// </summary>
        private double northing_;
        private double easting_;
        private double elevation_;
        /// <summary>
        /// Empty until a POINTROLE attribute is read from a block.
        /// </summary>
        private String role = "";

        private MEPsystem mepSys_;

        /// <summary>
        /// Defaults are layer "0", no prefix, a uniform scale of 4 and a position at the origin.
        /// </summary>
        public BuildingControlPoint()
        {
            pointNumber_ = 0F;

            layer_ = "0";
            pointPrefix_ = "";
            textHeight_ = 1F;

            scale_ = new Scale3d(4F);
            location_ = Point3d.Origin;
            northing_ = 0F;
            easting_ = 0F;
            elevation_ = 1F;
            pointDesc_ = "BldgControlPt";
        }

        /// <summary>
        /// Shared by all instances, so setting SortingBy changes how every later CompareTo call
        /// orders points. Defaults to ELEVATION.
        /// </summary>
        private static InsulationKind sortingBy = InsulationKind.ELEVATION;

        public String SystemDesc
        {
            get { return GetSystemTypeDescFromMEPsystem(mepSys_); }
        }

        public String PointDesc
        {
            get { return pointDesc_; }
            set { pointDesc_ = value; }
        }

        public double PointNumber
        {
            get { return pointNumber_; }
            set { pointNumber_ = value; }
        }

        public String Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        public Point3d Location
        {
            get { return location_; }
            set { location_ = value; }
        }

        public String PointString
        {
            get
            {
                // Prefix "A" and number 12 give "A12". G15 with the invariant culture keeps a dot as the
                // decimal mark and avoids scientific notation for typical point numbers.
                if (!string.IsNullOrEmpty(pointPrefix_))
                    return pointPrefix_ + pointNumber_.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
                else
                    return pointNumber_.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);
            }

        }

        public String PointPrefix
        {
            get { return pointPrefix_; }
            set { pointPrefix_ = value; }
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

        /// <summary>
        /// Each read builds a new two-entry filter matching INSERT entities whose block name is
        /// BUILDINGCONTROLPOINT. GetBlkFilter and GetBlocks use the same pairs.
        /// </summary>
        public TypedValue[] BlkFilter
        {
            get
            {
                TypedValue[] tvs = new TypedValue[]
                        {
                        new TypedValue((int) DxfCode.Start, "INSERT"),
                        new TypedValue((int) DxfCode.BlockName, "BUILDINGCONTROLPOINT")};
                return tvs;
            }
        }

        /// <summary>
        /// Point3d is immutable, so each coordinate setter replaces location_ with a new point that
        /// differs in only one coordinate.
        /// </summary>
        public double Northing
        {
            get { return location_.Y; }
            set
            {
                northing_ = value;
                location_ = new Point3d(location_.X, value, location_.Z);

            }

        }

        public double Easting
        {
            get { return location_.X; }
            set
            {
                easting_ = value;
                location_ = new Point3d(value, location_.Y, location_.Z);

            }

        }

        public double Elevation
        {
            get { return location_.Z; }
            set
            {
                elevation_ = value;
                location_ = new Point3d(location_.X, location_.Y, value);
            }

        }

        /// <summary>
        /// The feet getters treat coordinates as inches, so an easting of 30 gives 2.5.
        /// </summary>
        public double EastingToDecimalFeet
        {
            get
            {
                return Easting / 12F;
            }

        }

        public double NorthingToDecimalFeet
        {
            get
            {
                return Northing / 12F;
            }

        }

        public double ElevationToDecimalFeet
        {
            get
            {
                return Elevation / 12F;
            }
        }

        /// <summary>
        /// The inch getters return the coordinate unchanged.
        /// </summary>
        public double EastingToDecimalInch
        {
            get
            {
                return Easting;
            }
        }

        public double NorthingToDecimalInch
        {
            get
            {
                return Northing;
            }
        }

        public double ElevationToDecimalInch
        {
            get
            {
                 return Elevation;
            }
        }

        /// <summary>
        /// The meter getters scale by 0.001, so 2500 gives 2.5.
        /// </summary>
        public double EastingToDecimalMeters
        {
            get
            {
                return (double)Easting * 0.001;
            }
        }

        public double NorthingToDecimalMeters
        {
            get
            {
                return (double)Northing * 0.001;
            }

        }

        public double ElevationToMeters
        {
            get
            {
                return Elevation * 0.001;
            }
        }

        public static InsulationKind SortingBy
        {
            get
            {
                return sortingBy;
            }
            set
            {
                sortingBy = value;
            }
        }

        public String Role
        {
            get { return role; }
            set { role = value; }
        }

        /// <summary>
        /// Throws on null. Under NAME, or any key without its own case, the point with the larger
        /// easting sorts first; ties on easting put the larger northing first. For example, this at
        /// easting 10 and other at 20 returns 1, placing the 20 ahead. Under ELEVATION the order is
        /// by point number, largest first.
        /// </summary>
        public int CompareTo(BuildingControlPoint other)
        {
            if (other == null)
                throw new System.Exception("Not a valid BuildingControlPoint object.");

            switch (sortingBy)
            {
                case InsulationKind.NAME:
                default:
                {
                    if (other.Easting > this.Easting)
                        return 1;
                    else
                        return other.Easting == this.Easting ?

                            other.Northing.CompareTo(this.Northing) : -1;
                }
                case InsulationKind.ELEVATION:
                {
                        return other.PointNumber.CompareTo(this.pointNumber_);
                }
            }
        }

        /// <summary>
        /// Multiplies in decimal, then Convert.ToInt32 rounds to the nearest whole number, with
        /// halves going to even. For example, 1.04 ft gives 12.48, which rounds to 12 inches.
        /// Results outside the Int32 range throw OverflowException, and so does the decimal cast
        /// for NaN or infinity.
        /// </summary>
        public double DecimalFeetToInchUnit(double value)
        {
            return Convert.ToDouble(Convert.ToInt32((decimal)value * 12.0m));
        }


        /// <summary>
        /// 1 m / 0.0254 gives 39.37…, which rounds to 39. Rounding and overflow behave as in
        /// DecimalFeetToInchUnit.
        /// </summary>
        public double DecimalMeterToInchUnit(double value)
        {
            return Convert.ToDouble(
                Convert.ToInt32((decimal)value / 0.0254m));
        }

        /// <summary>
        /// Selects inserts of BUILDINGCONTROLPOINT in the space that DbUtils.GetCurrentSpaceR
        /// returns, with the same filter pairs as GetBlkFilter.
        /// </summary>
        public static SelectionSet GetBlocks(Document doc)
        {
            SelectionFilter slctFilter = PromptUtils.CreateSelectionFilter(new TypedValue[]
                    {
                        new TypedValue((int) DxfCode.Start, "INSERT"),
                        new TypedValue((int) DxfCode.BlockName, "BUILDINGCONTROLPOINT")
                    });

            return PromptUtils.SelectEntities(DbUtils.GetCurrentSpaceR(doc), slctFilter);
        }

        public static TypedValue[] GetBlkFilter()
        {
            TypedValue[] tvs = new TypedValue[]
                    {
                        new TypedValue((int) DxfCode.Start, "INSERT"),
                        new TypedValue((int) DxfCode.BlockName, "BUILDINGCONTROLPOINT")};
            return tvs;
        }

        /// <summary>
        /// Builds the source frame with its origin at this point's Location and its x axis along
        /// the unit vector toward controlPt's Location. The target frame has its origin at this
        /// point's easting and northing and its x axis toward controlPt's easting and northing.
        /// Each y axis is the perpendicular of its x axis, so the result rotates and translates
        /// without scaling. The two points must differ in position, or there is no direction to
        /// normalize.
        /// </summary>
        public Matrix2d GetDrawingToSiteMatrix2d(BuildingControlPoint controlPt)
        {
            var toOrigin = new Point2d(this.Easting, this.Northing);

            var fromDir = new Vector2d(controlPt.Location.X - this.Location.X, controlPt.Location.Y - this.Location.Y);
            var fromXAxis = fromDir.GetNormal();
            var fromYAxis = fromXAxis.GetPerpendicularVector();

            var xDir = new Vector2d(controlPt.Easting - this.Easting, controlPt.Northing - this.Northing);
            var xAxis = xDir.GetNormal();
            var yAxis = xAxis.GetPerpendicularVector();

            var fromOrigin = new Point2d(this.Location.X, this.Location.Y);
            return Matrix2d.AlignCoordinateSystem(fromOrigin, fromXAxis, fromYAxis, toOrigin, xAxis, yAxis);
        }

        /// <summary>
        /// Inverts the drawing-to-site matrix for the same pair of points, mapping site coordinates
        /// back into drawing coordinates.
        /// </summary>
        public Matrix2d GetSiteToDrawingMatrix2d(BuildingControlPoint controlPt)
        {
            var matrix = GetDrawingToSiteMatrix2d(controlPt);
            return matrix.Inverse();
        }

        /// <summary>
        /// Returns true once the reference and its attributes are committed. Any exception aborts
        /// the transaction and returns false.
        /// </summary>
        public bool InsertBlockMS(Document doc, String dwgPath)
        {
            ObjectId blockRefId = ObjectId.Null;

            var database = doc.Database;
            using (var transaction = database.TransactionManager.StartTransaction())
            {
                var blockTable = transaction.GetObject(database.BlockTableId,
                                OpenMode.ForRead) as BlockTable;

                var blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace],
                                OpenMode.ForWrite) as BlockTableRecord;

                try
                {
                    // Opens a side database with no default drawing and reads
                    // BuildingControlPoint.dwg from the dwgPath folder. Insert then copies its
                    // contents into a block definition named kBlockName_ in the working database
                    // and returns that definition's id.
                    Database db = new Database(false, true);
                    db.ReadDwgFile(Path.Combine(dwgPath, "BuildingControlPoint.dwg"), System.IO.FileShare.Read, true, "");
                    var btrId = HostApplicationServices.WorkingDatabase.Insert(kBlockName_, db, true);


                    var blockRef = DbUtils.CreateBlockRefWithDefaultLayer(this.Location, btrId);

                    // The point's own layer and scale override whatever the helper assigned.
                    blockRef.Layer = Layer;
                    blockRef.ScaleFactors = Scale;
                    // Append the block reference to the 
                    // model space block table record

                    blockTableRecord.AppendEntity(blockRef);
                    // The reference has to be appended and registered with the transaction before
                    // attribute references can be added to its collection.
                    transaction.AddNewlyCreatedDBObject(blockRef, true);

                    //now add the attribute references to the BR in the BTR
                    var maxSystemBlkAtts = (BlockTableRecord)transaction.GetObject(btrId, OpenMode.ForRead);
                    // Each attribute definition in the block definition gets a matching attribute
                    // reference, placed through the reference's block transform. The type-name
                    // test skips other entities in the definition.
                    foreach (var id in maxSystemBlkAtts)
                    {
                        var dbObj = transaction.GetObject(id, OpenMode.ForRead);
                        if (dbObj.GetType().ToString() == "Autodesk.AutoCAD.DatabaseServices.AttributeDefinition")
                        {
                            var attRef1 = new AttributeReference();
                            var attDef1 = (AttributeDefinition)dbObj;
                            attRef1.SetAttributeFromBlock(attDef1, blockRef.BlockTransform);
                            attRef1.Position = attDef1.Position.TransformBy(blockRef.BlockTransform);
                            attRef1.Tag = attDef1.Tag;
                            attRef1.TextString = attDef1.TextString;
                            attRef1.Layer = Layer;
                            attRef1.Rotation = attDef1.Rotation;

                            //test tags
                            if (attRef1.Tag.CompareTo("POINTNUMBER") == 0)
                                attRef1.TextString = PointString;

                            else if (attRef1.Tag.CompareTo("NORTHING") == 0)
                                attRef1.TextString = Northing.ToString();
                            else if (attRef1.Tag.CompareTo("EASTING") == 0)
                                attRef1.TextString = Easting.ToString();
                            else if (attRef1.Tag.CompareTo("ELEVATION") == 0)
                                attRef1.TextString = Elevation.ToString();
                            else if (attRef1.Tag.CompareTo("DESCRIPTION") == 0)
                                attRef1.TextString = PointDesc.ToString();


                            // By this point, POINTNUMBER holds PointString and DESCRIPTION holds
                            // PointDesc. NORTHING, EASTING and ELEVATION hold coordinates
                            // formatted in the current culture, and other tags keep the
                            // definition's default text. Each new attribute reference must also be
                            // registered with the transaction.
                            var id1 = blockRef.AttributeCollection.AppendAttribute(attRef1);
                            transaction.AddNewlyCreatedDBObject(attRef1, true);
                        }

                    }


                    // Save the new object to the database
                    transaction.Commit();

                }
                catch (System.Exception ex)
                {
                    transaction.Abort();
                    return false;
                }
            }
            return true;

        }

        /*
         * Get system description from system type*/
        public static String GetSystemTypeDescFromMEPsystem(MEPsystem pt)
        {
            // Maps each listed MEPsystem value to a short label, NONE to "Control Pt" and anything
            // else to "Generic Pt", so the result is never empty.
            String desc = String.Empty;
            switch (pt)
            {
                case MEPsystem.DUCT:
                {
                    desc = "Duct Pt";
                    break;
                }
                case MEPsystem.ELEC:
                {
                    desc = "Electrical Pt";
                    break;
                }
                case MEPsystem.PIPE:
                {
                    desc = "Pipe Pt";
                    break;
                }
                case MEPsystem.SLEEVE:
                {
                    desc = "Sleeve Pt";
                    break;
                }
                case MEPsystem.WALL:
                {
                    desc = "Wall Pt";
                    break;
                }
                case MEPsystem.HANGER:
                {
                    desc = "Hanger Pt";
                    break;
                }
                case MEPsystem.NONE:
                {
                    desc = "Control Pt";
                    break;
                }
                default:
                {
                    desc = "Generic Pt";
                    break;
                }
            }
            return desc;

        }

        /// <summary>
        /// Fills this instance from an existing block reference. Position, layer and scale come
        /// from the reference, and the rest comes from its attributes. Returns false if any step
        /// throws or if no point number was read, which the -1 marker detects; a point text of
        /// exactly -1 also gives false.
        /// </summary>
        public bool CreateBuildingControlPointFromBlk(ObjectId idBlk, Document doc, bool cpOnly)
        {
            var database = doc.Database;
            using (var transaction = database.TransactionManager.StartTransaction())
            {
                try
                {
                    var blkRef = (BlockReference)transaction.GetObject(idBlk, OpenMode.ForRead);
                    // Returning early disposes the transaction without committing it, before any
                    // property of this instance changes.
                    if (cpOnly)
                        if (blkRef.Name.CompareTo(kBlockName_) != 0)
                            return false;

                    this.Location = blkRef.Position;
                    // Stays -1 if there is no POINTNUMBER attribute or its text is empty, since
                    // the suffix loop below never runs on an empty string.
                    this.PointNumber = -1;
                    this.Layer = blkRef.Layer;
                    this.Scale = blkRef.ScaleFactors;

                    BlockId_ = idBlk;
                    //retrieve point info form attribute references

                    foreach ( ObjectId id in blkRef.AttributeCollection)
                    {
                        double point = 0.0;
                        var attRef = (AttributeReference)transaction.GetObject(id, OpenMode.ForRead);
                        if (attRef.Tag.ToString() == "POINTNUMBER")
                        {
                            if (double.TryParse(attRef.TextString, out point))
                            {
                                this.PointNumber = point;
                                this.PointPrefix = attRef.GetPointPrefix();
                            }
                            else
                            {
                                //need to parse a string to get a prefix + a numerical pt value
                                var ptString = attRef.TextString;
                                // Walks suffixes from the end until one fails to parse; the text
                                // up to that position becomes the prefix and the rest the number.
                                // For "A12", "2" and "12" parse but "A12" fails at i = 0, giving
                                // prefix "A" and number 12. For "12A", the first suffix "A"
                                // already fails, so the whole text becomes the prefix and the
                                // empty remainder leaves the number 0.
                                for (int i = ptString.Length -1; i >=0; i--)
                                {
                                    var subString = ptString.Substring(i,ptString.Length - i);
                                    if (!double.TryParse(subString, out point))
                                    {
                                        PointPrefix = ptString.Substring(0, i+1);
                                        if (i>= ptString.Length) break;
                                        subString = ptString.Substring(i + 1, ptString.Length - i - 1);
                                        double.TryParse(subString, out point);
                                        this.PointNumber = point;
                                        break;
                                    }
                                }

                            }

                        }
                        else if (attRef.Tag.CompareTo("NORTHING") == 0)
                        {
                            bool test = double.TryParse(attRef.TextString, out double northingFromBlk);
                            this.Northing = location_.Y;
                        }
                        else if (attRef.Tag.CompareTo("EASTING") == 0)
                        {
                            bool test = double.TryParse(attRef.TextString, out double eastingFromBlk);
                            this.Easting = location_.X;

                        }
                        else if (attRef.Tag.CompareTo("ELEVATION") == 0)
                        {
                            bool test = double.TryParse(attRef.TextString, out double elevationFromBlk);
                            this.Elevation = location_.Z;
                        }
                        else if (attRef.Tag.CompareTo("DESCRIPTION") == 0 || attRef.Tag.CompareTo("DESC") == 0)
                        {
                            // Either the DESCRIPTION or the DESC tag fills PointDesc.
                            this.PointDesc = attRef.TextString;
                        }
                        else if(attRef.Tag.CompareTo("POINTROLE") == 0)
                        {
                            role = attRef.TextString;
                        }
                    }

                    // Nothing was opened for write, so committing only ends the read.
                    transaction.Commit();

                }
                catch (System.Exception ex)
                {
                    transaction.Abort();
                    return false;

                }
            }
            // test if an InvalidOperation has occured. e.g conversion problems
            if (this.PointNumber == -1)
                return false;
            else
                return true;

        }
    };
}
