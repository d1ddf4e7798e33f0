/*
 * Reads the size, end points and descriptive values of a drawing entity into a pipe part, choosing
 * how to read them from the entity's DXF class name. The same file declares the base part holder,
 * a pipe run container, constants, option enums and survey point interfaces. PipePart.GetSize
 * fills the PartBase properties such as OD, Diameter, Size, SizeText, Category and Finish, and for
 * some classes StartPoint and EndPoint. Direction, Length, the rays, the axis line and the axis
 * plane are rebuilt from StartPoint and EndPoint on every read, so they follow whatever GetSize or
 * ReverseEndPoints last left there. Callers construct a part for a document, call GetSize, and
 * should check its result before using the values.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Holders;

namespace DRADATOR.Model
{
    /// <summary>
    /// The constructor leaves both end points at the origin, the strings empty and OD at 3.0; these
    /// defaults stay in place wherever a GetSize branch does not overwrite them.
    /// </summary>
    public class PipePart : PartBase
    {
		/// <summary>
		/// Only the MAPS_SOLID branch sets this, from the fourth value returned by the Lisp call;
		/// for every other class it stays null.
		/// </summary>
		public string EndSize_;
		private double Od_;
		public PipePart(Document doc)
		{
			OwnerDocument = doc;
			StartPoint = new Point3d(0.0, 0.0, 0.0);
			EndPoint = new Point3d(0.0, 0.0, 0.0);
			SizeText = "";
			SystemName = "";
			Category = "";
			Finish = "";
			// This default OD survives when a branch sets nothing, for example FABPPIPE with a
			// zero outer diameter, where Diameter and Size also stay 0.
			Od_ = 3.0;
		}
		public double OD
		{
			get
			{
				return Od_;
			}
			set
			{
				Od_ = value;
			}
		}
		/// <summary>
		/// Returns false when reading fails or a MAPS_SOLID description is excluded, and true
		/// otherwise. An entity whose DXF name matches no case falls through the switch unchanged
		/// and still returns true. Any exception not caught by an inner block is written to the
		/// editor and gives false.
		/// </summary>
		public bool GetSize(Entity ent, Document doc)
		{
			double parsedValue = 0.0;
			bool result = true;
			PipeSizeData sizeData = null;
			try
			{
				string dxfName = ent.GetRXClass().DxfName;
				if (dxfName != null)
				{
					switch (dxfName)
					{
					// The PipeSizeData diameter wins when it is nonzero, and SizeText is then its
					// plain number text. Otherwise both the size text and the diameter come from
					// the entity properties. SystemName and Category both receive the pipe type.
					case "QPEN_PD_ENTITY":
					case "QPENPDCDENTITY":
						{
							EntityPropertyData properties = new EntityPropertyData();
							properties.LoadEntity(ent.ObjectId);
							sizeData = new PipeSizeData(ent.ObjectId);
							if (sizeData.Diameter != 0.0)
							{
								OD = sizeData.Diameter;
								SizeText = OD.ToString();
							}
							else
							{
								SizeText = properties.SizeText;
								OD = properties.Diameter;
							}
							SystemName = properties.PipeType;
							Category = properties.PipeType;
							Finish = properties.Material;
							Diameter = OD;
							Size = Diameter;
							break;
						}
					case "AECB_CONDUIT":
					case "AECB_PIPE":
						{
							FittingData fitting = new FittingData(OwnerDocument);
							fitting.LoadEntity(ent);
							Category = fitting.Content;
							Family = fitting.HeightOrWidth;
							// The first eight bytes of Dims are read as a double in machine byte
							// order. SizeText comes separately from the OuterDiameter string, so
							// the two can differ in format.
							OD = BitConverter.ToDouble(fitting.Dims, 0);
							SizeText = fitting.OuterDiameter;
							Diameter = OD;
							Size = Diameter;
							Finish = fitting.Material;
							break;
						}
					// Values change only when the outer diameter is nonzero. Otherwise the part
					// keeps its earlier values and the result stays true.
					case "FABPPIPE":
					case "ACPPPIPE":
						{
							sizeData = new PipeSizeData(ent.ObjectId);
							if (sizeData.OuterDiameter != 0.0)
							{
								OD = sizeData.OuterDiameter;
								SizeText = OD.ToString();
								Diameter = OD;
								Size = Diameter;
							}
							break;
						}
					// values[2] holds a description and values[3] the end sizes. A description
					// containing any listed word, compared in lower case, returns false before any
					// geometry work. If the Lisp call fails, the empty catch lets the method
					// continue with an empty description.
					case "MAPS_SOLID":
						{
							string description = "";
							try
							{
								LispCommandRunner.Initialize();
								ResultBuffer info = LispCommandRunner.Invoke(new object[] { "GTPS_GetObjInfo", ent.ObjectId });
								TypedValue[] values = info.AsArray();
								description = values[2].Value.ToString();
								EndSize_ = values[3].Value.ToString();
								info.Dispose();
								if (description.ToLower().Contains("straight") || description.ToLower().Contains("oval pipe") || description.ToLower().Contains("spiral") || description.ToLower().Contains("round pipe") || description.ToLower().Contains("radius") || description.ToLower().Contains("elbow"))
								{
									result = false;
									return result;
								}
							}
							catch
							{
							}
							// Zero or negative diameter returns false without analysis. Otherwise
							// the same value becomes the nominal, minimum, maximum and search
							// diameter.
							SolidPipeData solid = new SolidPipeData(OwnerDocument);
							double solidDiameter = 0.0;
							sizeData = new PipeSizeData(ent.ObjectId);
							if (sizeData.Diameter != 0.0)
							{
								solidDiameter = sizeData.Diameter;
							}
							else
							{
								// Fallback when no diameter is attached: parse the first two
								// comma-separated end sizes and keep every numeric word, but only
								// from ends of more than one word. For example "Round 6, Round 8"
								// gives ["6", "8"] and the last number, 8, becomes the search
								// diameter. If EndSize_ is still null, this throws and GetSize
								// returns false.
								List<string> numbers = new List<string>();
								string[] ends = EndSize_.Split(',');
								for (int i = 0; i <= 1 && i < ends.Length; i++)
								{
									string[] words = ends[i].Trim().Split(' ');
									if (words.Length > 1)
									{
										foreach (string word in words)
										{
											if (double.TryParse(word, out parsedValue))
											{
												numbers.Add(word);
											}
										}
									}
								}
								if (numbers.Count > 0)
								{
									double.TryParse(numbers[numbers.Count - 1], out solidDiameter);
								}
							}
							if (solidDiameter > 0.0)
							{
								solid.NominalDiameter = solidDiameter;
								solid.MinDiameter = solidDiameter;
								solid.MaxDiameter = solidDiameter;
								solid.SearchDiameter = solidDiameter;
							}
							else
							{
								result = false;
								return result;
							}
							solid.Analyze(ent.ObjectId, 0.01, 6.0);
							// Only a valid analysis supplies diameter and end points, and Finish
							// becomes "NONE". An invalid one returns false and leaves the earlier
							// values unchanged.
							if (solid.IsValid)
							{
								Category = "MAPS_SOLID";
								OD = solid.Diameter;
								SizeText = solid.Diameter.ToString();
								Finish = "NONE";
								Diameter = OD;
								Size = Diameter;
								StartPoint = solid.StartPoint;
								EndPoint = solid.EndPoint;
								return result;
							}
							result = false;
							return result;
						}
					case "POLYLINE":
					case "3DSOLID":
						{
							// Without this xdata, OD and SizeText keep their earlier values, so a
							// fresh part reaches the empty SizeText check below and returns false
							// unless the insulation step sets them.
							ResultBuffer xdata = ent.GetXDataForApplication("CADPIPE_PIPE_FIT_PARENT");
							if (xdata != null)
							{
								TypedValue[] fitValues = xdata.AsArray();
								List<string> fitCodes = new List<string>(new string[] { "230", "200" });
								// A fit code other than "230" or "200" only marks the result
								// false. The remaining values are still filled in, and the method
								// returns false at the end.
								if (fitValues[3].Value.ToString() == "" || !fitCodes.Contains(fitValues[3].Value.ToString()))
								{
									result = false;
								}
								// The diameter is the fifth value of the dims xdata read as a
								// double. If that xdata is absent, the call throws, the outer
								// handler catches it and GetSize returns false.
								double dimsDiameter = BitConverter.ToDouble((byte[])ent.GetXDataForApplication("CADPIPE_PIPE_DIMS").AsArray()[4].Value, 0);
								OD = dimsDiameter;
								SizeText = dimsDiameter.ToString();
								if (dxfName == "3DSOLID")
								{
									// For a 3DSOLID, a nonzero PipeSizeData diameter replaces OD
									// but leaves SizeText at the xdata diameter.
									sizeData = new PipeSizeData(ent.ObjectId);
									if (sizeData.Diameter != 0.0)
									{
										OD = sizeData.Diameter;
									}
								}
								// The end snap points are split into two groups. The first point
								// seeds the start cluster. Each later point within OD * 1.15 of it
								// joins that cluster, and all others go to the end cluster. With
								// OD 4, the reach is 4.6.
								if (dxfName == "POLYLINE")
								{
									try
									{
										Point3dCollection snapPoints = new Point3dCollection();
										Point3dCollection pickPoints = new Point3dCollection();
										IntegerCollection geometryIds = new IntegerCollection();
										geometryIds.Add(0);
										pickPoints.Add(new Point3d(0.0, 0.0, 0.0));
										ent.GetObjectSnapPoints(ObjectSnapModes.ModeEnd, 0, pickPoints[0], pickPoints[0], Matrix3d.Identity, snapPoints, geometryIds);
										Point3dCollection startCluster = new Point3dCollection();
										Point3dCollection endCluster = new Point3dCollection();
										startCluster.Add(snapPoints[0]);
										snapPoints.RemoveAt(0);
										foreach (Point3d point in snapPoints)
										{
											if (point.DistanceTo(startCluster[0]) <= OD + OD * 0.15)
											{
												startCluster.Add(point);
											}
											else
											{
												endCluster.Add(point);
											}
										}
										Point3d first = startCluster[0];
										Point3d farthest = first;
										startCluster.RemoveAt(0);
										double maxDistance = 0.0;
										foreach (Point3d point in startCluster)
										{
											double distance = first.DistanceTo(point);
											if (distance > maxDistance)
											{
												maxDistance = distance;
												farthest = point;
											}
										}
										// Each end point is the midpoint between the cluster's
										// first point and its farthest member, which for points
										// spread across one end face gives the centre of that
										// face. A cluster with one point gives that point itself.
										// An empty end cluster throws, and that is swallowed here,
										// leaving EndPoint at the origin.
										StartPoint = new LineSegment3d(first, farthest).MidPoint;
										first = endCluster[0];
										farthest = first;
										endCluster.RemoveAt(0);
										maxDistance = 0.0;
										foreach (Point3d point in endCluster)
										{
											double distance = first.DistanceTo(point);
											if (distance > maxDistance)
											{
												maxDistance = distance;
												farthest = point;
											}
										}
										EndPoint = new LineSegment3d(first, farthest).MidPoint;
									}
									catch
									{
									}
								}
							}
							xdata = ent.GetXDataForApplication("CPPIPE_INSULATION");
							// A 3DSOLID with insulation xdata and a nonzero PipeSizeData diameter
							// is recategorised as insulation and its OD and SizeText are
							// overwritten. That diameter runs last, so it wins over the dims
							// value.
							if (xdata != null && dxfName == "3DSOLID")
							{
								sizeData = new PipeSizeData(ent.ObjectId);
								if (sizeData.Diameter != 0.0)
								{
									OD = sizeData.Diameter;
									SizeText = OD.ToString();
									Category = "CadPipeInsulation";
								}
							}
							Diameter = OD;
							Size = Diameter;
							// SizeText is still empty when no xdata branch set it.
							if (string.IsNullOrEmpty(SizeText))
							{
								return false;
							}
							break;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// The message goes to the active document's editor, which may differ from
				// OwnerDocument.
				Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nGetSize:" + ex.ToString());
				return false;
			}
			return result;
		}
		/// <summary>
		/// After the swap, Direction, StartRay, EndRay, AxisLine and AxisPlane all reverse on their
		/// next read.
		/// </summary>
		public void ReverseEndPoints()
		{
			Point3d val = EndPoint;
			EndPoint = StartPoint;
			StartPoint = val;
		}
	}
}

namespace Holders
{
    /// <summary>
    /// The fields behind the computed properties are only caches. Each getter overwrites its field
    /// on every read.
    /// </summary>
    public abstract class PartBase
    {
        public Document OwnerDocument;
        private double width;
        private string label;
        private double size;
        private double diameter;
        private Point3d startPoint;
        private Point3d endPoint;
        private string family;
        private string sizeText;
        private string systemName;
        private Vector3d direction;
        private double length;
        private Ray startRay;
        private Ray endRay;
        private Xline axisLine;
        private Plane axisPlane;
        private string category;
        public object Tag;
        private string finish;
        public double Width
        {
            get
            {
                return width;
            }
            // The setter is private, so Width can be changed only inside PartBase.
            private set
            {
                width = value;
            }
        }
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }
        public double Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        public double Diameter
        {
            get
            {
                return diameter;
            }
            set
            {
                diameter = value;
            }
        }
        public Point3d StartPoint
        {
            get
            {
                return startPoint;
            }
            set
            {
                startPoint = value;
            }
        }
        /// <summary>
        /// The Z value is dropped; for example (3, 4, 7) gives (3, 4).
        /// </summary>
        public Point2d StartPoint2D => new Point2d(startPoint.X, startPoint.Y);
        public Point3d EndPoint
        {
            get
            {
                return endPoint;
            }
            set
            {
                endPoint = value;
            }
        }
        public Point2d EndPoint2D => new Point2d(endPoint.X, endPoint.Y);
        public string Family
        {
            get
            {
                return family;
            }
            set
            {
                family = value;
            }
        }
        public string SizeText
        {
            get
            {
                return sizeText;
            }
            set
            {
                sizeText = value;
            }
        }
        public string SystemName
        {
            get
            {
                return systemName;
            }
            set
            {
                systemName = value;
            }
        }
        public Vector3d Direction
        {
            get
            {
                // The normalised result is returned; StartRay, AxisLine and AxisPlane read it.
                direction = new Vector3d(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y, endPoint.Z - startPoint.Z);
                return direction.GetNormal();
            }
        }
        /// <summary>
        /// Recomputed on every read as the distance between the current end points. Start (0,0,0)
        /// and end (3,4,0) give 5.
        /// </summary>
        public double Length
        {
            get
            {
                length = new LineSegment3d(StartPoint, EndPoint).Length;
                return length;
            }
        }
        public Ray StartRay
        {
            get
            {
                startRay = new Ray();
                startRay.BasePoint = startPoint;
                // Uses the direction computed from the current start and end points.
                startRay.UnitDir = Direction;
                return startRay;
            }
            private set
            {
                startRay = value;
            }
        }
        public Ray EndRay
        {
            get
            {
                endRay = new Ray();
                endRay.BasePoint = endPoint;
                // Points from end towards start.
                endRay.UnitDir = new Vector3d(startPoint.X - endPoint.X, startPoint.Y - endPoint.Y, startPoint.Z - endPoint.Z);
                return endRay;
            }
            private set
            {
                endRay = value;
            }
        }
        public Xline AxisLine
        {
            get
            {
                axisLine = new Xline();
                axisLine.BasePoint = startPoint;
                axisLine.UnitDir = Direction;
                return axisLine;
            }
            private set
            {
                axisLine = value;
            }
        }
        public Plane AxisPlane
        {
            get
            {
                // Built from the start point, the axis direction and a vector perpendicular to it.
                axisPlane = new Plane(startPoint, Direction, Direction.GetPerpendicularVector());
                return axisPlane;
            }
            private set
            {
                axisPlane = value;
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public string Finish
        {
            get
            {
                return finish;
            }
            set
            {
                finish = value;
            }
        }
        /// <summary>
        /// Each coordinate is rounded to two decimals, so 12.3456 becomes 12.35.
        /// </summary>
        public Point3d StartPointRounded => new Point3d(Math.Round(startPoint.X, 2), Math.Round(startPoint.Y, 2), Math.Round(startPoint.Z, 2));
        public Point3d EndPointRounded => new Point3d(Math.Round(endPoint.X, 2), Math.Round(endPoint.Y, 2), Math.Round(endPoint.Z, 2));
        protected PartBase()
        {
        }
    }

    /// <summary>
    /// Parts, Points and Corners all start empty and are public fields that callers fill directly.
    /// </summary>
    public sealed class PipeRun
    {
        public List<PartBase> Parts;

        public List<Point3d> Points;
        public List<Point3d> Corners;

        private double height;
        private double radius;

        public PipeRun(double radius, double height)
        {
            this.radius = radius;
            this.height = height;
            Parts = new List<PartBase>();
            Points = new List<Point3d>();
            Corners = new List<Point3d>();
        }

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        private Plane workPlane;

        public Plane WorkPlane
        {
            get
            {
                // A new plane is built on each read at (1, 1, Radius) with a Z normal, so its
                // elevation follows Radius, not Height.
                workPlane = new Plane(new Point3d(1.0, 1.0, radius), Vector3d.ZAxis);
                return workPlane;
            }
            private set { workPlane = value; }
        }
    }

    public static class VersionCodes
    {
        public const string YearCode = "2027";

        public const string SuffixCode = "F";

        public const string ModelCode = "925S1";
    }
    public enum ConnectionOption
    {
        Option0,

        Option1,

        Option2,

        Option3,

        Option4,

        Option5,
        Option6,
        Option7
    }
    public enum ModeOption
    {
        Option0,

        Option1,

        Option2
    }
    public enum UnitOption
    {
        Option0,

        Option1,

        Option2,

        Option3
    }
    public enum SizeOption
    {
        Option0,

        Option1,

        Option2,

        Option3,

        Option4
    }
    public enum TypeOption
    {
        Option1 = 1,

        Option2,

        Option3,

        Option4,

        Option0 = 0
    }

    /// <summary>
    /// Same members as ISurveyPoint, plus the MepSys link to an MEP system.
    /// </summary>
    internal interface IMepSurveyPoint
    {
        Point3d Location { get; set; }
        double PointNumber { get; set; }
        string Type { get; set; }
        /// <summary>
        /// Only this interface carries a system link; ISurveyPoint has no counterpart.
        /// </summary>
        DRADATOR.MEPsystem MepSys { get; set; }
        double Easting { get; }
        double Northing { get; }
        double Elevation { get; }
        double EastingToDecimalFeet { get; }
        double NorthingToDecimalFeet { get; }
        double ElevationToDecimalFeet { get; }
        double EastingToDecimalMeters { get; }
        double NorthingToDecimalMeters { get; }
        double ElevationToMeters { get; }
    }
    internal interface ISurveyPoint
    {
        Point3d Location { get; set; }
        double PointNumber { get; set; }
        string Type { get; set; }
        double Easting { get; }
        double Northing { get; }
        double Elevation { get; }
        double EastingToDecimalFeet { get; }
        double NorthingToDecimalFeet { get; }
        double ElevationToDecimalFeet { get; }
        double EastingToDecimalMeters { get; }
        double NorthingToDecimalMeters { get; }
        double ElevationToMeters { get; }
    }
    public enum MepElementType
    {
        DUCT,

        PIPE,

        SLEEVE,

        CHASE,

        ELEC,

        ESLEEVE,

        SPRINK,

        FSLEEVE,

        TRAPEZE,

        WALL,

        STRAP,

        ROD,

        WIRE,

        NONE
    }
    public enum FlowOption
    {
        Option0,

        Option1,

        Option2,

        Option3
    }
    public enum LayerOption
    {
        Option0,

        Option1,

        Option2
    }
}
