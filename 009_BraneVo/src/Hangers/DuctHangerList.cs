/*
 * Reads fourteen XML tables embedded in the assembly that holds ResTableClass and turns each
 * DuctHanger element in them into a PointProfile row, whose Width, Size, Scale, Length and Depth
 * (plus Clearance and Repeat for the round tables) carry the table's columns. Every public static
 * property takes the same path: check its own private static field, open its manifest resource
 * through assy, load the XML, select /DuctHangers/DuctHanger, convert each column with TryParse,
 * and return the list it built. The rectangular tables have no spacing column, so their getters
 * write a fixed Depth. The round tables read MAX_SPACING instead, and the metric round ones scale
 * it by 1000. Any exception while loading is swallowed, and the getter then returns its field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

using GTP_Library;

namespace Hangers
{
  /// <summary>
  /// A list of PointProfile rows from one table, in the order the DuctHanger elements appear in the
  /// XML.
  /// </summary>
  public sealed class DuctHangerList : List<PointProfile>
  {
    /// <summary>
    /// Private, so lists of this type are only created by the static getters below.
    /// </summary>
    private DuctHangerList()
    {
    }

    /// <summary>
    /// The assembly that contains ResTableClass; every getter opens its table from here by full
    /// manifest name, so each name below must match an embedded resource exactly, including the
    /// space before RECT or ROUND. Being a static initializer, it is set before any getter runs.
    /// </summary>
    private static Assembly assy = Assembly.GetAssembly(typeof(ResTableClass));
    /// <summary>
    /// Field checked by SmacnaRect0Hangers; it starts null, and the getter returns it as it stands
    /// whenever it is non-null or loading fails.
    /// </summary>
    private static DuctHangerList SMACNARECT0 = null;

    /// <summary>
    /// Table RECT0: P_2, STRAP_GAUGE, STRAP_WIDTH and WIRE_ROD go into Width, Size, Scale and
    /// Length, and Depth is fixed at 120.
    /// </summary>
    public static DuctHangerList SmacnaRect0Hangers
    {
      get
      {
        // Only a null field leads to loading; a non-null field is returned without touching the
        // resource.
        if (SMACNARECT0 == null)
        {
          try
          {
            // GetManifestResourceStream returns null when no resource has this exact name, and
            // XmlDocument.Load then throws, which lands in the catch below.
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECT0.xml");

            XmlDocument doc = new XmlDocument();
            // Reads the whole stream; malformed XML throws XmlException, which is also caught
            // below.
            doc.Load(strm);

            // Absolute path: only DuctHanger children of a root named DuctHangers are read, so a
            // different root gives an empty node list and the getter returns an empty list, not
            // null.
            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              // One row per element; members not assigned here keep whatever the PointProfile
              // constructor gives them.
              PointProfile d = new PointProfile();

              // Shared by every column; each TryParse overwrites it, with 0 when the text does not
              // parse.
              double db;

              // n["P_2"] is the first child element with that name; if it is absent, reading
              // InnerText throws, and that aborts the whole table rather than skipping the row.
              // Float plus AllowThousands under the invariant culture reads "1,250.5" as 1250.5,
              // whatever the machine's locale.
              Double.TryParse(n["P_2"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              // An unparseable gauge leaves db at 0, so Size becomes 0 and no error is raised.
              Double.TryParse(n["STRAP_GAUGE"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              // A single WIRE_ROD column fills Length; the round tables split it into WIRE and
              // ROD.
              Double.TryParse(n["WIRE_ROD"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // This table has no spacing column, so every row gets the same Depth: 10 * 12.0 =
              // 120.
              d.Depth = 10 * 12.0;

              // Rows are appended in document order, so index i matches the i-th DuctHanger
              // element.
              hangers.Add(d);
            }
            // Returns the list just built; a table with no matching elements gives an empty list.
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Reached when the field is already set or when any step above threw, so a failed load
        // yields the field's value (null while it is unset) instead of an exception.
        return SMACNARECT0;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRect1Hangers, handled the same way as the RECT0 field.
    /// </summary>
    private static DuctHangerList SMACNARECT1 = null;

    /// <summary>
    /// Table RECT1: same columns and mapping as RECT0, but Depth is fixed at 8 * 12.0 = 96.
    /// </summary>
    public static DuctHangerList SmacnaRect1Hangers
    {
      get
      {
        if (SMACNARECT1 == null)
        {
          try
          {
            // Opens the RECT1 resource; a wrong name leads to the catch and a null-or-field
            // result.
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECT1.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              // No Trim here, unlike in RECT0; NumberStyles.Float already allows leading and
              // trailing white space, so padded values such as " 24 " still parse to 24.
              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECT1: 8 * 12.0 = 96.
              d.Depth = 8 * 12.0;

              hangers.Add(d);
            }
            // Returns this fresh list; if any element was missing a required child, the getter
            // never gets this far.
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when parsing threw.
        return SMACNARECT1;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRect2Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECT2 = null;

    /// <summary>
    /// Table RECT2: RECT0 mapping with Depth fixed at 5 * 12.0 = 60.
    /// </summary>
    public static DuctHangerList SmacnaRect2Hangers
    {
      get
      {
        if (SMACNARECT2 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECT2.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            // Same XPath as every other table, so every resource must share the
            // DuctHangers/DuctHanger layout.
            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              // Each of the four columns is required; a missing P_2, STRAP_GAUGE, STRAP_WIDTH or
              // WIRE_ROD child throws and the whole table is lost.
              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECT2: 5 * 12.0 = 60.
              d.Depth = 5 * 12.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECT2;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRect3Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECT3 = null;

    /// <summary>
    /// Table RECT3: RECT0 mapping with the smallest fixed Depth of the four, 4 * 12.0 = 48.
    /// </summary>
    public static DuctHangerList SmacnaRect3Hangers
    {
      get
      {
        if (SMACNARECT3 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECT3.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              // Empty element text gives 0 for Width, since TryParse fails on an empty string.
              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECT3: 4 * 12.0 = 48.
              d.Depth = 4 * 12.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECT3;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRound0Hangers.
    /// </summary>
    private static DuctHangerList SMACNAROUND0 = null;

    /// <summary>
    /// Round table ROUND0: DIAMETER goes to Width, STRAP_GAUGE to Size, STRAP_WIDTH to Scale, WIRE
    /// to Clearance, ROD to Length, NUMBER to Repeat and MAX_SPACING to Depth, so Depth comes from
    /// the data rather than a constant.
    /// </summary>
    public static DuctHangerList SmacnaRound0Hangers
    {
      get
      {
        if (SMACNAROUND0 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA ROUND0.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;
              // Integer holder for the NUMBER column, which is parsed separately from the double
              // columns.
              int nb;

              // DIAMETER takes the Width slot that P_2 fills in the rectangular tables.
              Double.TryParse(n["DIAMETER"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              // WIRE gets its own column here and goes into Clearance, while ROD alone fills
              // Length.
              Double.TryParse(n["WIRE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Clearance = db;

              Double.TryParse(n["ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Int32.TryParse without a style or culture uses NumberStyles.Integer and the
              // current culture, so "2" gives 2, while "2.0" or "1,000" fail and leave Repeat at
              // 0.
              Int32.TryParse(n["NUMBER"].InnerText, out nb);
              d.Repeat = nb;

              // MAX_SPACING is stored as read, so 12 gives Depth 12; only the metric round getters
              // scale it.
              Double.TryParse(n["MAX_SPACING"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Depth = db;

              hangers.Add(d);
            }
            // Returns the built list; seven columns are required per element, so a row missing any
            // of them aborts the load.
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNAROUND0;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRound1Hangers.
    /// </summary>
    private static DuctHangerList SMACNAROUND1 = null;

    /// <summary>
    /// Table ROUND1: same seven-column mapping as ROUND0, with Depth taken unscaled from
    /// MAX_SPACING.
    /// </summary>
    public static DuctHangerList SmacnaRound1Hangers
    {
      get
      {
        if (SMACNAROUND1 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA ROUND1.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;
              int nb;

              Double.TryParse(n["DIAMETER"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Clearance = db;

              Double.TryParse(n["ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // NUMBER parsed with current-culture integer rules, so Repeat is 0 for text that is
              // not a plain integer.
              Int32.TryParse(n["NUMBER"].InnerText, out nb);
              d.Repeat = nb;

              // MAX_SPACING is the only column trimmed before parsing in this getter.
              Double.TryParse(n["MAX_SPACING"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Depth = db;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNAROUND1;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM0Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM0 = null;

    /// <summary>
    /// Metric rectangular table M0: RECT0 column mapping with Depth fixed at 3000; the fixed values
    /// fall from 3000 in M0 to 900 in M5.
    /// </summary>
    public static DuctHangerList SmacnaRectM0Hangers
    {
      get
      {
        if (SMACNARECTM0 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM0.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM0: 3000, written as a plain value rather than a product.
              d.Depth = 3000.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM0;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM1Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM1 = null;

    /// <summary>
    /// Metric rectangular table M1, Depth fixed at 2400.
    /// </summary>
    public static DuctHangerList SmacnaRectM1Hangers
    {
      get
      {
        if (SMACNARECTM1 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM1.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM1: 2400.
              d.Depth = 2400.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM1;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM2Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM2 = null;

    /// <summary>
    /// Metric rectangular table M2, Depth fixed at 2200.
    /// </summary>
    public static DuctHangerList SmacnaRectM2Hangers
    {
      get
      {
        if (SMACNARECTM2 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM2.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM2: 2200.
              d.Depth = 2200.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM2;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM3Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM3 = null;

    /// <summary>
    /// Metric rectangular table M3, Depth fixed at 1500.
    /// </summary>
    public static DuctHangerList SmacnaRectM3Hangers
    {
      get
      {
        if (SMACNARECTM3 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM3.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM3: 1500.
              d.Depth = 1500.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM3;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM4Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM4 = null;

    /// <summary>
    /// Metric rectangular table M4, Depth fixed at 1200.
    /// </summary>
    public static DuctHangerList SmacnaRectM4Hangers
    {
      get
      {
        if (SMACNARECTM4 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM4.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM4: 1200.
              d.Depth = 1200.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM4;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRectM5Hangers.
    /// </summary>
    private static DuctHangerList SMACNARECTM5 = null;

    /// <summary>
    /// Metric rectangular table M5, the last of the fixed-Depth tables, with Depth 900.
    /// </summary>
    public static DuctHangerList SmacnaRectM5Hangers
    {
      get
      {
        if (SMACNARECTM5 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA RECTM5.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;

              Double.TryParse(n["P_2"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE_ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Fixed Depth for RECTM5: 900.
              d.Depth = 900.0;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNARECTM5;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRoundM0Hangers.
    /// </summary>
    private static DuctHangerList SMACNAROUNDM0 = null;

    /// <summary>
    /// Metric round table M0: same seven-column mapping as ROUND0, except that MAX_SPACING is
    /// multiplied by 1000 before it becomes Depth.
    /// </summary>
    public static DuctHangerList SmacnaRoundM0Hangers
    {
      get
      {
        if (SMACNAROUNDM0 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA ROUNDM0.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;
              int nb;

              Double.TryParse(n["DIAMETER"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Clearance = db;

              Double.TryParse(n["ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              // Repeat follows the same integer rules as in the non-metric round tables.
              Int32.TryParse(n["NUMBER"].InnerText, out nb);
              d.Repeat = nb;

              Double.TryParse(n["MAX_SPACING"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              // The table value is scaled by 1000: 3 becomes 3000 and 1.5 becomes 1500; a failed
              // parse stays 0, because 0 * 1000 is 0.
              db *= 1000.0;
              d.Depth = db;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNAROUNDM0;
      }
    }

    /// <summary>
    /// Field checked by SmacnaRoundM1Hangers.
    /// </summary>
    private static DuctHangerList SMACNAROUNDM1 = null;

    /// <summary>
    /// Metric round table M1: same as ROUNDM0, including the 1000 factor on MAX_SPACING.
    /// </summary>
    public static DuctHangerList SmacnaRoundM1Hangers
    {
      get
      {
        if (SMACNAROUNDM1 == null)
        {
          try
          {
            System.IO.Stream strm = assy.GetManifestResourceStream("GTP_Library.DataTables.SMACNA ROUNDM1.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(strm);

            XmlNodeList nlist = doc.SelectNodes("/DuctHangers/DuctHanger");

            DuctHangerList hangers = new DuctHangerList();
            foreach (XmlNode n in nlist)
            {
              PointProfile d = new PointProfile();

              double db;
              int nb;

              Double.TryParse(n["DIAMETER"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Width = db;

              Double.TryParse(n["STRAP_GAUGE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Size = db;

              Double.TryParse(n["STRAP_WIDTH"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Scale = db;

              Double.TryParse(n["WIRE"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Clearance = db;

              Double.TryParse(n["ROD"].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              d.Length = db;

              Int32.TryParse(n["NUMBER"].InnerText, out nb);
              d.Repeat = nb;

              Double.TryParse(n["MAX_SPACING"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out db);
              // Same scaling as ROUNDM0: 2 becomes Depth 2000.
              db *= 1000.0;
              d.Depth = db;

              hangers.Add(d);
            }
            return hangers;
          }
          catch (Exception exc)
          { }
        }
        // Result when the field is set or when loading failed.
        return SMACNAROUNDM1;
      }
    }
  }
}
