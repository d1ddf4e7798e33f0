/*
 * Reads a drawing entity into a DuctPart, either as a straight duct run through GetDuctPartFromEnt
 * or as a hanger or location point through GetHangerPartFromEnt. Both methods open the entity
 * read-only in their own transaction, switch on its DXF class name and fill the shared text fields
 * and geometry. They return false for anything they do not accept or that throws. Duct data comes
 * from application data stored on the entity, from helper part classes whose results are copied
 * across, or from an object query whose size text ParseSizeString turns into widths and heights.
 * ReverseEndPoints and CompareTo then work on the stored end points only.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using GTP_Entity;
using GTP_FireSprinkler.DRADATOR;
using DRADATORVar.DRADATOR;
using JalreTec;
using Hangers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using BlockATTProp = Autodesk.AutoCAD.DatabaseServices.AttributeReference;

namespace DRADATOR.Model
{
    public partial class DuctPart : DrawingEntity, System.IComparable<DuctPart>
    {
        /// <summary>
        /// Text and value fields for the part. In the MAPS_SOLID branches they come from fixed
        /// positions of the object query result: 0 item number, 1 PipePts_, 2 Desc_, 3 EndSize_, 5
        /// Service_ and 7 Elev_. ItmNum_ and Service_ are read only on the hanger path.
        /// </summary>
        public string ItmNum_;
        public string PipePts_;
        public string Desc_;
        public string EndSize_;
        public double LenAng_;
        public string Service_;
        public string Section_;
        public string Elev_;
        public string Area_;
        public double Weight_;
        public string Notes_;
        public bool isHanger_;
        /// <summary>
        /// Set by every branch of GetHangerPartFromEnt that accepts the entity. The MAPS_SOLID
        /// branches of both methods also set it before their checks, so it can hold an id even
        /// after a false return.
        /// </summary>
        public ObjectId ObjId_;

        /// <summary>
        /// Backing field for RoundDuct. It is set true by the round CADPIPE branch and is otherwise
        /// copied from the helper part that supplied the geometry.
        /// </summary>
        private bool roundDuct_;
        public bool RoundDuct
        {
            get { return roundDuct_; }
            set { roundDuct_ = value; }
        }

        /// <summary>
        /// DXF class name of the last entity read. It is assigned before the switch, so it stays
        /// set even when the read returns false.
        /// </summary>
        public string dxfName_;
        /// <summary>
        /// Start and end cross-section sizes are kept apart. Branches that read a single size from
        /// entity data copy start to end, while helper-backed branches copy all four as the helper
        /// reports them. Zero means no size was found.
        /// </summary>
        private double startWidth_;
        private double endWidth_;
        private double startHeight_;
        private double endHeight_;
        public double StartWidth
        {
            get
            {
                return startWidth_;
            }

            set
            {
                startWidth_ = value;
            }
        }
        public double EndWidth
        {
            get
            {
                return endWidth_;
            }

            set
            {
                endWidth_ = value;
            }
        }
        public double StartHeight
        {
            get
            {
                return startHeight_;
            }

            set
            {
                startHeight_ = value;
            }
        }
        public double EndHeight
        {
            get
            {
                return endHeight_;
            }

            set
            {
                endHeight_ = value;
            }
        }

        /// <summary>
        /// Every string starts empty and every size at zero. Later concatenation, ToLower and
        /// Contains calls therefore never see null, and an unread size stays recognisable as zero.
        /// </summary>
        public DuctPart(Document doc)
        {
            Document = doc;
            StartPoint = new Point3d(0.0, 0.0, 0.0);
            EndPoint = new Point3d(0.0, 0.0, 0.0);
            Description = "";
            Layer = "";
            Note = "";
            Tooltip = "";
            startHeight_ = 0;
            startWidth_ = 0;
            endHeight_ = 0;
            endWidth_ = 0;
            roundDuct_ = false;

            ItmNum_ = "";
            PipePts_ = "";
            Desc_ = "";
            EndSize_ = "";
            LenAng_ = 0;
            Service_ = "";
            Section_ = "";
            Elev_ = "";
            Area_ = "";
            Weight_ = 0;
            Notes_ = "";
            dxfName_ = "";
            isHanger_ = false;
        }
        /// <summary>
        /// Accepts only straight duct runs. It opens the entity read-only, switches on its DXF name
        /// and returns true only when a branch breaks out of the switch, which is also the only
        /// path that commits. minLength and defaultSize are passed on to the helper classes, while
        /// the POLYLINE and 3DSOLID branches read points directly and check only for a nonzero plan
        /// extent. Any exception, including a null entity, a failed point cast or an index past the
        /// end of the data, lands in the catch and gives false.
        /// </summary>
        public bool GetDuctPartFromEnt(ObjectId idObj, double defaultSize, double minLength)
        {
            double tempVal = -1;
            // Early returns inside the switch leave this using block without Commit. Disposing an
            // uncommitted transaction aborts it, so only a successful read commits.
            using (Transaction acTrans = Document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    tempVal = -1;
                    Entity ent = acTrans.GetObject(idObj, OpenMode.ForRead) as Entity;
                    dxfName_ = ent.GetRXClass().DxfName;
                    switch (dxfName_)
                    {
                        case "POLYLINE":
                            {
                                TypedValue[] tvs;
                                // Group data stored under this application name drives the branch,
                                // and without it the polyline is rejected. Position 2 must hold
                                // one of the listed parent codes, and positions 15 and 16 give
                                // width and height.
                                ResultBuffer groupData = EntityUtils.GetEntRData(ent, "CADPIPE_CTRAY_PARENT");
                                if (groupData != null)
                                {
                                    tvs = groupData.AsArray();
                                    List<string> allowedParents = new List<string> { "2000" };
                                    if (tvs[2].Value.ToString() == "" || !allowedParents.Contains(tvs[2].Value.ToString()))
                                        return false;

                                    tempVal = -1;
                                    // TryParse writes 0 on failure, so the test below skips both
                                    // unparsable and non-positive values and leaves the
                                    // constructor's zero in place.
                                    double.TryParse(tvs[15].Value.ToString(), out tempVal);
                                    if (tempVal > 0)
                                        this.StartWidth = tempVal;

                                    tempVal = -1;
                                    double.TryParse(tvs[16].Value.ToString(), out tempVal);
                                    if (tempVal > 0)
                                        this.StartHeight = tempVal;

                                    // Only one size is read, so the end sizes copy the start sizes
                                    // and the section is constant along the run.
                                    this.EndWidth = this.StartWidth;
                                    this.EndHeight = this.StartHeight;
                                }
                                else
                                    return false;

                                // Positions 38 and 39 must hold Point3d values. Anything else
                                // makes the cast throw, and the catch returns false.
                                Point3d tempPnt = (Point3d)tvs[38].Value;
                                StartPoint = new Point3d(tempPnt.X, tempPnt.Y, tempPnt.Z);

                                tempPnt = (Point3d)tvs[39].Value;
                                EndPoint = new Point3d(tempPnt.X, tempPnt.Y, tempPnt.Z);

                                // Compares plan position only, truncated toward zero. For example,
                                // (10.4, 5.9, 0) and (10.8, 5.1, 100) both become (10, 5), so a
                                // vertical run, or one shorter than a unit in both X and Y, is
                                // rejected.
                                if ((int)StartPoint.X == (int)EndPoint.X && (int)StartPoint.Y == (int)EndPoint.Y)
                                    return false;

                                break;
                            }
                        case "INSERT":
                            {
                                BlockReference br = ent as BlockReference;
                                // Any block reference for which IsNull reports false is rejected,
                                // so block references are never read as duct here.
                                if (!br.IsNull())
                                {
                                    BlockTableRecord blk = (BlockTableRecord)acTrans.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                                    return false;
                                }
                                break;
                            }
                        case "QPENDDENTITYRNDSTR":
                        case "QPENDDENTITYRECTDUCT":
                            {
                                QuickPenDuctPart qpPart = new QuickPenDuctPart(Document);
                                // The helper's shape is chosen from the DXF name before it reads
                                // the entity. Its results are copied only when it is valid, at
                                // least minLength long and straight; every other outcome reaches
                                // the return false below.
                                qpPart.Shape = dxfName_ == "QPENDDENTITYRECTDUCT" ? DuctShape.shRectangular : DuctShape.shRound;
                                qpPart.GetFitPartFromEnt(idObj, defaultSize, minLength);
                                if (qpPart.IsValid)
                                {
                                    if (qpPart.Length_ >= minLength)
                                    {
                                        if (qpPart.IsStraight)
                                        {
                                            StartPoint = qpPart.StartPoint;
                                            EndPoint = qpPart.EndPoint;
                                            StartWidth = qpPart.StartWidth;
                                            StartHeight = qpPart.StartHeight;
                                            EndWidth = qpPart.EndWidth;
                                            EndHeight = qpPart.EndHeight;
                                            RoundDuct = qpPart.RoundDuct;
                                            break;
                                        }
                                    }
                                }
                                return false;
                            }
                        case "MAPS_SOLID":
                            {
                                DialogResetter.Reset();
                                RectDuctPart sj = new RectDuctPart(Document);

                                // If the query throws, the inner catch swallows it and this
                                // one-element array remains. Reading index 1 below then throws,
                                // and the outer catch returns false.
                                ResultBuffer acRbFromEnt = new ResultBuffer();
                                TypedValue[] acTypValAr = new TypedValue[1];

                                try
                                {
                                    acRbFromEnt = ObjectInfoQuery.Invoke(new object[2] { "GTPS_GetObjInfo", idObj });
                                    acTypValAr = acRbFromEnt.AsArray();
                                }
                                catch (System.Exception)
                                {
                                }

                                PipePts_ = acTypValAr[1].Value.ToString();
                                Desc_ = acTypValAr[2].Value.ToString();
                                EndSize_ = acTypValAr[3].Value.ToString();
                                Elev_ = acTypValAr[7].Value.ToString();

                                acRbFromEnt.Dispose();

                                // The order of tests matters. Any description containing "elbow"
                                // is rejected first. "oval" counts only together with "pipe" or
                                // "spiral" and otherwise falls through, so "Oval Spiral" is oval,
                                // "Spiral" is round and "Oval Straight" is rectangular. An empty
                                // description defaults to rectangular, text matching none of the
                                // lists is rejected, and matching is case-insensitive through
                                // ToLower.
                                if (string.IsNullOrWhiteSpace(Desc_))
                                    sj.Shape = DuctShape.shRectangular;
                                else if (Desc_.ToLower().Contains("elbow"))
                                {
                                    return false;
                                }
                                else if (Desc_.ToLower().Contains("oval") &&
                                    (Desc_.ToLower().Contains("pipe") ||
                                    Desc_.ToLower().Contains("spiral")))
                                    sj.Shape = DuctShape.shOval;
                                else if (Desc_.ToLower().Contains("spiral") ||
                                    Desc_.ToLower().Contains("round pipe") ||
                                    Desc_.ToLower().Contains("le pipe") ||
                                    Desc_.ToLower().Contains("buy"))
                                    sj.Shape = DuctShape.shRound;
                                else if (Desc_.ToLower().Contains("straight") ||
                                    Desc_.ToLower().Contains("sj-2l") ||
                                    Desc_.ToLower().Contains("sj-4pc") ||
                                    Desc_.ToLower().Contains("duct"))
                                    sj.Shape = DuctShape.shRectangular;
                                else
                                    return false;

                                // Set before the size and geometry checks, so a part rejected
                                // below still carries this id.
                                this.ObjId_ = idObj;

                                // A positive catalogue width wins over the size text. A missing
                                // catalogue height is taken to equal the width, giving a square or
                                // round section.
                                PipeSizeInfo pipeSize = new PipeSizeInfo(ent.ObjectId);
                                if (pipeSize.Width > 0)
                                {
                                    sj.StartWidth = pipeSize.Width;
                                    sj.EndWidth = pipeSize.Width;
                                    if (pipeSize.Height > 0)
                                    {
                                        sj.StartHeight = pipeSize.Height;
                                        sj.EndHeight = pipeSize.Height;
                                    }
                                    else
                                    {
                                        sj.StartHeight = pipeSize.Width;
                                        sj.EndHeight = pipeSize.Width;
                                    }

                                    double SW, SH, EW, EH;
                                    // The parsed start size replaces catalogue values only where
                                    // they differ by more than 2. If the parsed pair matches the
                                    // catalogue pair swapped within 2, both are cleared so nothing
                                    // changes: catalogue 12x8 with text "8x12" stays 12x8. With
                                    // text "18x10", width becomes 18 (a difference of 6) while
                                    // height stays 8 (a difference of exactly 2). Parsed end sizes
                                    // are ignored in this branch.
                                    if (ParseSizeString(out SW, out SH, out EW, out EH, EndSize_, sj.Shape))
                                    {
                                        if (SH > 0 && SW > 0)
                                        {
                                            if (Math.Abs(pipeSize.Height - SW) < 2)
                                            {
                                                if (Math.Abs(pipeSize.Width - SH) < 2)
                                                {
                                                    SH = 0;
                                                    SW = 0;
                                                }
                                            }
                                        }
                                        if (SH > 0)
                                        {
                                            if (Math.Abs(pipeSize.Height - SH) > 2)
                                            {
                                                sj.StartHeight = SH;
                                                sj.EndHeight = SH;
                                            }
                                        }
                                        if (SW > 0)
                                        {
                                            if (Math.Abs(pipeSize.Width - SW) > 2)
                                            {
                                                sj.StartWidth = SW;
                                                sj.EndWidth = SW;
                                            }
                                        }
                                    }

                                    // The catalogue shape overrides the description-based shape,
                                    // but only after ParseSizeString has already used the
                                    // description shape. Any other catalogue shape leaves the
                                    // description shape unchanged.
                                    if (pipeSize.Shape == DuctShape.shRectangular)
                                        sj.Shape = DuctShape.shRectangular;
                                    else if (pipeSize.Shape == DuctShape.shOval)
                                        sj.Shape = DuctShape.shOval;
                                    else if (pipeSize.Shape == DuctShape.shRound)
                                        sj.Shape = DuctShape.shRound;
                                }
                                else
                                {
                                    double SW, SH, EW, EH;
                                    // Without a catalogue width, the parsed start and end sizes
                                    // are used as they are. If parsing fails, the part keeps the
                                    // sizes it was created with.
                                    if (ParseSizeString(out SW, out SH, out EW, out EH, EndSize_, sj.Shape))
                                    {
                                        sj.StartWidth = SW;
                                        sj.StartHeight = SH;
                                        sj.EndWidth = EW;
                                        sj.EndHeight = EH;
                                    }
                                }

                                sj.GetFitPartFromEnt(idObj, defaultSize, minLength);
                                if (sj.IsValid)
                                {
                                    // This branch allows 0.1 below minLength, unlike the other
                                    // helper branches, which require the full length.
                                    if (sj.Length_ >= minLength - 0.1)
                                    {
                                        if (sj.IsStraight)
                                        {
                                            StartPoint = sj.StartPoint;
                                            EndPoint = sj.EndPoint;
                                            StartWidth = sj.StartWidth;
                                            StartHeight = sj.StartHeight;
                                            EndWidth = sj.EndWidth;
                                            EndHeight = sj.EndHeight;
                                            RoundDuct = sj.RoundDuct;
                                            break;
                                        }
                                    }
                                }
                                return false;
                            }
                        case "SDSFITTING":
                        case "SDSSOLID":
                            {
                                // Same acceptance rule as the QuickPen branch, using the fitting
                                // helper for both DXF names.
                                FittingPart sdsFit = new FittingPart(Document);
                                sdsFit.GetFitPartFromEnt(idObj, defaultSize, minLength);
                                if (sdsFit.IsValid)
                                {
                                    if (sdsFit.Length_ >= minLength)
                                    {
                                        if (sdsFit.IsStraight)
                                        {
                                            StartPoint = sdsFit.StartPoint;
                                            EndPoint = sdsFit.EndPoint;
                                            StartWidth = sdsFit.StartWidth;
                                            StartHeight = sdsFit.StartHeight;
                                            EndWidth = sdsFit.EndWidth;
                                            EndHeight = sdsFit.EndHeight;
                                            RoundDuct = sdsFit.RoundDuct;
                                            break;
                                        }
                                    }
                                }
                                return false;
                            }
                        case "PRCD_FITTING":
                            {
                                // Same acceptance rule as the QuickPen branch, using the HVAC
                                // fitting helper.
                                HvacFittingPart mepFi = new HvacFittingPart(Document);
                                mepFi.GetFitPartFromEnt(idObj, defaultSize, minLength);
                                if (mepFi.IsValid)
                                {
                                    if (mepFi.Length_ >= minLength)
                                    {
                                        if (mepFi.IsStraight)
                                        {
                                            StartPoint = mepFi.StartPoint;
                                            EndPoint = mepFi.EndPoint;
                                            StartWidth = mepFi.StartWidth;
                                            StartHeight = mepFi.StartHeight;
                                            EndWidth = mepFi.EndWidth;
                                            EndHeight = mepFi.EndHeight;
                                            RoundDuct = mepFi.RoundDuct;
                                            break;
                                        }
                                    }
                                }
                                return false;
                            }
                        case "ENGCENTITY":
                            {
                                // Same copy rule as the other helper branches, with length and
                                // straightness tested together.
                                BenchmarkHangerPart benchPart = new BenchmarkHangerPart(Document);
                                benchPart.GetFitPartFromEnt(idObj, defaultSize, minLength);
                                if (benchPart.IsValid)
                                {
                                    if (benchPart.Length_ >= minLength && benchPart.IsStraight)
                                    {
                                        StartPoint = benchPart.StartPoint;
                                        EndPoint = benchPart.EndPoint;
                                        StartWidth = benchPart.StartWidth;
                                        StartHeight = benchPart.StartHeight;
                                        EndWidth = benchPart.EndWidth;
                                        EndHeight = benchPart.EndHeight;
                                        RoundDuct = benchPart.RoundDuct;
                                        break;
                                    }
                                }
                                return false;
                            }
                        case "3DSOLID":
                            {
                                TypedValue[] tvs;
                                // Rectangular data is tried first, with its own parent codes.
                                // Round data is tried only when no rectangular data exists.
                                ResultBuffer groupData = EntityUtils.GetEntRData(ent, "CADPIPE_HVAC_RCT_PARENT");
                                if (groupData != null)
                                {
                                    tvs = groupData.AsArray();

                                    List<string> allowedParents = new List<string> { "54", "59" };
                                    if (tvs[2].Value.ToString() == "" || !allowedParents.Contains(tvs[2].Value.ToString()))
                                        return false;

                                    tempVal = -1;
                                    double.TryParse(tvs[15].Value.ToString(), out tempVal);
                                    if (tempVal > 0)
                                        this.StartWidth = tempVal;

                                    tempVal = -1;
                                    double.TryParse(tvs[16].Value.ToString(), out tempVal);
                                    if (tempVal > 0)
                                        this.StartHeight = tempVal;

                                    this.EndWidth = this.StartWidth;
                                    this.EndHeight = this.StartHeight;
                                }
                                else
                                {
                                    groupData = EntityUtils.GetEntRData(ent, "CADPIPE_HVAC_RND_PARENT");
                                    if (groupData != null)
                                    {
                                        // Set before the parent code check, so a rejected round
                                        // solid still leaves RoundDuct true on this object.
                                        RoundDuct = true;

                                        tvs = groupData.AsArray();

                                        List<string> allowedParents = new List<string> { "54", "59", "60", "77" };
                                        if (tvs[2].Value.ToString() == "" || !allowedParents.Contains(tvs[2].Value.ToString()))
                                            return false;

                                        tempVal = -1;
                                        double.TryParse(tvs[15].Value.ToString(), out tempVal);
                                        if (tempVal != -1)
                                            StartWidth = tempVal;

                                        // A round section has one diameter, so all four sizes take
                                        // the start width.
                                        this.StartHeight = this.StartWidth;
                                        this.EndWidth = this.StartWidth;
                                        this.EndHeight = this.StartWidth;
                                    }
                                    else
                                        return false;
                                }

                                Point3d tempPnt = (Point3d)tvs[38].Value;
                                StartPoint = new Point3d(tempPnt.X, tempPnt.Y, tempPnt.Z);

                                tempPnt = (Point3d)tvs[39].Value;
                                EndPoint = new Point3d(tempPnt.X, tempPnt.Y, tempPnt.Z);

                                // Same plan-extent test as the POLYLINE branch.
                                if ((int)StartPoint.X == (int)EndPoint.X && (int)StartPoint.Y == (int)EndPoint.Y)
                                    return false;

                                break;
                            }
                        // Any DXF name not listed above is rejected.
                        default:
                            return false;
                    }

                    // Reached only when a branch breaks out of the switch.
                    acTrans.Commit();
                }
                catch (System.Exception)
                {
                    acTrans.Abort();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pulls numbers out of a size string such as "12x8, 10x6" and returns start and end width
        /// and height. Only the first two comma-separated fields are read. The words are walked from last to
        /// first, so numbers are collected in reverse word order. A string without a comma has
        /// only its single field read.
        /// </summary>
        private bool ParseSizeString(out double SW, out double SH, out double EW, out double EH, string sizestr, DuctShape shape)
        {
            // Outputs are zeroed first, so every false return leaves all four at zero.
            SW = SH = EW = EH = 0;
            if (string.IsNullOrWhiteSpace(sizestr))
                return false;

            List<string> sizeInfo = new List<string>();
            // Example: "12x8, 10x6" gives the fields "12x8" and " 10x6". A third field would be
            // ignored because of the loop limit.
            string[] tempParaArr = sizestr.Split(',');
            double dblTemp = -1;
            for (int i = 0; i <= 1 && i < tempParaArr.Length; i++)
            {
                // Within a field, words are split on single spaces and read from last to first. So
                // "12 x 8" yields 8 and then 12, which makes SW 8 and SH 12.
                string[] wh = tempParaArr[i].Trim().Split(' ');
                if (wh.Length > 0)
                {
                    for (int j = wh.Length - 1; j >= 0; j--)
                    {

                        // The capture group keeps the matched numbers in the split result. "12x8"
                        // splits into "", "12", "x", "8", "", and only the numeric pieces pass
                        // TryParse.
                        foreach (string item in Regex.Split(wh[j], "(\\d+\\.?\\d*|\\.\\d+)"))
                            if (double.TryParse(item, out dblTemp))
                                sizeInfo.Add(item);
                    }
                }
            }

            // Two numbers give a constant section: "12x8" yields SW 12 and SH 8, with the same end
            // size. A round shape here still takes SH from the second number.
            if (sizeInfo.Count == 2)
            {
                bool parseSWH = double.TryParse(sizeInfo[0], out SW);
                double.TryParse(sizeInfo[1], out SH);

                EW = SW;
                EH = SH;
            }
            else if (sizeInfo.Count == 4)
            {
                // Four numbers, such as "12x8, 10x6", keep only the first pair for rectangular and
                // oval shapes (12x8 at both ends) and only the first number for round. Any other
                // shape returns true with all zeros.
                if (shape == DuctShape.shRectangular ||
                    shape == DuctShape.shOval)
                {
                    bool parseSWH = double.TryParse(sizeInfo[0], out SW);
                    double.TryParse(sizeInfo[1], out SH);

                    EW = SW;
                    EH = SH;
                }
                else if (shape == DuctShape.shRound)
                {
                    bool parseSWH = double.TryParse(sizeInfo[0], out SW);
                    SH = SW;

                    EW = SW;
                    EH = SH;
                }
            }
            else if (sizeInfo.Count == 8)
            {
                // Eight numbers read positions 2 and 3 for the start and positions 6 and 7 for the
                // end. Oval swaps each pair, so its width takes the later number. Round takes
                // position 0 for everything, and any other shape returns true with all zeros.
                if (shape == DuctShape.shRectangular)
                {
                    bool parseSW = double.TryParse(sizeInfo[2], out SW);
                    bool parseSH = double.TryParse(sizeInfo[3], out SH);
                    bool parseEW = double.TryParse(sizeInfo[6], out EW);
                    bool parseEH = double.TryParse(sizeInfo[7], out EH);
                }
                else if (shape == DuctShape.shOval)
                {
                    bool parseSH = double.TryParse(sizeInfo[3], out SW);
                    bool parseSW = double.TryParse(sizeInfo[2], out SH);
                    bool parseEH = double.TryParse(sizeInfo[7], out EW);
                    bool parseEW = double.TryParse(sizeInfo[6], out EH);
                }
                else if (shape == DuctShape.shRound)
                {
                    bool parseSWH = double.TryParse(sizeInfo[0], out SW);
                    SH = SW;

                    EW = SW;
                    EH = SH;
                }
            }
            else if (sizeInfo.Count > 4)
            {
                // Five to seven numbers, or more than eight, fall here and use the first pair as
                // in the four-number case. Only this branch rejects an unknown shape.
                if (shape == DuctShape.shRectangular ||
                    shape == DuctShape.shOval)
                {
                    double.TryParse(sizeInfo[0], out SW);
                    bool parseSH = double.TryParse(sizeInfo[1], out SH);

                    EW = SW;
                    EH = SH;
                }
                else if (shape == DuctShape.shRound)
                {
                    bool parseSWH = double.TryParse(sizeInfo[0], out SW);
                    SH = SW;

                    EW = SW;
                    EH = SH;

                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Zero, one or three numbers cannot be read as sizes.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether the entity is a hanger or a location point, and fills Desc_ and ObjId_,
        /// plus geometry for some kinds. Every accepting branch returns true from inside the switch
        /// without Commit, so the transaction is aborted on disposal. The commit below is reached
        /// only on the way to false, and exceptions return false after Abort.
        /// </summary>
        public bool GetHangerPartFromEnt(ObjectId idObj)
        {
            Tolerance tol = new Tolerance(0.00001, 0.00001);
            using (Transaction acTrans = Document.Database.TransactionManager.StartTransaction())
            {
                // Used only by the location-point branch, which fills it with the entity's extent
                // points.
                Point3dCollection acPnt3DCol = Point3dEx.Point3dCol;
                try
                {
                    Entity ent = acTrans.GetObject(idObj, OpenMode.ForRead) as Entity;
                    dxfName_ = ent.GetRXClass().DxfName;
                    EntFiler entFil = EntFiler.Create;
                    switch (dxfName_)
                    {
                        case "INSERT":
                            {
                                BlockReference br = ent as BlockReference;
                                if (!br.IsNull())
                                {
                                    Autodesk.AutoCAD.DatabaseServices.AttributeCollection attRefsColl = br.AttributeCollection;
                                    foreach (ObjectId attRefId in attRefsColl)
                                    {
                                        BlockATTProp attRef = (BlockATTProp)acTrans.GetObject(attRefId, OpenMode.ForRead);

                                        // Tag and value matching are case-insensitive through
                                        // ToUpper. The first CATEGORY attribute equal to HANGER
                                        // accepts the block; a block without one breaks out and
                                        // returns false.
                                        if (string.Compare(attRef.Tag.ToUpper(), "CATEGORY") == 0)
                                        {
                                            if (attRef.TextString.ToUpper() == "HANGER")
                                            {
                                                ObjId_ = idObj;
                                                Desc_ = "FireSprink Hanger";
                                                Note = "FireSprink Hanger";

                                                string descVal = "", sizeVal = "";
                                                // A second pass over all attributes picks up
                                                // DESCRIPTION and SIZE. When a tag repeats, the last
                                                // one wins.
                                                foreach (ObjectId attRefId2 in attRefsColl)
                                                {
                                                    BlockATTProp attRef2 = (BlockATTProp)acTrans.GetObject(attRefId2, OpenMode.ForRead);
                                                    if (string.Compare(attRef2.Tag.ToUpper(), "DESCRIPTION") == 0)
                                                    {
                                                        descVal = attRef2.TextString;
                                                    }
                                                    if (string.Compare(attRef2.Tag.ToUpper(), "SIZE") == 0)
                                                    {
                                                        sizeVal = attRef2.TextString;
                                                    }
                                                }

                                                // Size comes first: size "2" with description
                                                // "Clevis" gives "2 Clevis". With only a size the
                                                // text keeps a trailing space, and with neither the
                                                // fixed hanger text stays.
                                                if (descVal != "" || sizeVal != "")
                                                    Desc_ = $"{sizeVal} {descVal}";

                                                return true;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case "CIRCLE":
                        case "LWPOLYLINE":
                        case "AEC_MASS_ELEM":
                        case "POINT":
                            {
                                // Shapes carrying either kind of CADPIPE child data are rejected.
                                // Only bare circles, polylines, mass elements and points become
                                // location points.
                                ResultBuffer rbTemp = EntityUtils.GetEntRData(ent, "CADPIPE_HANGER_CHILD");
                                if (rbTemp.IsNull())
                                    rbTemp = EntityUtils.GetEntRData(ent, "CADPIPE_PIPE_FIT_CHILD");

                                if (!rbTemp.IsNull())
                                    return false;

                                Desc_ = "Location Point";
                                ObjId_ = idObj;
                                ent.GeomExtents(acPnt3DCol);
                                StartPoint = acPnt3DCol[0];
                                // The end point is the middle extent point, so 8 points give index
                                // 4. Math.Round rounds half to even, so 5 points give round(2.5) =
                                // 2 and 3 points give round(1.5) = 2. An empty collection makes
                                // the index read throw, and the catch returns false.
                                EndPoint = acPnt3DCol[acPnt3DCol.Count > 1 ? (int)Math.Round(acPnt3DCol.Count / 2.0) : 0];

                                StartWidth = 0;
                                StartHeight = 0;
                                EndWidth = 0;
                                EndHeight = 0;
                                RoundDuct = false;

                                return true;
                            }
                        case "3DSOLID":
                            {
                                // Any 3D solid is accepted here; the CADPIPE data only chooses
                                // between the two description texts.
                                ResultBuffer rbTemp = EntityUtils.GetEntRData(ent, "CADPIPE_HANGER_CHILD");
                                if (rbTemp.IsNull())
                                    rbTemp = EntityUtils.GetEntRData(ent, "CADPIPE_HANGER_PARENT");

                                if (!rbTemp.IsNull())
                                    Desc_ = "CadPipe Hanger";
                                else
                                    Desc_ = "3D Solid Hanger";
                                ObjId_ = idObj;

                                // A fresh RectDuctPart is created without reading the entity. The
                                // hanger therefore takes that object's initial points and sizes
                                // rather than the solid's geometry.
                                RectDuctPart sj = new RectDuctPart(Document);

                                StartPoint = sj.StartPoint;
                                EndPoint = sj.EndPoint;

                                StartWidth = sj.StartWidth;
                                StartHeight = sj.StartHeight;
                                EndWidth = sj.EndWidth;
                                EndHeight = sj.EndHeight;
                                RoundDuct = sj.RoundDuct;

                                return true;
                            }
                        case "MAPS_SOLID":
                            {
                                DialogResetter.Reset();

                                try
                                {
                                    // A failed query is swallowed, and the fields keep whatever
                                    // they held before this call.
                                    ResultBuffer rbMySession = ObjectInfoQuery.Invoke(new object[2]
                                    {"GTPS_GetObjInfo", idObj});

                                    TypedValue[] tVal = rbMySession.AsArray();
                                    ItmNum_ = tVal[0].Value.ToString();
                                    PipePts_ = tVal[1].Value.ToString();
                                    Desc_ = tVal[2].Value.ToString();
                                    EndSize_ = tVal[3].Value.ToString();
                                    Service_ = tVal[5].Value.ToString();
                                    Elev_ = tVal[7].Value.ToString();

                                    rbMySession.Dispose();
                                }
                                catch (System.Exception)
                                {

                                }

                                ObjId_ = idObj;
                                if (!string.IsNullOrWhiteSpace(Desc_))
                                {
                                    // The comparison is exact and case-sensitive. Any non-empty
                                    // description other than "Straight" is taken as a hanger,
                                    // while straights and empty descriptions return false.
                                    if (Desc_ != "Straight")
                                    {
                                        RectDuctPart sj = new RectDuctPart(Document);
                                        StartPoint = sj.StartPoint;
                                        EndPoint = sj.EndPoint;
                                        StartWidth = sj.StartWidth;
                                        StartHeight = sj.StartHeight;
                                        EndWidth = sj.EndWidth;
                                        EndHeight = sj.EndHeight;
                                        RoundDuct = sj.RoundDuct;

                                        // The item number is appended before the service. With
                                        // both options on, description "Clevis", item "17" and
                                        // service "SA" give "Clevis 17 SA".
                                        if (ActiveDocumentProvider.GetCurrent().ShowItemNumber)
                                        {
                                            Desc_ = $"{Desc_} {ItmNum_}";
                                        }

                                        if (ActiveDocumentProvider.GetCurrent().ShowService)
                                        {
                                            Desc_ = $"{Desc_} {Service_}";
                                        }

                                        return true;
                                    }
                                }
                                return false;
                            }
                        // Accepted by DXF name alone; no geometry or size is read.
                        case "PRCD_HANGER":
                            {
                                Desc_ = "Practicad Hanger";
                                ObjId_ = idObj;
                                return true;
                            }
                        case "QPEN_PD_ENTITY":
                        case "QPENPDCDENTITY":
                            {
                                // The collected string fields are tested in the order 0, 5, 4, and
                                // the first match decides the description text. Field 0 matches
                                // any text containing ROD, while fields 5 and 4 need ROD_HANGER
                                // exactly, ignoring case.
                                entFil.CollectFilePlanData(ent);
                                if (entFil.entStrings[0].ToUpper().Contains("ROD") ||
                                    entFil.entStrings[0].ToUpper().Contains("DECK-INSERT") ||
                                    entFil.entStrings[0].ToUpper().Contains("SLV"))
                                {
                                    Desc_ = entFil.entStrings[1];

                                    ObjId_ = idObj;
                                    return true;
                                }
                                if (entFil.entStrings[5].ToUpper() == "ROD_HANGER" ||
                                    entFil.entStrings[5].ToUpper().Contains("DECK-INSERT") ||
                                    entFil.entStrings[5].ToUpper().Contains("SLV"))
                                {
                                    double tempVal = entFil.entDoubles.GetVal(44);
                                    // Rounded to three places before formatting, so 0.37549
                                    // becomes 0.375 and the text ends in "0.375in".
                                    tempVal = Math.Round(tempVal, 3);
                                    Desc_ = $"{entFil.entStrings[29]} {entFil.entStrings[6]} {tempVal}in";

                                    ObjId_ = idObj;
                                    return true;
                                }
                                if (entFil.entStrings[4].ToUpper() == "ROD_HANGER" ||
                                    entFil.entStrings[4].ToUpper().Contains("DECK-INSERT") ||
                                    entFil.entStrings[4].ToUpper().Contains("SLV"))
                                {
                                    double tempVal = entFil.entDoubles.GetVal(1);
                                    tempVal = Math.Round(tempVal, 3);
                                    Desc_ = $"{entFil.entStrings[4]} {tempVal}in";

                                    ObjId_ = idObj;
                                    return true;
                                }

                                return false;
                            }
                        case "ENGCENTITY":
                            {
                                // Every such entity is accepted as a hanger with a fixed
                                // description.
                                entFil.CollectFilePlanData(ent);
                                Desc_ = "Benchmark Hanger";
                                ObjId_ = idObj;
                                return true;
                            }
                        default:
                            break;
                    }

                    // Reached only from a block without a HANGER category and from unlisted DXF
                    // names, so it always returns false.
                    acTrans.Commit();
                    return false;
                }
                catch (System.Exception)
                {
                    acTrans.Abort();
                    return false;
                }
            }
        }

        /// <summary>
        /// Swaps only the end points. Start and end sizes stay where they are, so a tapering part
        /// keeps its sizes attached to the old ends.
        /// </summary>
        public void ReverseEndPoints()
        {
            Point3d tempPnt = EndPoint;
            EndPoint = StartPoint;
            StartPoint = tempPnt;
        }

        /// <summary>
        /// Returns 0 only when both start and end points match the other part's within the default
        /// tolerance of IsEqualTo, and -1 otherwise. It never returns a positive value, and a
        /// reversed copy of the same run compares as -1.
        /// </summary>
        public int CompareTo(DuctPart other)
        {
            int result = -1;
            if (other.StartPoint.IsEqualTo(StartPoint))
                if (other.EndPoint.IsEqualTo(EndPoint))
                    result = 0;

            return result;
        }
    }
}
