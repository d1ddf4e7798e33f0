using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace JalreTec
{
    public class HeXMLSupp
    {
        /// <summary>
        /// Copies the template to fname, then fills it in; returns fname on success or a message
        /// starting with "Error:" on failure.
        /// </summary>
        public static string writeXML(string fname, List<PointRec> PointList, bool removeHeXMLSec, int UOM)
        // UOM: 3 = metric; any other value = imperial, with 2 = inches and 4 = US survey feet
        {


            FileInfo executing_assembly = new FileInfo(Assembly.GetExecutingAssembly().Location);
            string executing_loc = executing_assembly.Directory.FullName;
            // Looks beside the assembly first, then one folder up.
            FileInfo b = new FileInfo(executing_loc + @"\BaseHeXML.xml");
            if (!(b.Exists))
            {
                executing_loc = Directory.GetParent(executing_loc).ToString();
                if (!(executing_loc.EndsWith(@"\")))
                    executing_loc += @"\";
                b = new FileInfo(executing_loc + @"BaseHeXML.xml");
                if (!(b.Exists))
                    return "Error: Could not locate base XML template, please report this to support for assistance.";
            }

            FileInfo d;
            try
            {
                // CopyTo does not overwrite, so an existing fname ends here with an error message.
                d = b.CopyTo(fname);
            }
            catch (System.Exception e)
            {
                return "Error: " + e.Message;
            }

            if (!(d.Exists))
                return "Error: Could not create XML file, please report this to support for assistance.";
            XmlDocument x = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities.
            x.XmlResolver = null;
            x.Load(fname);
            XmlElement xRoot = x.DocumentElement;
            // Only the first CgPoints and HexagonLandXML elements are used; extra ones are left
            // untouched.
            XmlNode xMasterNode = xRoot.GetElementsByTagName("CgPoints")[0];
            XmlNode xHNode = xRoot.GetElementsByTagName("HexagonLandXML")[0];

            if (xMasterNode == null)
                return "Error: No CgPoints node found.";

            if (UOM == 3)
            {
                // metric: remove imperial element entirely from XML
                XmlNode unitNode = x.GetElementsByTagName("Imperial")[0];
                if (unitNode != null)
                    unitNode.ParentNode.RemoveChild(unitNode);
            }
            else
            {
                // imperial: remove metric element entirely from XML
                XmlNode unitNode = x.GetElementsByTagName("Metric")[0];
                if (unitNode != null)
                    unitNode.ParentNode.RemoveChild(unitNode);

                // UOM 1 keeps the Imperial element's linearUnit as the template has it.
                if (UOM != 1)
                {
                    unitNode = x.GetElementsByTagName("Imperial")[0];
                    if (unitNode != null)
                        switch (UOM)
                        {
                            case 2:
                                // Throws if the Imperial element has no linearUnit attribute.
                                unitNode.Attributes["linearUnit"].Value = "inch";
                                break; // inches
                            case 4:
                                unitNode.Attributes["linearUnit"].Value = "USSurveyFoot";
                                break; // survey feet
                            default:
                                break; // other values keep the template's unit
                        }
                }
            }

            foreach (PointRec p in PointList)
            {
                XmlElement pointEl = convertPrecToXel(x, p);
                xMasterNode.AppendChild(pointEl);
                // When the HexagonLandXML section is kept it must exist, or the point code call
                // fails on a null node.
                if (!(removeHeXMLSec))
                {
                    XmlElement pointCodeEl = createPointCodeEl(x, xHNode, p);
                    xHNode.AppendChild(pointCodeEl);
                }
            }

            // The section is removed after the loop, so with removeHeXMLSec set it never receives
            // point codes.
            if ((removeHeXMLSec) && xHNode != null)
                xRoot.RemoveChild(xHNode);

            x.Save(fname);
            return fname;
        }

        private static XmlElement createPointCodeEl(XmlDocument xdoc, XmlNode xNode, PointRec p)
        {
            // Point codes take the HexagonLandXML node's namespace, so they match that section and
            // not the document root.
            XmlElement codeEl = xdoc.CreateElement("Point", xNode.NamespaceURI);
            codeEl.SetAttribute("uniqueID", p.Pointstring);
            codeEl.SetAttribute("class", "control");
            XmlElement pointCodeEl = xdoc.CreateElement("PointCode", xNode.NamespaceURI);
            pointCodeEl.SetAttribute("code", p.Description);
            pointCodeEl.SetAttribute("codeGroup", p.PType);
            codeEl.AppendChild(pointCodeEl);
            return codeEl;
        }

        private static XmlElement convertPrecToXel(XmlDocument xdoc, PointRec p)
        {
            XmlElement xEl = xdoc.CreateElement("CgPoint", xdoc.DocumentElement.NamespaceURI);
            xEl.SetAttribute("name", p.Pointstring);
            xEl.SetAttribute("oID", p.Pointstring);
            xEl.SetAttribute("role", ConvertRole(p.Role));
            xEl.SetAttribute("desc", p.Description);
            // Coordinates are written as "Y X Z" using the invariant culture, so a decimal point is
            // always used.
            xEl.InnerText = p.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.Z.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return xEl;
        }

        private static string ConvertRole(string r)
        {
            // Matching ignores case; any role not listed, including an empty one, becomes "to
            // stake out". A null role throws.
            switch (r.ToLower())
            {
                case "stake out":
                case "verify":
                    return "to stake out";
                case "staked":
                case "verified":
                    return "staked out";
                case "as built":
                case "existing":
                    return "measured";
                case "target":
                case "monument":
                case "control point":
                    return "control point";
                default:
                    return "to stake out";
            }
        }

        public struct PointRec
        {
            public string Pointstring;          //string representation of a points index positioned 1 based
            public string Description;          //points description field
            public string PType;                // the point category (type)
            public string Layer;                // points layer
            public string Role;                 // point role != point type usually, can be to stake out, staked out (verified?), measured (as built, existing), control point (target, monument, control point)
            public System.Guid LayerId;         // GUID code of layer this point is assigned to, Points with the same LayerId will be assigned to this LXML Profile
            public double X;                    // Points x coordinate
            public double Y;                    // Points y coordinate
            public double Z;                    // Points z coordinate
            public List<string> AttribNames;    // Names of any attributes assigned to point
            public List<string> AttribVals;     // Values of said attributes - indexes match in each list
        }
    }
}
