/*
 * Loads pipe hanger spacing tables from XML resources embedded in the assembly that holds
 * ResTableClass, with one static getter per table. Each getter selects the PipeHanger elements
 * under the PipeHangers root and turns each one into one HangerSpacing row, keeping document
 * order. Pipe_Size goes to Width, Water to PrimarySpacing, Vapor to SecondarySpacing and Rod_Size
 * to Length. When its backing field is null, a getter builds a new table from the resource and
 * returns it. If loading throws, the exception is swallowed and the getter returns the still-null
 * field, so callers must be ready for a null table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Xml;
using System.IO;

namespace Hangers
{
    /// <summary>
    /// Being a List&lt;HangerSpacing&gt;, a table is indexed and enumerated like any list; the
    /// private constructor means tables are created only inside this class.
    /// </summary>
    public sealed class HangerTable : List<HangerSpacing>
    {
        private HangerTable()
        {
        }

        /// <summary>
        /// Resolved once, when the class is first used; every getter reads its resource from this
        /// assembly.
        /// </summary>
        private static Assembly resourceAssembly = Assembly.GetAssembly(typeof(VALRELIO_Library.ResTableClass));
        /// <summary>
        /// Each getter tests its own field, and while that field is null the getter goes to the
        /// resource.
        /// </summary>
        private static HangerTable steel0Hangers = null;
        private static HangerTable steel2Hangers = null;
        private static HangerTable steel2HangersAlt = null;
        private static HangerTable steel3Hangers = null;
        private static HangerTable copper0Hangers = null;
        private static HangerTable copper1Hangers = null;
        private static HangerTable copper2Hangers = null;
        private static HangerTable pvc40Hangers = null;
        private static HangerTable pvc80Hangers = null;
        private static HangerTable pex0Hangers = null;

        /// <summary>
        /// Backed by the STEEL0 resource; a document with no matching rows gives an empty table,
        /// not null.
        /// </summary>
        public static HangerTable Steel0Hangers
        {
            get
            {
                if (HangerTable.steel0Hangers == null)
                {
                    try
                    {
                        // Manifest resource names are matched case-sensitively and include the
                        // namespace and folder, so renaming the embedded file or its folder breaks
                        // this lookup.
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL0.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        // The absolute path reads only PipeHanger elements that are direct
                        // children of a PipeHangers root; rows nested deeper or under another root
                        // are not read.
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // Parsing uses the invariant culture, so "0.5" reads the same on
                            // every system. A missing child element makes the indexer return
                            // null, which throws, and the whole table is lost.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        // The table built here goes straight back to the caller from inside the
                        // try.
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Reached when the field is already set, or after the catch, in which case the
                // caller receives the field's null.
                return HangerTable.steel0Hangers;
            }
        }

        /// <summary>
        /// Reads the STEEL2 resource, one row per PipeHanger element, in the same way as
        /// Steel0Hangers.
        /// </summary>
        public static HangerTable Steel2Hangers
        {
            get
            {
                if (HangerTable.steel2Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL2.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            // Reset for each row; TryParse writes 0 here whenever the text fails
                            // to parse, so a blank or non-numeric cell becomes 0 without stopping
                            // the load.
                            double result = 0;

                            // Float plus AllowThousands accepts surrounding spaces, a sign, a
                            // decimal point, an exponent and commas as group separators, so
                            // "1,200" gives 1200 and "1.5E1" gives 15, while a value in
                            // parentheses or with a currency sign becomes 0.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        // An exception in any later row drops the rows already read, because this
                        // partial table is abandoned when control passes to the catch.
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // After a failed load, null reaches the caller here.
                return HangerTable.steel2Hangers;
            }
        }

        /// <summary>
        /// Built from the STEEL2 resource with the same element mapping as the other getters, but
        /// it tests its own backing field.
        /// </summary>
        public static HangerTable Steel2HangersAlt
        {
            get
            {
                if (HangerTable.steel2HangersAlt == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL2.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        // One HangerSpacing is created per matched element, so the row count
                        // equals the number of PipeHanger elements found.
                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // The string indexer returns the first child element with that name,
                            // so a second Pipe_Size in the same row is ignored.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Null here means the load above threw, or the field was null and the resource
                // could not be read.
                return HangerTable.steel2HangersAlt;
            }
        }

        /// <summary>
        /// Backed by the STEEL3 resource, parsed row by row like the other tables.
        /// </summary>
        public static HangerTable Steel3Hangers
        {
            get
            {
                if (HangerTable.steel3Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL3.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        // The whole resource is parsed into memory before any row is read;
                        // malformed XML throws at this call and ends in the catch with no rows.
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // InnerText joins all the text under the element, and Trim strips the
                            // spaces and line breaks that indented XML leaves around the number.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Returns the field only when it is already set or when loading failed.
                return HangerTable.steel3Hangers;
            }
        }

        /// <summary>
        /// Backed by the COPPER0 resource.
        /// </summary>
        public static HangerTable Copper0Hangers
        {
            get
            {
                if (HangerTable.copper0Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER0.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // Pipe_Size lands in Width, and Rod_Size lands in Length further down,
                            // so the stored property names do not follow the XML element names.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            // A row whose four values all failed to parse is still added, as a row
                            // of zeros.
                            tubeDataBase.Add(tubeData);
                        }
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // A null result from this getter means the COPPER0 table could not be built.
                return HangerTable.copper0Hangers;
            }
        }

        /// <summary>
        /// Backed by the COPPER1 resource.
        /// </summary>
        public static HangerTable Copper1Hangers
        {
            get
            {
                if (HangerTable.copper1Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER1.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            // Water fills PrimarySpacing and Vapor fills SecondarySpacing, so
                            // swapping these two elements in the XML swaps the two spacings
                            // without any error.
                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        // Rows come back in the order the elements appear in the resource; no
                        // sorting by pipe size is done here.
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Null here signals a failed load of COPPER1.
                return HangerTable.copper1Hangers;
            }
        }

        /// <summary>
        /// Backed by the COPPER2 resource.
        /// </summary>
        public static HangerTable Copper2Hangers
        {
            get
            {
                if (HangerTable.copper2Hangers == null)
                {
                    try
                    {
                        // GetManifestResourceStream returns null for a name that is not embedded;
                        // the Load call that follows then throws, and the getter yields null.
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER2.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        // Every row parsed before the end of the document is in this table;
                        // nothing is added after the loop.
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Null after a failure, as with the other getters.
                return HangerTable.copper2Hangers;
            }
        }

        /// <summary>
        /// Backed by the PVC40 resource.
        /// </summary>
        public static HangerTable Pvc40Hangers
        {
            get
            {
                if (HangerTable.pvc40Hangers == null)
                {
                    try
                    {
                        // The stream is read only by Load and goes unused once the document is
                        // parsed.
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.PVC40.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // A thousands separator is accepted here only in the invariant form, a
                            // comma; a period in that position is read as a decimal point.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Reached with a null field only when the build above threw.
                return HangerTable.pvc40Hangers;
            }
        }

        /// <summary>
        /// Backed by the PVC80 resource.
        /// </summary>
        public static HangerTable Pvc80Hangers
        {
            get
            {
                if (HangerTable.pvc80Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.PVC80.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        // SelectNodes returns an empty list when nothing matches, and the loop
                        // then simply adds no rows.
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            // Each row is a separate HangerSpacing object, so changing one row in
                            // a returned table does not affect the others.
                            tubeDataBase.Add(tubeData);
                        }
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                return HangerTable.pvc80Hangers;
            }
        }

        /// <summary>
        /// Backed by the PEX0 resource, read with the same four-element mapping.
        /// </summary>
        public static HangerTable Pex0Hangers
        {
            get
            {
                if (HangerTable.pex0Hangers == null)
                {
                    try
                    {
                        Stream manifestResourceStream = HangerTable.resourceAssembly.GetManifestResourceStream("VALRELIO_Library.DataTables.PEX0.xml");
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(manifestResourceStream);
                        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/PipeHangers/PipeHanger");
                        HangerTable tubeDataBase = new HangerTable();

                        foreach (XmlNode xmlNode in xmlNodeList)
                        {
                            HangerSpacing tubeData = new HangerSpacing();
                            double result = 0;

                            // A value written with an exponent, such as "5E-1", parses here as
                            // 0.5, because Float includes AllowExponent.
                            bool success = double.TryParse(xmlNode["Pipe_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Width = result;

                            success = double.TryParse(xmlNode["Water"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.PrimarySpacing = result;

                            success = double.TryParse(xmlNode["Vapor"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.SecondarySpacing = result;

                            success = double.TryParse(xmlNode["Rod_Size"].InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                            tubeData.Length = result;

                            tubeDataBase.Add(tubeData);
                        }
                        // The freshly built table is returned to the caller from inside the try.
                        return tubeDataBase;
                    }
                    catch (Exception ex) { }
                }
                // Returns null to the caller when loading PEX0 failed.
                return HangerTable.pex0Hangers;
            }
        }
    }
}
