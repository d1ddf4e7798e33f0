/*
 * Builds an options object from hard-coded defaults, then overrides any of its public string
 * fields from an XML file. Reflection drives the reading: each public field name is looked up as a
 * child element of the top-level "options" element, and a found element's inner text replaces the
 * default. Elements with no matching field are ignored, and fields with no element keep their
 * default.
 */
using System.Reflection;
using System.Xml;

namespace JalreTec;

public class HiltiOptions
{
    public string thumbnailWidth;
    public string thumbnailHeight;
    public string thumbnailName;
    public string layerName;
    public string exportVersion;
    public string validStartsWith;
    public string timestampFormat;
    public string exportAppName;
    public string layerColor;
    public string layerVisible;
    public string layerIsHpl;
    public string jobFilename;
    public string jobMetadataFilename;
    public string projectFilename;
    public string projectMetadataFilename;
    public string jobsDirName;
    public string hr;
    public string controlPointType;
    public string archived;

    public string hiltiDefaultLayerName;
    public string hiltiDefaultLayerColor;
    public string hiltiDefaultLayerVisible;
    public string hiltiDefaultLayerIsHpl;

    /// <summary>
    /// Never throws for a bad file: a load or lookup failure stops the loop and returns the fields
    /// set so far, with the rest keeping their defaults.
    /// </summary>
    public static HiltiOptions ReadOptions(string filename)
    {
        HiltiOptions res = new HiltiOptions
        {
            exportAppName = "Autodesk Point Layout",
            exportVersion = "3.0.3",
            jobFilename = "Job.xml",
            jobMetadataFilename = "Metadata.xml",
            jobsDirName = "Jobs",
            layerColor = "#2CA644",
            layerIsHpl = "true",
            layerName = "APL",
            layerVisible = "true",
            projectFilename = "ControlPointsDataBase.xml",
            projectMetadataFilename = "Metadata.xml",
            thumbnailName = "Image.png",
            thumbnailHeight = "86",
            thumbnailWidth = "117",
            timestampFormat = "o",
            validStartsWith = "3.",
            hr = "-9.99E+27",
            controlPointType = "ControlPoint",
            archived = "false",
            hiltiDefaultLayerName = "Hilti_Default",
            hiltiDefaultLayerColor = "#000000",
            hiltiDefaultLayerVisible = "true",
            hiltiDefaultLayerIsHpl = "true"
        };

        try
        {
            // open the file with XmlDocument
            var doc = new XmlDocument();
            doc.Load(filename);

            // Without a top-level "options" element this is null, so the next SelectSingleNode
            // throws and the empty catch returns the defaults.
            var root = doc.SelectSingleNode("options");

            foreach (var field in res.GetType().GetFields())
            {
                var node = root.SelectSingleNode(field.Name);
                if (node != null)
                {
                    // The text is stored with no parsing, which works because every field is a
                    // string; for example <thumbnailWidth>200</thumbnailWidth> sets thumbnailWidth
                    // to "200".
                    field.SetValue(res, node.InnerText);
                }
            }
        }
        catch
        {
        }

        return res;
    }
}
