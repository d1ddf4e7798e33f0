/*
 * Reads a drawing entity's pipe size and end points into a PipePart, choosing a reading path by
 * the entity's DXF class name. The constructor fills every string with "" and sets the diameter to
 * 3, so an entity that matches no path keeps those defaults. GetSize writes the fields in place
 * and returns a success flag. Each path gets the diameter from a PipeSizeInfo, entity data, a text
 * size or a built solid body. The fields may already be partly changed when it returns false.
 * ReverseEndPoints swaps the two ends afterwards when a caller needs the other direction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Hangers;
using System;
using System.Collections.Generic;

#nullable disable

namespace DRADATOR.Model
{
    public partial class PipePart : DrawingEntity
    {
        /// <summary>
        /// Comma-separated end size text from the object-info query. Only the MAPS_SOLID path sets
        /// it, and that path parses it when PipeSizeInfo gives no diameter.
        /// </summary>
        public string EndSize_;

        /// <summary>
        /// Backing value of OuterDiameter. Every successful path of GetSize writes it, and it also
        /// feeds Angle and Radius.
        /// </summary>
        private double Od_;

        /// <summary>
        /// Every string starts as "" rather than null, so the IsNullOrWhiteSpace test in GetSize
        /// sees a blank Description. Both points start at the origin.
        /// </summary>
        public PipePart(Document doc)
        {
            Document = doc;
            StartPoint = new Point3d();
            EndPoint = new Point3d();
            Description = "";
            Layer = "";
            Note = "";
            Tooltip = "";
            this.Od_ = 3;
        }

        public double OuterDiameter
        {
            get => Od_;
            set => Od_ = value;
        }

        /// <summary>
        /// Returns true when a size was found and false when the entity is rejected or any step
        /// throws. Any DXF name not listed below skips every branch and returns true with the
        /// current values.
        /// </summary>
        public bool GetSize(Entity ent, Document doc)
        {

                double parsedSize = 0;
                TypedValue[] objInfo;
                bool flag = true;
                PipeSizeInfo sizeInfo = null;
                try
                {
                    string typeName = ent.GetRXClass().DxfName;

                    if (typeName == "QPEN_PD_ENTITY" || typeName == "QPENPDCDENTITY")
                    {
                        PipeSpecRecord pipeDrawData = new PipeSpecRecord();
                        pipeDrawData.Rxload_Dxfs_MpPipeDrawData(ent.ObjectId);

                        sizeInfo = new PipeSizeInfo(ent.ObjectId);
                        // A zero diameter from PipeSizeInfo means no size there, so the size text
                        // and diameter from the loaded draw data are used instead.
                        if (sizeInfo.Diameter != 0)
                        {
                            Od_ = sizeInfo.Diameter;
                            Description = Od_.ToString();
                        }
                        else
                        {
                            Description = pipeDrawData.Size_format_dwg;
                            Od_ = pipeDrawData.DwgDia;
                        }
                        // Layer and Note both take the layer name, and the system code goes to
                        // Tooltip.
                        Layer = pipeDrawData.LayerName;
                        Note = pipeDrawData.LayerName;
                        Tooltip = pipeDrawData.SysCode;
                        Angle = Od_;
                        Radius = Angle;

                    }
                    else if (typeName == "AECB_PIPE")
                    {
                        Curve curve = ent as Curve;
                        if (curve == null)
                        {
                            return false;
                        }
                        sizeInfo = new PipeSizeInfo(ent.ObjectId);
                        // Only a positive outside diameter is taken. Otherwise Od_ and Description
                        // keep their earlier values, such as the default 3, while the end points
                        // are still read.
                        if (sizeInfo.OutsideDiameter > 0)
                        {
                            Od_ = sizeInfo.OutsideDiameter;
                            Description = Od_.ToString();
                            Angle = Od_;
                            Radius = Angle;
                        }
                        // The end points are copied before the curve is disposed.
                        StartPoint = curve.StartPoint;
                        EndPoint = curve.EndPoint;
                        curve.Dispose();

                    }
                    else if (typeName == "MAPS_SOLID")
                    {
                        string partName = "";
                        try
                        {
                            // Any failure in this query is swallowed, and the diameter is still
                            // sought below. EndSize_ then keeps its earlier value.
                            DialogResetter.Reset();
                            ResultBuffer rb_objInfoEnd = ObjectInfoQuery.Invoke(new object[] { "GTPS_GetObjInfo", ent.ObjectId });
                            objInfo = rb_objInfoEnd.AsArray();
                            partName = objInfo[2].Value.ToString();
                            EndSize_ = objInfo[3].Value.ToString();
                            rb_objInfoEnd.Dispose();
                            // A part name containing any of these words, in any letter case, makes
                            // GetSize return false at once without building a body.
                            if (partName.ToLower().Contains("straight") || partName.ToLower().Contains("oval pipe") || partName.ToLower().Contains("spiral") || partName.ToLower().Contains("round pipe") || partName.ToLower().Contains("radius") || partName.ToLower().Contains("elbow"))
                            {
                                flag = false;
                                return flag;
                            }
                        }
                        catch { }

                        RectDuctPart ductPart = new RectDuctPart(Document);
                        double diameter = 0;
                        sizeInfo = new PipeSizeInfo(ent.ObjectId);
                        if (sizeInfo.Diameter != 0)
                        {
                            diameter = sizeInfo.Diameter;
                        }
                        else
                        {
                            List<string> sizes = new List<string>();
                            // Only the first two comma-separated ends are read; a text without a
                            // comma has its one end read.
                            string[] endSizes = EndSize_.Split(new char[] { Convert.ToChar(",") });
                            // Example: "12 x 8, 10 x 6" gives the numbers 12, 8, 10 and 6. The
                            // last one, 6, becomes the diameter. An end made of a single token
                            // such as "10" is skipped because it needs more than one
                            // space-separated part.
                            for (int i = 0; i <= 1 && i < endSizes.Length; i++)
                            {
                                string[] sizeParts = endSizes[i].ToString().Trim().Split(new char[] { Convert.ToChar(" ") });
                                if (sizeParts.Length > 1)
                                {
                                    foreach (string sizePart in sizeParts)
                                    {
                                        if (double.TryParse(sizePart, out parsedSize))
                                        {
                                            sizes.Add(sizePart);
                                        }
                                    }
                                }
                            }
                            if (sizes.Count > 0)
                            {
                                double.TryParse(sizes[sizes.Count - 1], out diameter);
                            }
                        }
                        // A zero or unparsed diameter rejects the entity. Otherwise all four
                        // geometry setters get the same value before the entity data is attached
                        // and the body is created.
                        if (diameter > 0)
                        {
                            ductPart.SolidSetGeom_diameters(diameter);
                            ductPart.SolidSetGeom_radii(diameter);
                            ductPart.SolidSetGeom_sides(diameter);
                            ductPart.SolidSetGeom_corners(diameter);
                        }
                        else
                        {
                            flag = false;
                            return flag;
                        }
                        ductPart.SolidSetData_Ent_data(ent.ObjectId, 0.01, 6);
                        // End points and the outside diameter come from the built body. They are
                        // read only when body creation succeeds, and a failure returns false.
                        if (ductPart.SolidCreateBody())
                        {
                            Note = "MAPS_SOLID";
                            Od_ = ductPart.SolidGetGeom_outside_diameter();
                            var dwgDia = ductPart.SolidGetGeom_outside_diameter();
                            Description = dwgDia.ToString();
                            Tooltip = "NONE";
                            Angle = Od_;
                            Radius = Angle;
                            StartPoint = ductPart.SolidGetCen_start();
                            EndPoint = ductPart.SolidGetCen_stop();
                        }
                        else
                        {
                            flag = false;
                            return flag;
                        }
                    }
                    else if (typeName == "POLYLINE" || typeName == "3DSOLID")
                    {
                        ResultBuffer fitParentData = ent.GetXDataForApplication("CADPIPE_PIPE_FIT_PARENT");
                        if (fitParentData != null)
                        {
                            TypedValue[] fitParentValues = fitParentData.AsArray();
                            List<string> categoryIds = new List<string>(new string[] { "230", "200" });
                            // A blank category or one other than "230" or "200" marks the result
                            // false. The size and end points are still read below.
                            if (fitParentValues[3].Value.ToString() == "" || !categoryIds.Contains(fitParentValues[3].Value.ToString()))
                            {
                                flag = false;
                            }
                            // The outside diameter is the double stored in the first eight bytes
                            // of element 4 of the dimension xdata. If that element is not a byte
                            // array, the cast throws and the outer catch returns false.
                            double pipeOd = BitConverter.ToDouble((byte[])ent.GetXDataForApplication("CADPIPE_PIPE_DIMS").AsArray()[4].Value, 0);
                            Od_ = pipeOd;
                            Description = pipeOd.ToString();
                            if (typeName == "3DSOLID")
                            {
                                // For a solid, a nonzero PipeSizeInfo diameter replaces Od_, but
                                // Description keeps the xdata value.
                                sizeInfo = new PipeSizeInfo(ent.ObjectId);
                                if (sizeInfo.Diameter != 0)
                                {
                                    Od_ = sizeInfo.Diameter;
                                }
                            }
                            if (typeName == "POLYLINE")
                            {
                                try
                                {
                                    Point3dCollection snapPoints = new Point3dCollection();
                                    Point3dCollection pickPoints = new Point3dCollection();
                                    IntegerCollection geometryIds = new IntegerCollection();
                                    IntegerCollection snapGeometryIds = new IntegerCollection();
                                    geometryIds.Add(0);
                                    snapGeometryIds.Add(0);
                                    Point3d origin = new Point3d();
                                    pickPoints.Add(origin);
                                    // End-mode snap points of the polyline are collected with the
                                    // origin as the pick point. They are then split into the two
                                    // pipe ends.
                                    ent.GetObjectSnapPoints(ObjectSnapModes.ModeEnd, 0, pickPoints[0], pickPoints[0], Matrix3d.Identity, snapPoints, snapGeometryIds);
                                    Point3dCollection startEndPoints = new Point3dCollection();
                                    Point3dCollection endEndPoints = new Point3dCollection();
                                    // The first snap point seeds the start end. Any point within
                                    // 1.15 times the diameter of it joins the start end, and the
                                    // rest form the far end. Example: Od_ = 4 gives a 4.6 limit.
                                    startEndPoints.Add(snapPoints[0]);
                                    snapPoints.RemoveAt(0);
                                    foreach (Point3d current in snapPoints)
                                    {
                                        if (current.DistanceTo(startEndPoints[0]) <= Od_ + (Od_ * 0.15))
                                        {
                                            startEndPoints.Add(current);
                                        }
                                        else
                                        {
                                            endEndPoints.Add(current);
                                        }
                                    }
                                    Point3d first = startEndPoints[0];
                                    Point3d farthest = first;
                                    startEndPoints.RemoveAt(0);
                                    double maxDistance = 0;
                                    foreach (Point3d point in startEndPoints)
                                    {
                                        double distanceTo = first.DistanceTo(point);
                                        if (distanceTo > maxDistance)
                                        {
                                            maxDistance = distanceTo;
                                            farthest = point;
                                        }
                                    }
                                    // The end point is the midpoint between an end's first snap
                                    // point and the point in its group farthest from it, which is
                                    // the pipe axis when those two lie across the pipe. An end
                                    // with only one point uses that point itself.
                                    StartPoint = new LineSegment3d(first, farthest).MidPoint;
                                    // If no point fell outside the limit, this index throws. The
                                    // empty catch then leaves StartPoint set and EndPoint
                                    // unchanged.
                                    first = endEndPoints[0];
                                    farthest = first;
                                    endEndPoints.RemoveAt(0);
                                    maxDistance = 0;
                                    foreach (Point3d point in endEndPoints)
                                    {
                                        double distanceTo = first.DistanceTo(point);
                                        if (distanceTo > maxDistance)
                                        {
                                            maxDistance = distanceTo;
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
                        // Insulation data changes only solids. A nonzero PipeSizeInfo diameter
                        // overwrites the size and Description and sets Note.
                        ResultBuffer insulationData = ent.GetXDataForApplication("CPPIPE_INSULATION");
                        if (insulationData != null)
                        {
                            if (typeName == "3DSOLID")
                            {
                                sizeInfo = new PipeSizeInfo(ent.ObjectId);
                                if (sizeInfo.Diameter != 0)
                                {
                                    Od_ = sizeInfo.Diameter;
                                    Description = Od_.ToString();
                                    Note = "CadPipeInsulation";
                                }
                            }
                        }
                        // A polyline or solid that yielded no size text is rejected, for example
                        // one with neither fit-parent xdata nor a usable insulation diameter.
                        if (string.IsNullOrWhiteSpace(Description))
                        {
                            return false;
                        }
                    }

                }
                catch (Exception exception)
                {
                    // The message goes to the active document's editor, which need not be the
                    // Document field.
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nGetSize:" + exception.ToString());
                    return false;
                }
                return flag;
            }

        /// <summary>
        /// Swaps the two ends through a temporary copy of EndPoint, so each point moves to the
        /// other end.
        /// </summary>
        public void ReverseEndPoints()
        {
            Point3d startPoint = EndPoint;
            EndPoint = StartPoint;
            StartPoint = startPoint;
        }
    }
}
