/*
 * Defines the data records used for hanger parts. TemplateCatalog builds a fixed list of
 * TemplateDefinition entries, each holding a block name, the height tokens, a formula string and
 * the gauge tokens. It also holds empty lists for the part profiles, which all derive from
 * ComponentBase. RodAssembly and its list type ComponentList carry the placement and type values
 * of one rod, with defaults set in its constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace GtpData
{
    internal sealed class TemplateCatalog
    {
        public List<TemplateDefinition> Templates;
        /// <summary>
        /// Private keys shared by several templates, so the same gauge key appears in each
        /// definition that needs it.
        /// </summary>
        private const string VG_PARAMS_STRUT_STYLE = "STRUTSTYLE";
        private const string VG_PARAMS_IRON_STYLE = "ANGLEIRONSTYLE";
        private const string VG_PARAMS_ROD_STYLE = "RODSTYLE";
        private const string VG_PARAMS_STRAP = "STRAPGAUGE";
        private const string VG_PARAMS_HANGER = "HANGERSTYLE";

        /// <summary>
        /// Every profile list starts empty; the constructor fills only Templates.
        /// </summary>
        public List<RodProfile> RodProfiles = new List<RodProfile>();

        public List<HangerProfile> HangerProfiles = new List<HangerProfile>();

        public List<StrapProfile> StrapProfiles = new List<StrapProfile>();

        public List<ClevisProfile> ClevisProfiles = new List<ClevisProfile>();

        public List<StrutProfile> StrutProfiles = new List<StrutProfile>();

        public TemplateCatalog()
        {
            Templates = new List<TemplateDefinition>();

            // Each call on Templates.Last() configures the definition added just before it, so an
            // Add must come before its settings. The constructor adds eight definitions in a fixed
            // order.
            Templates.Add(new TemplateDefinition("GTP_TRAPEZE_2LVL"));
            Templates.Last().HeightTokens.Add("RODHEIGHT1");
            Templates.Last().HeightTokens.Add("RODHEIGHT2");
            // The formula is stored as a plain string; nothing in this catalog parses or evaluates
            // it.
            Templates.Last().Formula = ".7234";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRUT_STYLE);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_IRON_STYLE);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_ROD_STYLE);

            // Uses the same height tokens, formula and gauge tokens as the two-level entry above;
            // only the name differs.
            Templates.Add(new TemplateDefinition("GTP_TRAPEZE"));
            Templates.Last().HeightTokens.Add("RODHEIGHT1");
            Templates.Last().HeightTokens.Add("RODHEIGHT2");
            Templates.Last().Formula = ".7234";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRUT_STYLE);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_IRON_STYLE);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_ROD_STYLE);

            Templates.Add(new TemplateDefinition("GTP_STRAP"));
            Templates.Last().HeightTokens.Add("STRAPHEIGHT");
            // The four strap templates all share the formula "@HEIGHT" and the single strap gauge
            // key.
            Templates.Last().Formula = "@HEIGHT";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRAP);

            Templates.Add(new TemplateDefinition("GTP_STRAP_RECT1"));
            Templates.Last().HeightTokens.Add("STRAPHEIGHT");
            Templates.Last().Formula = "@HEIGHT";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRAP);

            Templates.Add(new TemplateDefinition("GTP_STRAP_RECT2"));
            Templates.Last().HeightTokens.Add("STRAPHEIGHT");
            Templates.Last().Formula = "@HEIGHT";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRAP);

            Templates.Add(new TemplateDefinition("GTP_STRAP_RND"));
            Templates.Last().HeightTokens.Add("STRAPHEIGHT");
            Templates.Last().Formula = "@HEIGHT";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_STRAP);

            Templates.Add(new TemplateDefinition("GTP_CLEVIS"));
            Templates.Last().HeightTokens.Add("RODHEIGHT");
            // A comma-separated formula string; the clevis entry is the only one whose formula
            // mixes numbers with "@HEIGHT".
            Templates.Last().Formula = "1.0625,@HEIGHT,2.8480";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_HANGER);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_ROD_STYLE);

            Templates.Add(new TemplateDefinition("GTP_RODSTRAP"));
            Templates.Last().HeightTokens.Add("RODHEIGHT1");
            Templates.Last().HeightTokens.Add("RODHEIGHT2");
            Templates.Last().Formula = ".7231";
            Templates.Last().GaugeTokens.Add(VG_PARAMS_HANGER);
            Templates.Last().GaugeTokens.Add(VG_PARAMS_ROD_STYLE);
        }
    }

    /// <summary>
    /// Every list starts empty. Formula remains null until it is assigned, as the catalog
    /// constructor does for each entry.
    /// </summary>
    internal sealed class TemplateDefinition
    {
        public string TemplateName;
        public List<BlockReference> BlockReferences;
        public List<string> HeightTokens;
        /// <summary>
        /// No template in the catalog constructor adds extra tokens, so this list stays empty for
        /// all eight.
        /// </summary>
        public List<string> ExtraTokens;
        public List<string> GaugeTokens;
        public string Formula;

        public TemplateDefinition(string templateName)
        {
            TemplateName = templateName;
            BlockReferences = new List<BlockReference>();
            HeightTokens = new List<string>();
            ExtraTokens = new List<string>();
            GaugeTokens = new List<string>();
        }
    }

    internal class ComponentBase
    {
        public string Label = "";
        /// <summary>
        /// Each profile starts with an empty label and a quantity of one unless a caller changes
        /// them.
        /// </summary>
        public int Quantity = 1;

        public ComponentBase() { }
    }

    internal sealed class RodProfile : ComponentBase
    {
        public double Length;

        public RodProfile() : base() { }
    }

    internal sealed class HangerProfile : ComponentBase
    {
        public double Width;
        public double Height;
        public double Depth;

        public HangerProfile() : base() { }
    }

    internal sealed class StrapProfile : ComponentBase
    {
        public double Radius;
        public double Thickness;
        public double Spacing;

        public StrapProfile() : base() { }
    }

    internal sealed class ClevisProfile : ComponentBase
    {
        public double OffsetA;
        public double OffsetB;
        public double OffsetC;
        public double OffsetD;

        public ClevisProfile() : base() { }
    }

    internal sealed class StrutProfile : ComponentBase
    {
        public double Size;

        public StrutProfile() : base() { }
    }

    internal sealed class AngleIronProfile : ComponentBase
    {
        public double Start;
        public double End;

        public AngleIronProfile() : base() { }
    }

    /// <summary>
    /// A plain typed list of RodAssembly with no added members.
    /// </summary>
    public sealed class ComponentList : List<RodAssembly>
    {
        public ComponentList() : base() { }
    }

    public class RodAssembly
    {
        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public PipeHangerTable Detail;

        private double diameter;
        private double spacing;
        private bool isLocked;
        private double offsetX;
        private double offsetY;
        private double offsetZ;
        private double rotation;
        private string rodType;
        private string category;

        public double Diameter { get { return diameter; } set { diameter = value; } }
        public double Spacing { get { return spacing; } set { spacing = value; } }
        public bool IsLocked { get { return isLocked; } set { isLocked = value; } }
        public double OffsetX { get { return offsetX; } set { offsetX = value; } }
        public double OffsetY { get { return offsetY; } set { offsetY = value; } }
        public double OffsetZ { get { return offsetZ; } set { offsetZ = value; } }
        public double Rotation { get { return rotation; } set { rotation = value; } }
        public string RodType { get { return rodType; } set { rodType = value; } }
        public string Category { get { return category; } set { category = value; } }

        public RodAssembly()
        {
            offsetX = 0;
            rotation = 0;
            offsetY = 0;
            isLocked = false;
            // A new assembly starts unlocked with a spacing of 2, zero offsets, rotation and
            // diameter, and the default rod type and category below. offsetZ is not assigned and
            // keeps the zero default of double.
            spacing = 2;
            Diameter = 0;
            RodType = "AllThread Rod";
            Category = "Hanger";
        }
    }
}
