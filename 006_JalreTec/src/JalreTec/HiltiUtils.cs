/*
 * Writes and updates zipped project archives built from XML files: a root project file of control
 * points with its metadata, and one folder per job holding a layout-point job file, job metadata,
 * an optional thumbnail and an optional CAD drawing. WriteHpl30 and UpdateHpl30 each run a lazy
 * work iterator one step at a time from a progress dialog. Each step builds or edits files in a
 * fresh temporary folder, using the XML builders and the point-merging helpers below, and the last
 * step zips that folder into the target file. Points are split between the job file and the
 * project file by isControlPoint. The updater also keeps a backup of the old archive until CleanUp
 * either deletes it or restores it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;
using System.IO.Compression;
using Microsoft.Win32;
using System.Xml;
using static JalreTec.HeXMLSupp;
using SharedUtils;

namespace JalreTec
{
    public class HiltiUtils
    {
        /// <summary>
        /// These two named nulls are passed to the node factory from createNodeFor to mean "no
        /// inner text" and "no attributes". The factory skips the attribute step entirely when the
        /// dictionary is null.
        /// </summary>
        public static readonly string noContent = null;
        public static readonly Dictionary<string, string> noAttribs = null;

        /// <summary>
        /// Returns true when path resolves to a location under baseDir. Both paths go through
        /// Path.GetFullPath first, so relative parts such as ".." are resolved before the prefix
        /// test. The comparison is ordinal and ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // The separator appended to the base stops sibling folders from passing the prefix
            // test: with base "C:\t\abc" the prefix becomes "C:\t\abc\", so "C:\t\abcd\f" is
            // rejected while "C:\t\abc\f" is accepted. Trimming first keeps a base that already
            // ends in a separator from getting two.
            var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Writes xdoc to filepath through an XmlWriter so that the encoding setting below controls
        /// the bytes. Every document produced in this class is saved this way.
        /// </summary>
        public static void Save(string filepath, XmlDocument xdoc)
        {

            // This is to avoid the string being encoded as UTF-16 when Hilti.XLIF.1.0.xsd is applied.
            // This is definitely a C# program bug not to use UTF-8.
            // http://stackoverflow.com/questions/4671478/writing-an-utf-8-xml-file-in-c-sharp
            // http://stackoverflow.com/questions/11054261/from-stringbuilder-to-xdocument-via-xmlwriter
            var settings = new XmlWriterSettings();
            // Passing false to UTF8Encoding means no byte-order mark is written, so the file
            // starts directly with the XML declaration.
            settings.Encoding = new UTF8Encoding(false);
            // The using block disposes the writer, which flushes and closes the file before Save
            // returns.
            using (var writer = XmlWriter.Create(filepath, settings))
            {
                xdoc.Save(writer);
            }
        }

        /// <summary>
        /// Lists the entries of the zip at filepath. It returns an empty Maybe when the archive has
        /// no entries. Otherwise it returns a pair: the entries named exactly as the project
        /// metadata file, and the entries that are a job file inside a job folder.
        /// </summary>
        public static Maybe<Tuple<List<string>, List<string>>> OpenHpl30ProjectFile(string filepath, HiltiOptions options)
        {

            // Okay to open GVZIP
            var projFiles = Zip.getFilesInZip(filepath);

            // not valid if contents are empty
            if (projFiles.Count <= 0)
            {
                // An empty Maybe stands for "not a usable project", as distinct from a project
                // whose lists happen to be empty.
                return new Maybe<Tuple<List<string>, List<string>>>();
            }

            // stuff that matches job metadata
            var jobFiles = projFiles.Where(filename =>
            {
                // The pattern is the jobs folder, one path segment without a slash, then the job
                // file name. For example "jobs/North/<jobFilename>" matches, but
                // "jobs/a/b/<jobFilename>" does not, because [^/]+ cannot span two folders.
                return Regex.Match(filename, "^" + options.jobsDirName + "/[^/]+/" + options.jobFilename).Success;
            }).ToList();

            // stuff that matches the specified filenames
            return new Maybe<Tuple<List<string>, List<string>>>(new Tuple<List<string>, List<string>>(
                projFiles.Where(projFile =>
                {
                    // The match is an exact string match, so only the root-level entry with that
                    // name is picked; a copy inside a subfolder is not.
                    return projFile == options.projectMetadataFilename;
                }).ToList(),
                jobFiles));
        }

        /// <summary>
        /// Accepts a loaded document only if it has exactly one Elements element whose HplVersion
        /// attribute starts with the configured prefix. UpdateJobXml and UpdateControlPointsXml
        /// throw when this returns false.
        /// </summary>
        public static bool ValidateHpl30XmlFile(XmlDocument xdoc, HiltiOptions options)
        {
            XmlNodeList versionElems = xdoc.GetElementsByTagName("Elements");
            // The && short-circuits, so with zero or several Elements elements the method returns
            // false without reading any attribute.
            return (versionElems.Count == 1 && versionElems[0].Attributes.GetNamedItem("HplVersion").InnerText.StartsWith(options.validStartsWith));
        }

        /// <summary>
        /// Returns a node factory bound to xmlDoc. The factory takes a parent, an element name, an
        /// optional attribute dictionary and optional inner text, and it returns the new element.
        /// Binding the document once lets the writers below build whole trees with one short call
        /// per element.
        /// </summary>
        public static Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNodeFor(XmlDocument xmlDoc)
        {
            return (parent, name, attribs, innerText) =>
            {
                var node = xmlDoc.CreateNode(XmlNodeType.Element, name, "");

                // A null dictionary, such as noAttribs, skips this block. An empty dictionary adds
                // nothing either.
                if (attribs != null)
                {
                    // Each pair becomes an attribute created by the same document, which is
                    // required before it can be attached to node.
                    attribs.ToList().Select<KeyValuePair<string, string>, XmlAttribute>(kvp =>
                        {
                            var xmlAttrib = xmlDoc.CreateAttribute(kvp.Key);
                            xmlAttrib.Value = kvp.Value;
                            return xmlAttrib;
                        }).ToList().ForEach(attrib =>
                            {
                                node.Attributes.Append(attrib);
                            });
                }

                // Callers pass noContent (null) for container elements and a string for leaf
                // values such as counts or ids.
                node.InnerText = innerText;

                // A null parent leaves the element detached. The writers use this for root
                // elements, which they then attach to the document themselves so that the XML
                // declaration can be inserted before them.
                if (parent != null)
                {
                    parent.AppendChild(node);
                }

                return node;
            };
        }

        /// <summary>
        /// Turns a flat name, value, name, value list into a dictionary. For example
        /// ("Layer","L1","Name","P7") gives {Layer: L1, Name: P7}. At least two arguments are
        /// needed, since both the even and the odd group are indexed. A repeated name makes
        /// ToDictionary throw.
        /// </summary>
        public static Dictionary<string, string> CreateAttribs(params string[] namesAndValues)
        {
            // Items are tagged with their position and grouped by whether that position is even.
            // Because index 0 is even, the first group holds the names and the second holds the
            // values.
            var attribsDict = namesAndValues.Select((item, index) => new KeyValuePair<int, string>(index, item)).GroupBy(x => x.Key % 2 == 0);
            var attribs1 = attribsDict.ToList();
            // Zip pairs the n-th name with the n-th value and stops at the shorter group, so a
            // trailing name without a value is dropped.
            return attribs1[0].
                Zip(attribs1[1], (a, b) => new KeyValuePair<string, string>(a.Value, b.Value)).
                ToList().
                ToDictionary(x => x.Key, x => x.Value);
        }

        public static XmlNode AppendChildren(XmlNode node, params XmlNode[] children)
        {
            return children.ToList().Aggregate(node, (acc, cur) => { return acc.AppendChild(cur); });
        }

        /// <summary>
        /// Returns a function that builds one point element under parent for each PointRec. Every
        /// call appends the element to parent and gives it Layer and Name attributes, a new Id, a
        /// UTC TimeStamp and a Location child.
        /// </summary>
        public static Func<PointRec, XmlNode> CreatePointXmlNode(Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode,
            string nodeName, XmlNode parent, HiltiOptions options)
        {
            // A blank or missing layer on a point is written with the configured default layer
            // name, so every point element has a non-empty Layer.
            Func<string, string> notWhitespaceOrDefaultLayerName = notWhitespaceOr(options.layerName);

            return p =>
            {
                string layerName = notWhitespaceOrDefaultLayerName(p.Layer);
                var pointRec = createNode(parent, nodeName, CreateAttribs("Layer", layerName, "Name", p.Pointstring), noContent);

                // A new GUID is created on every call, so the same point written twice gets two
                // different ids.
                createNode(pointRec, "Id", noAttribs, Guid.NewGuid().ToString());
                // Invariant culture keeps the timestamp text independent of the machine's regional
                // settings.
                createNode(pointRec, "TimeStamp", noAttribs, DateTime.UtcNow.ToString(options.timestampFormat, CultureInfo.InvariantCulture));
                // The coordinates map as Z to H, Y to N and X to E. MergePoints reads them back
                // through these same attribute names and the same invariant-culture ToString text.
                createNode(pointRec, "Location",
                    CreateAttribs("H", p.Z.ToString(CultureInfo.InvariantCulture), "N", p.Y.ToString(CultureInfo.InvariantCulture), "E", p.X.ToString(CultureInfo.InvariantCulture)),
                    noContent);

                return pointRec;
            };
        }

        /// <summary>
        /// Builds a new job document holding the given points as layout points, together with empty
        /// station, measured, line and arc sections and a Layers list. It returns that document and
        /// the number of Layer elements it wrote.
        /// </summary>
        public static Tuple<XmlDocument, int> WriteJobXml(List<PointRec> layoutPointsToSerialize, HiltiOptions options)
        {
            var jobXmlDoc = new XmlDocument();

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(jobXmlDoc);

            // The root element is created detached so that the document can hold it and then have
            // the declaration placed in front of it.
            var topNode = createNode(null, "Elements", CreateAttribs("HplVersion", options.exportVersion), noContent);

            // InsertBefore puts the declaration ahead of the root element, which is where an XML
            // declaration has to appear in a document.
            var declarationNode = jobXmlDoc.CreateXmlDeclaration("1.0", "UTF-8", noContent);
            jobXmlDoc.AppendChild(topNode);
            jobXmlDoc.InsertBefore(declarationNode, topNode);

            // The app version comes from the executing assembly's informational version attribute.
            // Either null-conditional step may yield null, and then "Unknown" is written instead.
            var version = Assembly.GetExecutingAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

            // Add `CreatedBy` node
            createNode(topNode, "CreatedBy", CreateAttribs("AppVersion", version ?? "Unknown", "AppName", options.exportAppName), null);

            // Add `StationPoints`
            createNode(topNode, "StationPoints", noAttribs, noContent);

            // Add `MeasuredPoints`
            createNode(topNode, "MeasuredPoints", noAttribs, noContent);

            // Add `LayoutPoints`
            var layoutPoints = createNode(topNode, "LayoutPoints", noAttribs, noContent);
            // Select is lazy, so each point element is created, given an empty MeasuredPointId and
            // then appended by Aggregate before the next point is built. Appending an element that
            // is already the last child leaves it in place, so the output order matches the list
            // order.
            layoutPointsToSerialize.Select(CreatePointXmlNode(createNode, "LayoutPoint", layoutPoints, options)).Zip(layoutPointsToSerialize,
                    (node, layoutPt) =>
                    {
                        createNode(node, "MeasuredPointId", noAttribs, noContent);
                        return node;
                    }).
                Aggregate(layoutPoints, (acc, cur) => { return layoutPoints.AppendChild(cur); });

            // Write empty Lines and Arcs nodes
            createNode(topNode, "Lines", noAttribs, noContent);
            createNode(topNode, "Arcs", noAttribs, noContent);

            // Write Layers nodes
            var layersNode = createNode(topNode, "Layers", noAttribs, noContent);
            // A default layer taken from the options is always written first, ahead of the layers
            // found on the points.
            createNode(layersNode, "Layer", CreateAttribs(
                "Name", options.hiltiDefaultLayerName,
                "Color", options.hiltiDefaultLayerColor,
                "Visible", options.hiltiDefaultLayerVisible,
                "IsHpl", options.hiltiDefaultLayerIsHpl), noContent);

            // One Layer element is written per distinct raw Layer value on the points, with blank
            // values mapped to the default layer name.
            var layerNames = layoutPointsToSerialize.GroupBy(p => p.Layer).Select(g => g.Key).Select(notWhitespaceOr(options.layerName)).ToList();
            layerNames.ForEach(l =>
            {
                createNode(layersNode, "Layer", CreateAttribs(
                        "Name", l,
                        "Color", options.layerColor,
                        "Visible", options.layerVisible,
                        "IsHpl", options.layerIsHpl), noContent);
            });

            // The count includes the fixed default layer. For example, points on layers "A", "B",
            // "A" give two names, so the method returns 3. WriteJobMetadataXml records this count
            // as JobLayerCount.
            return new Tuple<XmlDocument, int>(jobXmlDoc, layerNames.Count + 1);
        }

        /// <summary>
        /// Builds the job metadata document. It holds the number of layout points and the layer
        /// count passed in, zero for the other point, line and arc counts, and the drawing's file
        /// name when one is given. JobCurrentStatPoint is left empty.
        /// </summary>
        public static XmlDocument WriteJobMetadataXml(List<PointRec> PointList, Maybe<FileInfo> dwgFiles, int numLayers, HiltiOptions options)
        {
            XmlDocument metadataXmlDoc = new XmlDocument();

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(metadataXmlDoc);
            var jobMetaData = createNode(null, "JobMetaData", noAttribs, noContent);

            var declarationNode = metadataXmlDoc.CreateXmlDeclaration("1.0", "UTF-8", noContent);
            metadataXmlDoc.AppendChild(jobMetaData);
            metadataXmlDoc.InsertBefore(declarationNode, jobMetaData);

            createNode(jobMetaData, "JobLayoutPointCount", noAttribs, PointList.Count.ToString());
            createNode(jobMetaData, "JobMeasPointCount", noAttribs, "0");
            createNode(jobMetaData, "JobStatPointCount", noAttribs, "0");
            createNode(jobMetaData, "JobLineCount", noAttribs, "0");
            createNode(jobMetaData, "JobArcCount", noAttribs, "0");
            createNode(jobMetaData, "JobLayerCount", noAttribs, numLayers.ToString());
            // The CAD file name element is added only when dwgFiles holds a value.
            // Path.GetFileName keeps just the file name, so the stored value has no folder part.
            dwgFiles.Match(
                f => createNode(jobMetaData, "JobCadFileName", noAttribs, Path.GetFileName(f.ToString())),
                () => null);
            createNode(jobMetaData, "JobCurrentStatPoint", noAttribs, noContent);

            return metadataXmlDoc;

        }

        /// <summary>
        /// Builds the project document: an empty Reflectors section and a ControlPoints section
        /// with one element per given point. Each element carries the usual point data plus
        /// PointType, an empty ReflectorId, and Hr and Archived values taken from the options.
        /// </summary>
        public static XmlDocument WriteControlPointsXml(List<PointRec> controlPointsToSerialize, HiltiOptions options)
        {
            var ctrlPointsXMLDoc = new XmlDocument();

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(ctrlPointsXMLDoc);
            var topNode = createNode(null, "Elements", CreateAttribs("HplVersion", options.exportVersion), noContent);

            var declarationNode = ctrlPointsXMLDoc.CreateXmlDeclaration("1.0", "UTF-8", noContent);
            ctrlPointsXMLDoc.AppendChild(topNode);
            ctrlPointsXMLDoc.InsertBefore(declarationNode, topNode);

            createNode(topNode, "Reflectors", noAttribs, noContent);

            var controlPoints = createNode(topNode, "ControlPoints", noAttribs, noContent);
            // As in WriteJobXml, the lazy Select, Zip and Aggregate chain builds, extends and
            // appends one point before it starts on the next.
            controlPointsToSerialize.Select(CreatePointXmlNode(createNode, "ControlPoint", controlPoints, options)).Zip(
                controlPointsToSerialize,
                (node, ctrlPt) =>
                {
                    // if it is a control point, write additional info
                    // control points cannot exist in a job file
                    createNode(node, "PointType", noAttribs, options.controlPointType);
                    createNode(node, "ReflectorId", noAttribs, noContent);
                    createNode(node, "Hr", noAttribs, options.hr);
                    createNode(node, "Archived", noAttribs, options.archived);

                    return node;
                }).
                Aggregate(controlPoints, (acc, cur) => { return controlPoints.AppendChild(cur); });

            return ctrlPointsXMLDoc;
        }

        /// <summary>
        /// Builds the project metadata document with the control point count, an empty description
        /// and a job count of 1, since a new project starts with exactly one job.
        /// </summary>
        public static XmlDocument WriteControlPointsMetadataXml(List<PointRec> PointList)
        {
            XmlDocument ctrlPointsMetadataXmlDoc = new XmlDocument();

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(ctrlPointsMetadataXmlDoc);
            var projectMetaData = createNode(null, "ProjectMetaData", noAttribs, noContent);

            var declarationNode = ctrlPointsMetadataXmlDoc.CreateXmlDeclaration("1.0", "UTF-8", noContent);
            ctrlPointsMetadataXmlDoc.AppendChild(projectMetaData);
            ctrlPointsMetadataXmlDoc.InsertBefore(declarationNode, projectMetaData);

            // The count is filtered again by isControlPoint. The exporter already passes only
            // control points, so for that caller this equals PointList.Count.
            var controlPointCount = PointList.Where(isControlPoint).Count();
            createNode(projectMetaData, "ProjectCtrlPointCount", noAttribs, controlPointCount.ToString());
            createNode(projectMetaData, "ProjectDescription", noAttribs, noContent);
            createNode(projectMetaData, "ProjectJobCount", noAttribs, "1");

            return ctrlPointsMetadataXmlDoc;

        }

        /// <summary>
        /// A point counts as a control point when its PType is exactly "NONE" or starts with
        /// "Control" in any letter case. For example "controlPoint" and "NONE" count, while "none"
        /// and null do not, because null becomes "" before StartsWith.
        /// </summary>
        public static bool isControlPoint(PointRec point)
        {
            return (point.PType == "NONE") || (point.PType ?? "").StartsWith("Control", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Writes a new project archive at fname. It reads options from optionsFilename and runs
        /// the exporter's steps under a progress dialog. The result holds the exception raised by a
        /// step, or an empty Maybe when the user cancelled, or the FileInfo of the written archive.
        /// </summary>
        public static Union2<SharedUtils.Maybe<System.IO.FileInfo>, System.Exception> WriteHpl30(string fname, List<PointRec> points, SharedUtils.Maybe<FileInfo> dwgFile, Func<string, Maybe<string>> askWhichJobFn, string optionsFilename, Func<string, uint, uint, bool> createJobThumbnailImageFn)
        {
            // Set `exc` to non-null iff an exception is throw during the Hpl30Exporter's IEnumerable invocation
            Exception exc = null;
            var exporter = new Hpl30Exporter(fname, points, dwgFile, askWhichJobFn, HiltiOptions.ReadOptions(optionsFilename), createJobThumbnailImageFn);

            // Getting the enumerator runs nothing yet. The first MoveNext runs the iterator up to
            // its first yield, which includes asking for the job name.
            System.Collections.Generic.IEnumerator<Tuple<int, int, string>> it = exporter.WorkIterator().GetEnumerator();

            // The dialog calls this once per step and passes its current cancel state. The flag is
            // set on the exporter before MoveNext, so the iterator's next IsCancelled check sees
            // it. Each call returns either the progress tuple of step, total and message, or the
            // exception the step raised.
            Func<bool, Union2<Exception, Tuple<int, int, string>>> stepFn = (isCancelled) =>
            {
                try
                {
                    exporter.IsCancelled = isCancelled;
                    it.MoveNext();
                    return new Union2<Exception, Tuple<int, int, string>>(it.Current);
                }
                catch (Exception asdf)
                {
                    // Keep the error so that it can be returned once the
                    // progress dialog has closed.
                    exc = asdf;
                    return new Union2<Exception, Tuple<int, int, string>>(asdf);
                }
            };

            // The bool taken from Result is treated as whether the user cancelled the dialog.
            bool isCancelled = ProgressBarForm.Run("Export to " + fname, stepFn).Result;

            // Returns the `Exception` encountered within the IEnumerable, if any
            if (exc != null)
            {
                // A captured exception wins over cancellation. A declined job-name prompt throws
                // OperationCanceledException inside a step, so it comes back here as an exception,
                // not as an empty Maybe.
                return new Union2<Maybe<FileInfo>, Exception>(exc);
            }
            // Returns an empty Maybe if the export was cancelled
            else if (isCancelled)
            {
                return new Union2<Maybe<FileInfo>, Exception>(new Maybe<FileInfo>());
            }
            // Returns the successfully created .hpl30 file
            else
            {
                return new Union2<Maybe<FileInfo>, Exception>(new Maybe<FileInfo>(new FileInfo(fname)));
            }
        }

        /// <summary>
        /// Carries the inputs of one export and runs it as a sequence of progress steps. The driver
        /// sets IsCancelled between steps.
        /// </summary>
        private class Hpl30Exporter
        {
            private string m_fname;
            private List<PointRec> m_points;
            private SharedUtils.Maybe<FileInfo> m_dwgFile;
            private Func<string, Maybe<string>> m_askWhichJobFn;
            private Func<string, uint, uint, bool> m_createJobThumbnailImageFn;
            private HiltiOptions m_options;

            /// <summary>
            /// Written by WriteHpl30's step function before each MoveNext and read by the iterator
            /// right after each yield.
            /// </summary>
            public bool IsCancelled;

            public Hpl30Exporter(string fname, List<PointRec> points, SharedUtils.Maybe<FileInfo> dwgFile, Func<string, Maybe<string>> askWhichJobFn, HiltiOptions hiltiOptions, Func<string, uint, uint, bool> createJobThumbnailImageFn = null)
            {
                m_fname = fname;
                m_points = points;
                m_dwgFile = dwgFile;
                m_askWhichJobFn = askWhichJobFn;
                m_options = hiltiOptions;
                m_createJobThumbnailImageFn = createJobThumbnailImageFn;
            }

            /// <summary>
            /// Each yield hands a step number out of 10 and a message to the dialog. After each
            /// yield the iterator checks IsCancelled and stops if it is set, so a cancel takes
            /// effect at the next step boundary, not in the middle of writing a file.
            /// </summary>
            public IEnumerable<Tuple<int, int, string>> WorkIterator()
            {
                if (IsCancelled)
                {
                    yield break;
                }

                // Ask which job name to use, suggesting one based on the file name
                var suggestedJobName = Path.GetFileName(m_fname)?.Split('.').FirstOrDefault() ?? "Job";
                // The suggestion is the file name up to its first dot, so "site.plan.ext" suggests
                // "site". "Job" is used only when GetFileName returns null.
                string jobName = "";
                var askResult = m_askWhichJobFn(suggestedJobName);
                // Match returns false when the prompt gave a name and stores that name, and
                // returns true when the prompt gave nothing, which leads to the throw below.
                if (askResult.Match(n =>
                {
                    jobName = n;
                    return false;
                },
                () => true))
                {
                    // The exception escapes MoveNext and is captured by the step function, so the
                    // caller sees it as the result of the export.
                    throw new OperationCanceledException();
                }

                // Create temporary working directory
                string tempWorkingDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                // Write job file
                var jobNameDir = Path.Combine(Path.Combine(tempWorkingDir, m_options.jobsDirName), jobName);
                // CreateDirectory also creates the random temp root and the jobs folder, giving
                // the layout temp/jobs/<job>/ that the zip reproduces.
                Directory.CreateDirectory(jobNameDir);

                // Start Job File
                yield return new Tuple<int, int, string>(1, 10, "Writing job file");

                if (IsCancelled)
                {
                    yield break;
                }

                // Get Job Points (not control points)
                var jobPoints = m_points.Where(p => !(isControlPoint(p))).ToList();

                // Generate XML Document which represents a job file
                var jobXmlTuple = HiltiUtils.WriteJobXml(jobPoints, m_options);
                // Only non-control points go into the job file. Item2 is the layer count,
                // including the default layer, that the job metadata needs.
                var jobXmlDoc = jobXmlTuple.Item1;
                var numLayers = jobXmlTuple.Item2;

                // Save jobXml to jobfile path
                HiltiUtils.Save(Path.Combine(jobNameDir, m_options.jobFilename), jobXmlDoc);

                // Write thumbnail?
                if (m_createJobThumbnailImageFn != null)
                {
                    // The thumbnail is written into the job folder, so it ends up inside the
                    // archive next to the job file.
                    var jobThumbnailPath = Path.Combine(jobNameDir, m_options.thumbnailName);

                    yield return new Tuple<int, int, string>(1, 10, "Generating thumbnail");
                    if (IsCancelled)
                        yield break;

                    uint width = 117;
                    uint.TryParse(m_options.thumbnailWidth, out width);
                    uint height = 86;
                    uint.TryParse(m_options.thumbnailHeight, out height);

                    // The callback receives the path and the size and draws the image there.
                    m_createJobThumbnailImageFn(jobThumbnailPath, width, height);
                }

                // Start Job Metadata
                yield return new Tuple<int, int, string>(3, 10, "Writing job metadata");

                if (IsCancelled)
                {
                    yield break;
                }

                // Grab the optional dwgFile and move it to the metadata directory
                var destinationDwgFileRes = m_dwgFile.Match(
                    dwg =>
                    {
                        // The drawing is copied into the job folder under its own name. The copy's
                        // FileInfo, not the source, is what the metadata records.
                        var destDwgFilename = Path.Combine(jobNameDir, dwg.Name);
                        File.Copy(dwg.FullName, destDwgFilename);
                        var destDwg = new Maybe<FileInfo>(new FileInfo(destDwgFilename));
                        // Assigning Attributes replaces every flag on the copy with Archive alone,
                        // which clears any read-only flag carried over from the source.
                        destDwg.Map(f => f.Attributes = FileAttributes.Archive);
                        return destDwg;
                    },
                    () => new Maybe<FileInfo>());

                // Write job metadata
                var jobMetadataXmlDoc = HiltiUtils.WriteJobMetadataXml(jobPoints, destinationDwgFileRes, numLayers, m_options);
                // Job metadata is written after the drawing copy because it records the copied
                // file's name.
                HiltiUtils.Save(Path.Combine(jobNameDir, m_options.jobMetadataFilename), jobMetadataXmlDoc);

                // Start Control Points File
                yield return new Tuple<int, int, string>(4, 10, "Writing control points file");

                if (IsCancelled)
                {
                    yield break;
                }

                // Write Control Points
                var controlPoints = m_points.Where(p => isControlPoint(p)).ToList();
                // Control points go to the project file at the root of the working folder, not
                // into the job folder.
                var controlPointsXmlDoc = HiltiUtils.WriteControlPointsXml(controlPoints, m_options);
                HiltiUtils.Save(Path.Combine(tempWorkingDir, m_options.projectFilename), controlPointsXmlDoc);

                // Start Control Points Metadata
                yield return new Tuple<int, int, string>(5, 10, "Writing control points metadata");

                if (IsCancelled)
                {
                    yield break;
                }

                // Write Control Points Metadata
                var controlPointsMetadataXmlDoc = HiltiUtils.WriteControlPointsMetadataXml(controlPoints);
                // The metadata count is taken from the same filtered list that was just written.
                HiltiUtils.Save(Path.Combine(tempWorkingDir, m_options.projectMetadataFilename), controlPointsMetadataXmlDoc);

                // Start Construct Project
                yield return new Tuple<int, int, string>(6, 10, "Constructing project file");

                // After this check the working folder is zipped to fname, so a cancel here is the
                // last point at which no target file has been written.
                if (IsCancelled)
                {
                    yield break;
                }

                // Build the project into a single .hpl30 file
                Zip.ZipFolderAs(tempWorkingDir, m_fname);

                // And the magic ends here
                yield return new Tuple<int, int, string>(10, 10, "Complete");
            }
        }

        /// <summary>
        /// Merges points into an existing archive. It unpacks the archive into a temporary folder,
        /// updates or creates a job and the project files there, and rezips the folder over the
        /// original, keeping a backup of the original. WorkIterator and CleanUp share the
        /// working-folder, backup and zipped fields, so CleanUp has to run after the iteration ends
        /// for any reason.
        /// </summary>
        private class Hpl30Updater
        {
            private string m_fname;
            private List<PointRec> m_points;
            private Maybe<FileInfo> m_dwgFile;
            private Func<string, uint, uint, bool> m_createJobThumbnailImageFn;
            private HiltiOptions m_options;
            private Func<List<string>, SharedUtils.Maybe<string>> m_askWhichJobFn;
            /// <summary>
            /// The unpacked working folder. It stays null if the run stopped before unpacking, and
            /// CleanUp sets it to "" after deleting it.
            /// </summary>
            private string m_destWorkingDir;
            /// <summary>
            /// The path the original archive was moved to before rezipping. It stays null until
            /// that move.
            /// </summary>
            private string m_tempBackup;
            /// <summary>
            /// Set only after zipping succeeds. CleanUp uses it to decide between deleting the
            /// backup and restoring it.
            /// </summary>
            private bool m_zipped;

            /// <summary>
            /// Written by UpdateHpl30's step function before each MoveNext and checked after each
            /// yield.
            /// </summary>
            public bool IsCancelled;

            public Hpl30Updater(string fname, List<PointRec> points, Maybe<FileInfo> dwgFile, Func<List<string>, Maybe<string>> askWhichJobFn, HiltiOptions options, Func<string, uint, uint, bool> createJobThumbnailImageFn = null)
            {
                m_fname = fname;
                m_points = points;
                m_dwgFile = dwgFile;
                m_askWhichJobFn = askWhichJobFn;
                m_options = options;
                m_createJobThumbnailImageFn = createJobThumbnailImageFn;
            }

            /// <summary>
            /// The steps are: unpack, choose the job, update or create its job file, thumbnail (new
            /// jobs only), drawing and job metadata, control points, project metadata, then swap in
            /// the new archive. Progress runs 0, 1, 2, (3,) 5, 6, 7, 8, 10 out of 10.
            /// </summary>
            public IEnumerable<Tuple<int, int, string>> WorkIterator()
            {
                if (IsCancelled)
                {
                    yield break;
                }

                //Start operation
                yield return new Tuple<int, int, string>(0, 10, "Opening existing project file");

                var projFiles = Zip.getFilesInZip(m_fname);
                // Each entry is extracted to its own file. Entries for which getFileFromZip
                // returns null are dropped, so they are neither copied nor treated as jobs.
                var unpackedFiles = projFiles.Select(f => new KeyValuePair<string, FileInfo>(f, Zip.getFileFromZip(m_fname, f))).Where(kvp => kvp.Value != null).ToList();

                yield return new Tuple<int, int, string>(1, 10, "Preparing working directory");

                if (IsCancelled)
                {
                    yield break;
                }

                //Create temp directory for new project
                m_destWorkingDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                // Job folders in the working copy live under this path, mirroring the jobs folder
                // inside the archive.
                string destWorkingJobDir = Path.Combine(m_destWorkingDir, m_options.jobsDirName);

                //Move the unpacked files from temp to working directory
                Action<string, string> copyFile = (src, dest) =>
                {
                    // Missing parent folders are created first, because entries arrive as flat
                    // relative paths whose folders may not exist in the new working folder yet.
                    string destDir = Path.GetDirectoryName(dest);
                    if (!Directory.Exists(destDir))
                    {
                        Directory.CreateDirectory(destDir);
                    }
                    System.IO.File.Copy(src, dest);
                    var f = new FileInfo(dest);
                    // Setting Normal clears any read-only flag on the copy, so that the later Save
                    // calls and the final recursive delete can write and remove these files.
                    f.Attributes = FileAttributes.Normal;
                };

                unpackedFiles.ForEach(kvp =>
                {
                    var destPath = Path.Combine(m_destWorkingDir, kvp.Key);
                    // An entry name such as "../x.xml" resolves outside the working folder. It
                    // fails this test and the whole update stops with an error before anything is
                    // written there.
                    if (!IsInsideDirectory(m_destWorkingDir, destPath))
                    {
                        throw new InvalidDataException("Invalid entry in project file: " + kvp.Key);
                    }
                    copyFile(kvp.Value.ToString(), destPath);
                });

                //Gather up the information about the folders in jobs, grouping together those whose names should match
                var jobsDict =
                    unpackedFiles.Where(kvp => kvp.Key.Replace('\\', '/').Contains(m_options.jobsDirName + "/")).
                    GroupBy(kvp => new FileInfo(kvp.Key).Directory.Name, kvp => kvp.Value).
                    ToDictionary(g => g.Key, g => g.ToList());

                //Ask about what job name to use
                string jobTitle = "";
                // The names offered are job folder names gathered from entries under the jobs
                // folder, grouped by their immediate parent folder. For example "jobs/North/a.xml"
                // and "jobs/North/b.xml" both give "North". The prompt may return one of these
                // names or a new one.
                var askResult = m_askWhichJobFn(jobsDict.Keys.ToList());
                if (askResult.Match(n =>
                {
                    jobTitle = n;
                    return false;
                },
                () => true))
                {
                    throw new OperationCanceledException();
                }

                List<FileInfo> jobFilesToUpdate;
                // Whether the chosen name is an existing job folder decides every branch below:
                // merging versus writing fresh files, skipping the thumbnail, and whether the
                // project's job count grows.
                bool updateExistingJobFile = jobsDict.TryGetValue(jobTitle, out jobFilesToUpdate);

                yield return new Tuple<int, int, string>(2, 10, updateExistingJobFile ? "Updating job file" : "Creating job file");

                if (IsCancelled)
                {
                    yield break;
                }

                // Get Job Points (not control points)
                var jobPoints = m_points.Where(p => !(isControlPoint(p))).ToList();

                int pointsAddedInUpdate = 0;
                int numLayers = 0;
                //Update job files
                var destJobNameDir = Path.Combine(destWorkingJobDir, jobTitle);
                // For an existing job the folder is already there from the copy step, and
                // CreateDirectory leaves it and its contents untouched.
                Directory.CreateDirectory(destJobNameDir);
                //Copy the jobfile
                //If the file already exists, extract the contents and add the LayoutPoints
                //Otherwise, create a new file.
                var destFilename = Path.Combine(destJobNameDir, m_options.jobFilename);
                // This branch relies on the copy step having placed the job file at
                // jobs/<job>/<jobFilename> in the working folder. UpdateJobXml loads it from there
                // and the result is saved back over it.
                if (updateExistingJobFile)
                {
                    var jobFile = new FileInfo(destFilename);
                    // Item2 is how many points were appended as new layout points, not the total.
                    // Item3 is the job's layer count after merging.
                    var updateJobResult = HiltiUtils.UpdateJobXml(jobFile, jobPoints, m_options);
                    var jobXmlDoc = updateJobResult.Item1;
                    pointsAddedInUpdate = updateJobResult.Item2;
                    numLayers = updateJobResult.Item3;
                    HiltiUtils.Save(destFilename, jobXmlDoc);
                }
                else
                {
                    // A job name not found in the archive gets a fresh job file, exactly as in a
                    // new export.
                    var jobXmlTuple = HiltiUtils.WriteJobXml(jobPoints, m_options);
                    var jobXmlDoc = jobXmlTuple.Item1;
                    numLayers = jobXmlTuple.Item2;
                    HiltiUtils.Save(destFilename, jobXmlDoc);
                }

                // Write thumbnail?
                if (m_createJobThumbnailImageFn != null && !updateExistingJobFile)
                {
                    // An existing job keeps its thumbnail; an image is drawn only for a newly
                    // created job.
                    var jobThumbnailPath = Path.Combine(destJobNameDir, m_options.thumbnailName);

                    yield return new Tuple<int, int, string>(3, 10, "Generating thumbnail");
                    if (IsCancelled)
                        yield break;

                    uint width = 117;
                    uint.TryParse(m_options.thumbnailWidth, out width);
                    uint height = 86;
                    uint.TryParse(m_options.thumbnailHeight, out height);

                    m_createJobThumbnailImageFn(jobThumbnailPath, width, height);
                }

                yield return new Tuple<int, int, string>(5, 10, "Writing job metadata");

                if (IsCancelled)
                {
                    yield break;
                }

                //Copy over any .dwgs to the right place
                var destinationDwgFileRes = m_dwgFile.Match(
                    dwg =>
                    {
                        // Overwrite is allowed here because the job folder may already hold a
                        // drawing with the same name from the previous archive.
                        var destDwgFilename = Path.Combine(destJobNameDir, dwg.Name);
                        File.Copy(dwg.FullName, destDwgFilename, true);
                        var destDwg = new Maybe<FileInfo>(new FileInfo(destDwgFilename));
                        destDwg.Map(f => f.Attributes = FileAttributes.Archive);
                        return destDwg;
                    },
                    () => new Maybe<FileInfo>());

                //Now update the metadata file
                //If the file already exists, extract the contents and update the appropriate counters and add the names of any new .dwgs.
                //Otherwise, create a new file.
                var destMetadataFilename = Path.Combine(destJobNameDir, m_options.jobMetadataFilename);
                XmlDocument jobMetadataXmlDoc = null;
                if (updateExistingJobFile)
                {
                    // Item2 is the CAD file name the metadata held before the update. It is null
                    // when the metadata had none or when the new drawing has the same name,
                    // ignoring case.
                    var updateJobMetadataResult = HiltiUtils.UpdateJobMetadataXml(destMetadataFilename, destinationDwgFileRes, pointsAddedInUpdate, numLayers, m_options);
                    jobMetadataXmlDoc = updateJobMetadataResult.Item1;
                    // The replaced drawing's name is deleted only if it resolves inside this job
                    // folder, so a stored name containing ".." cannot reach other files.
                    var oldDwgName = updateJobMetadataResult.Item2;
                    // delete old cad filing from disk
                    if (!string.IsNullOrWhiteSpace(oldDwgName) && IsInsideDirectory(destJobNameDir, Path.Combine(destJobNameDir, oldDwgName)))
                    {
                        // The read-only flag is cleared first because File.Delete fails on
                        // read-only files.
                        var oldDwgFile = new FileInfo(Path.Combine(destJobNameDir, oldDwgName));
                        if (File.Exists(oldDwgFile.FullName))
                        {
                            oldDwgFile.IsReadOnly = false;
                            try
                            {
                                File.Delete(oldDwgFile.FullName);
                            }
                            catch
                            {
                                // If the delete still fails, the file is moved into a fresh temp
                                // folder instead, so that it is not zipped into the new archive.
                                var tmpDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                                if (!Directory.Exists(tmpDir)) Directory.CreateDirectory(tmpDir);
                                File.Move(oldDwgFile.FullName, Path.Combine(tmpDir, oldDwgFile.Name));
                            }
                        }
                    }
                }
                else
                {
                    // A new job gets metadata built from its points and layer count, as in a new
                    // export.
                    jobMetadataXmlDoc = HiltiUtils.WriteJobMetadataXml(jobPoints, destinationDwgFileRes, numLayers, m_options);
                }
                HiltiUtils.Save(destMetadataFilename, jobMetadataXmlDoc);

                // Start Control Points File
                yield return new Tuple<int, int, string>(6, 10, "Updating control points file");

                if (IsCancelled)
                {
                    yield break;
                }

                //Now update the control point information
                //We need to take the PointRecs with a control point type,
                //match them against the existing control points that were
                //in the job package, do any updates to those points,
                //remove them from the list of control points, add the rest as new
                //control points, and update the metadata file
                var destProjectFilename = Path.Combine(m_destWorkingDir, m_options.projectFilename);
                var controlPoints = m_points.Where(p => isControlPoint(p)).ToList();
                // Control points are merged into the project file from the unpacked copy. Item2 is
                // the number of points appended as new, which feeds the project control point
                // count.
                var updateControlPointsResult = HiltiUtils.UpdateControlPointsXml(destProjectFilename, controlPoints, m_options);
                HiltiUtils.Save(destProjectFilename, updateControlPointsResult.Item1);

                var controlPointsAdded = updateControlPointsResult.Item2;

                // Start Control Points Metadata
                yield return new Tuple<int, int, string>(7, 10, "Updating control points metadata");

                if (IsCancelled)
                {
                    yield break;
                }

                var destProjectMetadataFilename = Path.Combine(m_destWorkingDir, m_options.projectMetadataFilename);
                // The project job count grows by 1 only when a new job folder was created; merging
                // into an existing job leaves it as it was.
                var updateControlPointsMetadataResult = HiltiUtils.UpdateControlPointsMetadataXml(destProjectMetadataFilename, controlPointsAdded, updateExistingJobFile ? 0 : 1);
                HiltiUtils.Save(destProjectMetadataFilename, updateControlPointsMetadataResult);

                // Start Construct Project
                yield return new Tuple<int, int, string>(8, 10, "Finalizing project file update");

                if (IsCancelled)
                {
                    yield break;
                }

                // Move the existing project file to a temp name, so that if there
                // is an error it isn't deleted, and so that it doesn't attempt
                // to unpack the partially written new file before deleting that
                // previous version
                m_tempBackup = Path.Combine((new FileInfo(m_fname)).DirectoryName, Path.GetRandomFileName());
                // The original file is moved aside before zipping, so a failed write leaves the
                // previous project recoverable under the backup name. CleanUp deletes that backup
                // afterwards, or puts it back when zipping failed.
                File.Move(m_fname, m_tempBackup);

                // Build the project into a single .hpl30 file
                Zip.ZipFolderAs(m_destWorkingDir, m_fname);
                // Set only after ZipFolderAs returns, so an exception while zipping leaves it
                // false and CleanUp then restores the backup.
                m_zipped = true;

                // And the magic ends here
                yield return new Tuple<int, int, string>(10, 10, "Complete");
            }

            /// <summary>
            /// Removes the working folder and settles the backup. It returns an empty Maybe on
            /// success or the exception it hit. It can run after a run that stopped at any step,
            /// because Directory.Exists and File.Exists return false for the null fields of an
            /// early stop.
            /// </summary>
            public Maybe<Exception> CleanUp()
            {
                try
                {
                    // Delete all unzipped files
                    if (Directory.Exists(m_destWorkingDir))
                    {
                        // The recursive delete removes every unpacked and generated file. Clearing
                        // the field keeps a second call from trying again.
                        Directory.Delete(m_destWorkingDir, true);
                        m_destWorkingDir = "";
                    }
                    // The backup exists only when the run got as far as the move. If zipping then
                    // failed, the backup is put back in place of the unfinished file.
                    if (File.Exists(m_tempBackup))
                    {
                        // File.Delete does not throw for a missing file. So when zipping failed
                        // before creating fname, the delete passes and the move restores the
                        // original name. After the move, the following File.Delete on the backup
                        // path likewise does nothing.
                        if (!m_zipped) { File.Delete(m_fname); File.Move(m_tempBackup, m_fname); }
                        File.Delete(m_tempBackup);
                        m_tempBackup = "";
                    }

                    Maybe<Exception> retval = new Maybe<Exception>();
                    return retval;
                }
                catch (Exception exc)
                {
                    // Clean-up errors are returned, not thrown, so UpdateHpl30 can report them
                    // together with any error from the steps.
                    return new Maybe<Exception>(exc);
                }
            }
        }

        /// <summary>
        /// Matches existing point elements against our points in three passes and updates matched
        /// elements in place. It returns the points that matched nothing, which callers append as
        /// new elements. Every element must have Name and Layer attributes and a Location child
        /// with E, N and H, since these are read without checks.
        /// </summary>
        public static List<PointRec> MergePoints(IEnumerable<XmlNode> pointsList, List<PointRec> ourPoints, HiltiOptions options)
        {
            // Builds a key-to-points index in which each list keeps the order the points had in
            // the input. Duplicates are therefore consumed first to last as elements match them.
            Func<Func<PointRec, string>, List<PointRec>, Dictionary<string, List<PointRec>>> indexPoints = (grouper, pointsToGroup) =>
            {
                // index the pointsToGroup by the grouper
                return pointsToGroup.Select((value, index) => new { value, index })
                  .GroupBy(vi => grouper(vi.value))
                  .ToDictionary(g => g.Key, g => g.OrderBy(i => i.index).Select(i => i.value).ToList());
            };

            // Points are removed from this copy as they match, so whatever is left at the end is
            // the set of new points. ourPoints itself is not changed.
            var remainingPoints = new List<PointRec>(ourPoints); // start out with everything, because it isn't possible to remove all points
            var nameIndex = indexPoints(p => p.Pointstring, remainingPoints);
            // Records the elements claimed in pass 1, so that pass 2 cannot pair them with a
            // second point.
            var matchedByName = new HashSet<XmlNode>();
            foreach (var pt in pointsList)
            {
                // Elements are visited in document order. With two of our points named "P1" and
                // two "P1" elements, the first point pairs with the first element and the second
                // point with the second.
                var val = pt.Attributes.GetNamedItem("Name").Value;
                List<PointRec> pts;
                if (nameIndex.TryGetValue(val, out pts))
                {
                    if (pts.Count == 0)
                    {
                        nameIndex.Remove(val);
                    }
                    else
                    {
                        // The matched point is taken out of both the remaining list and the index.
                        // The index key is dropped once its list is empty, so later elements with
                        // that name find no match.
                        var ptSpec = pts.FirstOrDefault();
                        remainingPoints.Remove(ptSpec);
                        pts.RemoveAt(0);
                        matchedByName.Add(pt);
                        if (pts.Count == 0)
                        {
                            nameIndex.Remove(val);
                        }
                        // since we found a point, check the layer and the location
                        // in order to decide if an update is needed
                        var loc = pt.SelectSingleNode("Location");
                        var subX = loc.Attributes.GetNamedItem("E");
                        var subY = loc.Attributes.GetNamedItem("N");
                        var subZ = loc.Attributes.GetNamedItem("H");
                        var layer = pt.Attributes.GetNamedItem("Layer");
                        // Coordinates are compared as ToString text in the invariant culture, as
                        // they are written, so a value written in another format counts as changed
                        // and is rewritten.
                        var newX = ptSpec.X.ToString(CultureInfo.InvariantCulture);
                        var newY = ptSpec.Y.ToString(CultureInfo.InvariantCulture);
                        var newZ = ptSpec.Z.ToString(CultureInfo.InvariantCulture);
                        // The element is rewritten only when the layer or any coordinate text
                        // differs. For example, existing H="3" with Z=4 sets H to "4" and leaves
                        // the other values as they were.
                        if (layer.Value != ptSpec.Layer ||
                            subX.Value != newX ||
                            subY.Value != newY ||
                            subZ.Value != newZ)
                        {
                            // update the point with data from the spec
                            layer.Value = ptSpec.Layer;
                            subX.Value = newX;
                            subY.Value = newY;
                            subZ.Value = newZ;
                        }
                    }
                }
            }

            // Once every point has matched, the other passes would find nothing, so they are
            // skipped.
            if (remainingPoints.Count == 0) { return remainingPoints; }

            // layer, Easting, Northing, Elevation
            var layereastnorthelevIndex = indexPoints(p => p.Layer + "\n" + p.X.ToString(CultureInfo.InvariantCulture) + "\n" + p.Y.ToString(CultureInfo.InvariantCulture) + "\n" + p.Z.ToString(CultureInfo.InvariantCulture), remainingPoints);
            // Nodes matched in pass 1 are skipped, so a node is not taken from the point that
            // matched it by name.
            foreach (var pt in pointsList.Where(n => !matchedByName.Contains(n)))
            {
                // Pass 2 keys on layer and E, N, H joined by newlines. The separator keeps fields
                // apart: layer "A1" with E "2" gives "A1\n2", while layer "A" with E "12" gives
                // "A\n12". A point renamed in the drawing is matched this way by position and
                // layer.
                var layereastnorthelev = pt.Attributes.GetNamedItem("Layer").Value + "\n";
                var loc = pt.SelectSingleNode("Location");
                layereastnorthelev = layereastnorthelev + loc.Attributes.GetNamedItem("E").Value + "\n" + loc.Attributes.GetNamedItem("N").Value + "\n" + loc.Attributes.GetNamedItem("H").Value;
                List<PointRec> pts;
                if (layereastnorthelevIndex.TryGetValue(layereastnorthelev, out pts))
                {
                    if (pts.Count == 0)
                    {
                        layereastnorthelevIndex.Remove(layereastnorthelev);
                    }
                    else
                    {
                        // The element keeps its place and coordinates and takes the point's name.
                        // For example, an element "P2" at the same layer and coordinates as our
                        // point "Q" becomes "Q", and Q is not appended.
                        var ptSpec = pts.FirstOrDefault();
                        remainingPoints.Remove(ptSpec);
                        pts.RemoveAt(0);
                        if (pts.Count == 0)
                        {
                            layereastnorthelevIndex.Remove(layereastnorthelev);
                        }
                        // since we found a point, check the name
                        // in order to decide if an update is needed
                        if (pt.Attributes.GetNamedItem("Name").Value != ptSpec.Pointstring)
                        {
                            // update the point with data from the spec
                            pt.Attributes.GetNamedItem("Name").Value = ptSpec.Pointstring;
                        }
                    }
                }
            }

            if (remainingPoints.Count == 0) { return remainingPoints; }

            // Name, layer, Easting, Northing, Elevation
            var namelayereastnorthelevIndex = indexPoints(p => p.Pointstring + "\n" + p.Layer + "\n" + p.X.ToString(CultureInfo.InvariantCulture) + "\n" + p.Y.ToString(CultureInfo.InvariantCulture) + "\n" + p.Z.ToString(CultureInfo.InvariantCulture), remainingPoints);
            // Pass 3 keys on name, layer and coordinates together. A match only takes the point
            // off the remaining list and changes nothing in the element.
            foreach (var pt in pointsList)
            {
                var namelayereastnorthelev = pt.Attributes.GetNamedItem("Name").Value + "\n" + pt.Attributes.GetNamedItem("Layer").Value + "\n";
                var loc = pt.SelectSingleNode("Location");
                namelayereastnorthelev = namelayereastnorthelev + loc.Attributes.GetNamedItem("E").Value + "\n" + loc.Attributes.GetNamedItem("N").Value + "\n" + loc.Attributes.GetNamedItem("H").Value;
                List<PointRec> pts;
                if (namelayereastnorthelevIndex.TryGetValue(namelayereastnorthelev, out pts))
                {
                    if (pts.Count == 0)
                    {
                        namelayereastnorthelevIndex.Remove(namelayereastnorthelev);
                    }
                    else
                    {
                        var ptSpec = pts.FirstOrDefault();
                        remainingPoints.Remove(ptSpec);
                        pts.RemoveAt(0);
                        if (pts.Count == 0)
                        {
                            namelayereastnorthelevIndex.Remove(namelayereastnorthelev);
                        }
                    }
                }
            }

            return remainingPoints; // all points that couldn't be matched
        }

        /// <summary>
        /// Returns a mapper that replaces null, empty or whitespace-only text with defaultValue.
        /// For example "  " becomes the default, while "Walls" stays "Walls".
        /// </summary>
        public static Func<string, string> notWhitespaceOr(string defaultValue)
        {
            return val => string.IsNullOrWhiteSpace(val) ? defaultValue : val;
        }

        /// <summary>
        /// Adds a Layer element under layersNode for each blank-mapped layer name on the points
        /// that no Layer element carries yet. It returns the number of Layer elements afterwards,
        /// which is used as JobLayerCount.
        /// </summary>
        public static int MergeLayers(Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode, XmlNode layersNode, List<PointRec> points, HiltiOptions options)
        {
            Func<string, string> notWhitespaceOrDefaultLayerName = notWhitespaceOr(options.layerName);

            var layerNames = points.GroupBy(p => p.Layer).Select(g => g.Key).Select(notWhitespaceOrDefaultLayerName).ToList();
            layerNames.ForEach(layerName =>
            {
                // "//Layer" searches from the document root, so a layer counts as present if any
                // Layer element anywhere in the document has that Name.
                if (!layersNode.SelectNodes("//Layer").Cast<XmlNode>().Any(n => n.Attributes?.GetNamedItem("Name")?.Value == layerName))
                {
                    createNode(layersNode, "Layer", CreateAttribs(
                    "Name", notWhitespaceOrDefaultLayerName(layerName),
                    "Color", options.layerColor,
                    "Visible", options.layerVisible,
                    "IsHpl", options.layerIsHpl), noContent);
                }
            });

            // For example, an existing default layer and "A", with points on "A" and "B", adds "B"
            // and returns 3.
            return layersNode.SelectNodes("//Layer").Count;
        }

        /// <summary>
        /// Loads a job file, merges the points into its LayoutPoint elements and appends the
        /// unmatched points as new ones. It also adds any missing layers. It returns the document,
        /// the number of points appended and the resulting layer count, and throws when the file's
        /// version prefix is not accepted.
        /// </summary>
        public static Tuple<XmlDocument, int, int> UpdateJobXml(FileInfo jobFile, List<PointRec> points, HiltiOptions options)
        {
            var jobXmlDoc = new XmlDocument();
            jobXmlDoc.Load(jobFile.FullName);
            if (!ValidateHpl30XmlFile(jobXmlDoc, options))
            {
                throw new Exception("File version not supported");
            }

            // The element list is read before any new element is appended, so the merge passes see
            // only the points that were already in the file.
            var remainingPoints = MergePoints(jobXmlDoc.GetElementsByTagName("LayoutPoint").Cast<XmlNode>(), points, options);

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(jobXmlDoc);

            var layoutPointsNode = jobXmlDoc.GetElementsByTagName("LayoutPoints").Item(0);

            // The point builder appends each new element to LayoutPoints itself; Aggregate forces
            // the lazy Select to run, and appending an element that is already last keeps the
            // order.
            remainingPoints.Select(CreatePointXmlNode(createNode, "LayoutPoint", layoutPointsNode, options)).
                Aggregate(layoutPointsNode, (acc, cur) => { return layoutPointsNode.AppendChild(cur); });

            var layersNode = jobXmlDoc.SelectSingleNode("//Layers");
            // Layers are merged from all the given points, including ones that matched existing
            // elements, so a layer changed in pass 1 also gets a Layer entry.
            var numLayers = MergeLayers(createNode, layersNode, points, options);

            return new Tuple<XmlDocument, int, int>(jobXmlDoc, remainingPoints.Count, numLayers);
        }

        /// <summary>
        /// Loads job metadata and updates it in place. It adds pointsAdded to the layout point
        /// count, sets or adds the CAD file name, and overwrites the layer count. It returns the
        /// document and the name of a replaced drawing for the caller to remove from disk.
        /// </summary>
        public static Tuple<XmlDocument, string> UpdateJobMetadataXml(string destJobMetadataFilename, Maybe<FileInfo> localDwgFile, int pointsAdded, int numLayers, HiltiOptions options)
        {
            var jobmetaxml = new XmlDocument();
            jobmetaxml.Load(destJobMetadataFilename);

            // update node JobLayoutPointCount
            var layoutpointcount = jobmetaxml.GetElementsByTagName("JobLayoutPointCount")[0];
            int jobLayoutPointCount = 0;
            // The count is updated only when the current text parses as an int. For example "12"
            // with 3 added becomes "15", while unparseable text is left as it is.
            if (int.TryParse(layoutpointcount.InnerText, out jobLayoutPointCount))
            {
                layoutpointcount.InnerText = (jobLayoutPointCount + pointsAdded).ToString();
            }

            // update node JobCadFileName
            string oldCadFilename = null;
            var jobCadFileNameNodes = jobmetaxml.GetElementsByTagName("JobCadFileName");
            // The first JobCadFileName element is the one updated; the name it held becomes the
            // candidate to delete.
            var jobCadFileName = jobCadFileNameNodes != null && jobCadFileNameNodes.Count > 0 ? jobCadFileNameNodes[0] : null;
            if (jobCadFileName != null)
            {
                oldCadFilename = jobCadFileName.InnerText;
                jobCadFileName.InnerText = localDwgFile.Map(f =>
                {
                    // When the new drawing has the same name as the old one, ignoring case, the
                    // candidate is cleared, so that the caller does not delete the file it has
                    // just copied in.
                    if (String.Compare(f.Name, oldCadFilename, true) == 0)
                    {
                        oldCadFilename = null;
                    }
                    return f.Name;
                }).GetOrElse(jobCadFileName.InnerText);
            }
            else
            {
                // With no existing element, a JobCadFileName is appended as the last child of the
                // root, and only when a drawing was given.
                localDwgFile.Map(cadFilename =>
                {
                    Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(jobmetaxml);
                    var elems = jobmetaxml.DocumentElement;
                    createNode(elems, "JobCadFileName", noAttribs, cadFilename.Name);
                    return cadFilename;
                });
            }

            // update node JobLayerCount
            var jobLayerCount = jobmetaxml.SelectSingleNode("//JobLayerCount");
            // The layer count is written only if the element exists; no element is added when it
            // is missing.
            if (jobLayerCount != null)
            {
                jobLayerCount.InnerText = numLayers.ToString();
            }

            // The second item is null when there was no previous CAD name or the names matched. It
            // can also hold the old name while the element keeps it, when no new drawing was
            // given.
            return new Tuple<XmlDocument, string>(jobmetaxml, oldCadFilename);
        }

        /// <summary>
        /// Does for the project file's ControlPoint elements what UpdateJobXml does for layout
        /// points. It checks the version, merges, appends unmatched points and returns the document
        /// with the number appended.
        /// </summary>
        public static Tuple<XmlDocument, int> UpdateControlPointsXml(string filename, List<PointRec> points, HiltiOptions options)
        {
            var projXmlDoc = new XmlDocument();
            projXmlDoc.Load(filename);
            if (!ValidateHpl30XmlFile(projXmlDoc, options))
            {
                throw new Exception("File version not supported");
            }

            var remainingPoints = MergePoints(projXmlDoc.GetElementsByTagName("ControlPoint").Cast<XmlNode>(), points, options);

            Func<XmlNode, string, Dictionary<string, string>, string, XmlNode> createNode = createNodeFor(projXmlDoc);

            // This holds the ControlPoints container, which receives the appended control point
            // elements.
            var layoutPointsNode = projXmlDoc.GetElementsByTagName("ControlPoints").Item(0);

            remainingPoints.Select(CreatePointXmlNode(createNode, "ControlPoint", layoutPointsNode, options)).
                Aggregate(layoutPointsNode, (acc, cur) => { return layoutPointsNode.AppendChild(cur); });

            // The appended count is what UpdateControlPointsMetadataXml adds to
            // ProjectCtrlPointCount.
            return new Tuple<XmlDocument, int>(projXmlDoc, remainingPoints.Count);
        }

        /// <summary>
        /// Adds pointsAdded to ProjectCtrlPointCount and JobsAdded to ProjectJobCount in the loaded
        /// project metadata. Each count changes only if its current text parses as an int.
        /// </summary>
        public static XmlDocument UpdateControlPointsMetadataXml(string filename, int pointsAdded, int JobsAdded)
        {
            var projmetaxml = new XmlDocument();
            projmetaxml.Load(filename);

            // update node ProjectCtrlPointCount
            var projectctrlpointcount = projmetaxml.GetElementsByTagName("ProjectCtrlPointCount")[0];
            int ProjectCtrlPointCount = 0;
            if (int.TryParse(projectctrlpointcount.InnerText, out ProjectCtrlPointCount))
            {
                // For example, "5" with 2 added becomes "7".
                projectctrlpointcount.InnerText = (ProjectCtrlPointCount + pointsAdded).ToString();
            }

            var projectJobCount = projmetaxml.GetElementsByTagName("ProjectJobCount")[0];
            int ProjectJobCount = 0;
            if (int.TryParse(projectJobCount.InnerText, out ProjectJobCount))
            {
                // The updater passes 1 for a new job and 0 for an existing one, so merging into an
                // existing job leaves the job count as it was.
                projectJobCount.InnerText = (ProjectJobCount + JobsAdded).ToString();
            }

            return projmetaxml;

        }

        /// <summary>
        /// Updates the existing archive at fname, driving the updater's steps from the progress
        /// dialog like WriteHpl30. It then always runs CleanUp and reports a step or clean-up error
        /// first, then cancellation, then the updated file.
        /// </summary>
        public static Union2<SharedUtils.Maybe<System.IO.FileInfo>, System.Exception> UpdateHpl30(string fname, List<PointRec> points, SharedUtils.Maybe<FileInfo> dwgFile, Func<List<string>, Maybe<string>> askWhichJobFn, string optionsFilename, Func<string, uint, uint, bool> createJobThumbnailImageFn = null)
        {
            // Set `exc` to non-null iff an exception is throw during the Hpl30Updater's work iterator
            Exception exc = null;
            // Options are read from optionsFilename when the updater is built, before any step
            // runs.
            var updater = new Hpl30Updater(fname, points, dwgFile, askWhichJobFn, HiltiOptions.ReadOptions(optionsFilename), createJobThumbnailImageFn);

            System.Collections.Generic.IEnumerator<Tuple<int, int, string>> it = updater.WorkIterator().GetEnumerator();

            Func<bool, Union2<Exception, Tuple<int, int, string>>> stepFn = (isCancelled) =>
            {
                try
                {
                    updater.IsCancelled = isCancelled;
                    it.MoveNext();
                    return new Union2<Exception, Tuple<int, int, string>>(it.Current);
                }
                catch (Exception errorDuringZipping)
                {
                    // Keep the error so that it can be returned once the
                    // progress dialog has closed.
                    exc = errorDuringZipping;
                    return new Union2<Exception, Tuple<int, int, string>>(exc);
                }
            };

            bool isCancelled = ProgressBarForm.Run("Export to " + fname, stepFn).Result;
            // CleanUp runs whether the steps finished, were cancelled or threw, so the working
            // folder is removed and the backup is either deleted or restored in every case.
            Maybe<Exception> cleanExc = updater.CleanUp();
            // When both a step and the clean-up failed, the two are wrapped together, step error
            // first. A clean-up error on its own is reported by itself.
            cleanExc = cleanExc.Map(cleanUpExc => exc == null ? cleanUpExc : new AggregateException(exc, cleanUpExc));
            // With no clean-up error this falls back to the step error, which is null after a
            // clean run.
            var toReport = cleanExc.GetOrElse(exc);
            // Returns the `Exception` encountered within the IEnumerable or the clean-up, if any
            if (toReport != null)
            {
                // Any error outranks cancellation, so a clean-up failure after a cancel is still
                // reported as an exception.
                return new Union2<Maybe<FileInfo>, Exception>(toReport);
            }
            // Returns an empty Maybe if the update was cancelled
            else if (isCancelled)
            {
                return new Union2<Maybe<FileInfo>, Exception>(new Maybe<FileInfo>());
            }
            // Returns the successfully updated .hpl30 file
            else
            {
                return new Union2<Maybe<FileInfo>, Exception>(new Maybe<FileInfo>(new FileInfo(fname)));
            }
        }
    }
}
