// Stand-in for the jig part of Autodesk.AutoCAD.EditorInput: Editor.Drag runs a jig's Sampler, whose
// prompts take their answers from the host's script like any other prompt, then Update (EntityJig)
// or WorldDraw (DrawJig) once the sample is accepted.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus { OK = 0, NoChange = 1, Cancel = 2 }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80, AcceptMouseUpAsPoint = 0x100, AnyBlankTerminatesInput = 0x200, InitialBlankTerminatesInput = 0x400,
        AcceptOtherInputString = 0x800, GovernedByUCSDetect = 0x1000, GovernedByOrthoMode = 0x2000, NoDwgLimitsChecking = 0x2,
        NoNegativeResponseAccepted = 0x8, NoZeroResponseAccepted = 0x4, NullResponseAccepted = 0x1, NoZDirectionOrtho = 0x4000, UseBasePointElevation = 0x40
    }

    public partial class JigPromptOptions
    {
        public string Message { get; set; } = "";
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public UserInputControls UserInputControls { get; set; }
        public bool AppendKeywordsToMessage { get; set; } = true;
        public void SetMessageAndKeywords(string message, string globalKeywords)
        {
            Message = message;
            foreach (string k in globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) Keywords.Add(k);
        }
    }

    public partial class JigPromptPointOptions : JigPromptOptions
    {
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public JigPromptPointOptions() { }
        public JigPromptPointOptions(string message) { Message = message; }
    }

    public partial class JigPromptDistanceOptions : JigPromptOptions
    {
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public JigPromptDistanceOptions() { }
        public JigPromptDistanceOptions(string message) { Message = message; }
    }

    /// <summary>The prompts a jig's Sampler asks; each is answered from the script.</summary>
    public partial class JigPrompts
    {
        private readonly Editor editor;
        internal PromptResult Last;
        internal JigPrompts(Editor e) { editor = e; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            var o = new PromptPointOptions(options.Message)
            {
                AllowNone = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0,
                AllowArbitraryInput = (options.UserInputControls & UserInputControls.AcceptOtherInputString) != 0
            };
            o.Keywords.AddRange(options.Keywords);
            PromptPointResult r = editor.GetPoint(o);
            Last = r;
            return r;
        }

        public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options)
        {
            var o = new PromptDoubleOptions(options.Message)
            {
                AllowNone = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0,
                AllowNegative = (options.UserInputControls & UserInputControls.NoNegativeResponseAccepted) == 0,
                AllowZero = (options.UserInputControls & UserInputControls.NoZeroResponseAccepted) == 0
            };
            o.Keywords.AddRange(options.Keywords);
            PromptDoubleResult r = editor.GetDouble(o);
            Last = r;
            return r;
        }
    }

    public abstract partial class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
        internal SamplerStatus RunSampler(JigPrompts p) => Sampler(p);
        internal abstract void Accept(Editor editor);
    }

    public abstract partial class EntityJig : Jig
    {
        protected EntityJig(Entity entity) { Entity = entity; }
        public Entity Entity { get; }
        protected Entity GetEntity() => Entity;
        protected abstract bool Update();
        internal override void Accept(Editor editor) => Update();
    }

    public abstract partial class DrawJig : Jig
    {
        protected abstract bool WorldDraw(WorldDraw draw);
        internal override void Accept(Editor editor) => WorldDraw(new WorldDraw());
    }

    public partial class Editor
    {
        /// <summary>Samples until the jig accepts (Update or WorldDraw then runs) or cancels; the result
        /// carries the last prompt's status and text (a keyword answer comes back as Keyword).</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            while (true)
            {
                SamplerStatus s = jig.RunSampler(prompts);
                if (s == SamplerStatus.Cancel || prompts.Last == null || prompts.Last.Status == PromptStatus.Cancel)
                    return new PromptResult(PromptStatus.Cancel, "");
                if (s == SamplerStatus.OK)
                {
                    if (prompts.Last.Status == PromptStatus.OK) jig.Accept(this);
                    return new PromptResult(prompts.Last.Status, prompts.Last.StringResult);
                }
            }
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>What a jig draws each frame: the entities are kept (transient graphics are not shown by the stand-in).</summary>
    public partial class WorldDraw
    {
        public WorldGeometry Geometry { get; } = new WorldGeometry();
        public SubEntityTraits SubEntityTraits { get; } = new SubEntityTraits();
    }

    public partial class SubEntityTraits
    {
        public Colors.EntityColor TrueColor { get; set; }
        public short Color { get; set; }
    }

    public partial class WorldGeometry
    {
        public List<Drawable> Drawn { get; } = new List<Drawable>();
        public bool Draw(Drawable value) { Drawn.Add(value); return true; }
        public bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker) => true;
        public List<string> Texts { get; } = new List<string>();
        public bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle) { Texts.Add(message); return true; }
    }

    public abstract partial class Drawable { }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial struct FontDescriptor
    {
        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public FontDescriptor(string typeface, bool bold, bool italic, int characterSet, int pitchAndFamily) { TypeFace = typeface; Bold = bold; Italic = italic; }
    }

    /// <summary>The text style transient text is drawn with.</summary>
    public partial class TextStyle
    {
        public FontDescriptor Font { get; set; }
        public double TextSize { get; set; } = 1;
    }
}
