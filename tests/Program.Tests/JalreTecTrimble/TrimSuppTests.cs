using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JalreTec;
using Xunit;

namespace Program.Tests.JalreTecTrimble
{
    /// <summary>TrimSupp over the native stand-ins of stubs/Trimble (mapped by JalreTec.dll.config).</summary>
    public class TrimSuppTests : IDisposable
    {
        readonly string Dir = Path.Combine(Path.GetTempPath(), "jalretec-trimble-" + Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(Dir)) Directory.Delete(Dir, true); }

        static List<TrimSupp.PointRec> Points() => new List<TrimSupp.PointRec>
        {
            new TrimSupp.PointRec { Pointstring = "P1", Description = "Hanger", Layer = "Level 1", X = 1.5, Y = 2.25, Z = -3 },
            new TrimSupp.PointRec { Pointstring = "P2", Description = "Sleeve Ø100", Layer = "Level 2", X = 10, Y = 20, Z = 30 },
            new TrimSupp.PointRec { Pointstring = "P3", Description = "", Layer = "Level 1", X = 0.125, Y = 0, Z = 7 },
        };

        static string Line(TrimSupp.PointRec p) => p.Pointstring + "," + p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture) + "," + p.Z.ToString(CultureInfo.InvariantCulture) + "," + p.Description;

        string NewFile(string ext) { Directory.CreateDirectory(Dir); return Path.Combine(Dir, Guid.NewGuid().ToString("N") + ext); }

        [Fact]
        public void WriteTFL_then_ReadTFL_gives_the_points_each_on_its_layer()
        {
            var file = NewFile(".tfl");
            Assert.True(TrimSupp.WriteTFL(file, Points()));
            Assert.Equal(Points().Select(Line), TrimSupp.ReadTFL(file));

            // One layer per distinct name, and every point carries the ID of its own layer.
            var rows = File.ReadAllLines(file).Select(l => l.Split('\t')).ToList();
            var layers = rows.Where(r => r[0] == "layer").ToDictionary(r => r[4], r => r[1]);
            Assert.Equal(new[] { "Level 1", "Level 2" }, layers.Keys);
            Assert.Equal(new[] { layers["Level 1"], layers["Level 2"], layers["Level 1"] }, rows.Where(r => r[0] == "dpoint").Select(r => r[3]));
        }

        [Fact]
        public void ReadTFL_lists_design_points_before_measured_points()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "JalreTecTrimble", "measured.tfl");
            // A decimal-comma culture still reads decimal points, so each line keeps its five fields.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(new[] { "D1,1.5,2,3,design", "M1,1.75,2,3,measured", "M2,4,5,6,as built" }, TrimSupp.ReadTFL(file)); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Theory]
        [InlineData(1, MEPFileAPI.TL_UNITS.TL_Feet)]
        [InlineData(3, MEPFileAPI.TL_UNITS.TL_Meters)]
        [InlineData(4, MEPFileAPI.TL_UNITS.TL_USFeet)]
        [InlineData(2, MEPFileAPI.TL_UNITS.TL_Feet)]
        public void WriteMEP_then_ReadMEP_gives_the_points_and_the_display_units(int uom, MEPFileAPI.TL_UNITS display)
        {
            var file = NewFile(".mep");
            Assert.True(TrimSupp.WriteMEP(file, Points(), uom));
            Assert.Equal(Points().Select(Line), TrimSupp.ReadMEP(file));

            var rec = new MEPFileAPI.TL_FILEREC();
            var h = MEPFileAPI.TLOpen(file, ref rec, (UIntPtr)(uint)System.Runtime.InteropServices.Marshal.SizeOf(rec));
            MEPFileAPI.TLClose(ref h);
            Assert.Equal(MEPFileAPI.TL_UNITS.TL_Meters, rec.Units);
            Assert.Equal(display, rec.DispUnits);
            Assert.Contains("point\t", File.ReadAllText(file));
            Assert.Equal(new[] { "Level 1", "Level 2" }, File.ReadAllLines(file).Where(l => l.StartsWith("layer\t")).Select(l => l.Split('\t')[2]));
        }

        [Fact]
        public void A_file_that_is_not_there_reads_as_no_points_and_cannot_be_written()
        {
            var missing = Path.Combine(Dir, "no-such-dir", "x");
            Assert.Empty(TrimSupp.ReadTFL(missing + ".tfl"));
            Assert.Empty(TrimSupp.ReadMEP(missing + ".mep"));
            Assert.False(TrimSupp.WriteTFL(missing + ".tfl", Points()));
            Assert.False(TrimSupp.WriteMEP(missing + ".mep", Points(), 3));
        }
    }
}
